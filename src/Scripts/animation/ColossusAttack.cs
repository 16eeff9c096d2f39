/*
 * Runs one preloaded Colossus that attacks at random intervals while the player's ship is beyond
 * fixed x/z bounds. Awake instantiates the prefab inactive, registers with H_Network and sets the
 * static timer. Update keeps AttackCount up to date, counts the timer down and calls StartAtack.
 * OnAttackFinish restarts the timer and decrements the count.
 */
using UnityEngine;

public class ColossusAttack : SingletonMonoBehaviour<ColossusAttack>
{
	public static int AttackCount;

	public static float collosus_attack_timer;

	[SerializeField]
	private float Collosus_Seconds_min;

	[SerializeField]
	private float Collosus_Seconds_max;

	[SerializeField]
	private string prefabID;

	private Colossus colosus;

	protected override void Awake()
	{
		base.Awake();
		Preload();
		H_Network.SynchromizeIT_collosus = this;
		collosus_attack_timer = Random.Range(Collosus_Seconds_min, Collosus_Seconds_max);
	}

	public void Preload()
	{
		// The prefab is loaded from Resources by prefabID, parented under this object and kept
		// inactive until an attack.
		GameObject gameObject = Object.Instantiate(Resources.Load(prefabID) as GameObject, base.transform);
		colosus = gameObject.GetComponent<Colossus>();
		gameObject.SetActive(value: false);
	}

	public void Unload()
	{
		Object.DestroyImmediate(colosus.gameObject);
		colosus = null;
	}

	/// <summary>
	/// If the colossus is absent or already attacking, the attack is postponed by a fresh interval
	/// plus 10 seconds.
	/// </summary>
	public void PutCollosus(Vector3 coord)
	{
		if ((Object)colosus != (Object)null && !colosus.attacking)
		{
			colosus.Atack(enemy: false, coord);
		}
		else
		{
			collosus_attack_timer = Random.Range(Collosus_Seconds_min, Collosus_Seconds_max) + 10f;
		}
	}

	public void OnAttackFinish()
	{
		collosus_attack_timer = Random.Range(Collosus_Seconds_min, Collosus_Seconds_max);
		AttackCount--;
	}

	public void StartAtack()
	{
		if ((Object)colosus != (Object)null && !colosus.attacking)
		{
			// The integer Random.Range excludes its maximum, so any array index can be picked. If
			// the pick is null, a tower or defeated, nothing happens and the timer stays negative,
			// so Update retries on the next frame.
			int num = Random.Range(0, Ship.ShipsArray.Length);
			if (!((Object)Ship.ShipsArray[num] == (Object)null) && !Ship.ShipsArray[num].gameObject.GetComponent<Ship>().IsTower && !Ship.ShipsArray[num].gameObject.GetComponent<Ship>().DEFEATED)
			{
				bool flag = Ship.ShipsArray[num].gameObject.GetComponent<Ship>().is_Me;
				// Aims at the ship's ground position plus up to ±0.9 of jitter plus four times its
				// velocity; for example, velocity (2, 0, 1) adds (8, 0, 4).
				Vector3 vector = new Vector3(Ship.ShipsArray[num].transform.position.x, 0f, Ship.ShipsArray[num].transform.position.z) + new Vector3(Random.Range(-0.9f, 0.9f), 0f, Random.Range(-0.9f, 0.9f)) + Ship.ShipsArray[num].gameObject.GetComponent<Rigidbody>().velocity * 4f;
				colosus.Atack(flag, vector);
				H_Network.CallCollosus(vector + NewGlobalMap.OFFSET, AttackCount);
			}
		}
		else
		{
			collosus_attack_timer = Random.Range(Collosus_Seconds_min, Collosus_Seconds_max) + 10f;
		}
	}

	private void Update()
	{
		if ((Object)colosus == (Object)null || (Object)T_Core.MyShip == (Object)null)
		{
			return;
		}
		if (!NewGlobalMap.MapShowed)
		{
			// While the ship is beyond the bounds, AttackCount is set to 2 every frame unless this
			// client is a tournament spectator. On map 2 past x 870 it is set to zero instead.
			if (Mathf.Abs(T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) > 381f || Mathf.Abs(T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) > 760f)
			{
				if (!H_Network.TournamentSpectator)
				{
					AttackCount = 2;
				}
				if (SavesManager.Profile.map.currentMapNumber == 2 && T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x > 870f)
				{
					AttackCount = 0;
				}
			}
			else if (MicroEvent.ANY_MICRO_EVENT)
			{
				AttackCount = 0;
			}
			if (Events.InTown || SavesManager.Profile.map.currentMapNumber == 3)
			{
				AttackCount = 0;
			}
			if (AttackCount <= 0 || !((Object)colosus != (Object)null) || colosus.attacking)
			{
				return;
			}
			// Rain is switched on once, before the countdown starts.
			if (!WeatherController.RAIN)
			{
				WeatherController.RAIN = true;
				H_camera.CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = true;
				WeatherController.TargetSkyBox = Random.Range(0, 4);
			}
			collosus_attack_timer -= Time.deltaTime;
			if (collosus_attack_timer < 0f)
			{
				StartAtack();
			}
		}
		else if (AttackCount != 0)
		{
			if (colosus.attacking)
			{
				colosus.Hide();
			}
			AttackCount = 0;
		}
	}
}
