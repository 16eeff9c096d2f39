/*
 * Fires extra knippel volleys from a ship's side cannons at a target whose FracIndex differs from
 * the ship's by at least 50, once that target has stayed in the telegraph cone for over two
 * seconds. Each frame, UpdateTelegraph runs first and arms a volley by setting the target, the
 * shot count and a 10 second reload. UpdateShots then spends those shots 0.25 s apart. The static
 * flag switches off every instance at once, and a defeated ship clears its reload.
 */
using UnityEngine;

public class AditionalCanons : MonoBehaviour
{
	[SerializeField]
	private Transform MyShootPoints;

	[SerializeField]
	private Telegraph MyTeleg;

	[SerializeField]
	private Ship MyShip;

	[SerializeField]
	private bool FrontCanons = true;

	private float Reload;

	private float PrecisProc;

	private int shoots;

	private float SeconsShoot;

	private Ship TargetLinkSeconShoot;

	public static bool isDisabledAdditionalCannons = false;

	public bool isFrontCannons => FrontCanons;

	private void Start()
	{
		MyShootPoints.gameObject.SetActive(value: false);
		MyTeleg.SetVisible(false);
		MyTeleg.SetParams_Cone(7.5f, 7f);
	}

	private void Update()
	{
		if (MyShip.DEFEATED)
		{
			MyTeleg.SetVisible(false);
			Reload = 0f;
			return;
		}
		UpdateTelegraph();
		UpdateShots();
	}

	private void UpdateTelegraph()
	{
		if (!NEW_UI_aditional.singletne.UI_fight.activeSelf || isDisabledAdditionalCannons)
		{
			MyTeleg.SetVisible(false);
			Reload = 0f;
			return;
		}
		// The cone is drawn only while the cannons are loaded, and only for the player's ship or
		// the enemy nearest to it.
		MyTeleg.SetVisible(Reload <= 0f && (MyShip.is_Me || (Object)T_Core.MyShip.NearestEnemyShip == (Object)MyShip));
		if (Reload > 0f)
		{
			Reload -= Time.deltaTime;
		}
		// Aim time builds only while loaded and while a cone target belongs to a faction at least
		// 50 FracIndex away; any other frame resets it to zero.
		if (Reload <= 0f && ((Object)MyTeleg.MyTargets[0] != (Object)null || (Object)MyTeleg.MyTargets[1] != (Object)null) && (Mathf.Abs(MyShip.FracIndex - MyTeleg.MyTargets[0].FracIndex) >= 50 || ((Object)MyTeleg.MyTargets[1] != (Object)null && Mathf.Abs(MyShip.FracIndex - MyTeleg.MyTargets[1].FracIndex) >= 50)))
		{
			PrecisProc += Time.deltaTime;
		}
		else
		{
			PrecisProc = 0f;
		}
		// A volley is armed only after more than 2 seconds of continuous aim.
		if (!(PrecisProc > 2f))
		{
			return;
		}
		if ((Object)MyTeleg.MyTargets[0] != (Object)null || (Object)MyTeleg.MyTargets[1] != (Object)null)
		{
			if (Mathf.Abs(MyShip.FracIndex - MyTeleg.MyTargets[0].FracIndex) >= 50 || ((Object)MyTeleg.MyTargets[1] != (Object)null && Mathf.Abs(MyShip.FracIndex - MyTeleg.MyTargets[1].FracIndex) >= 50))
			{
				// Slot 0 is preferred. Slot 1 is used only when slot 0 is too close in FracIndex
				// and slot 1 exists.
				TargetLinkSeconShoot = MyTeleg.MyTargets[0];
				if (Mathf.Abs(MyShip.FracIndex - MyTeleg.MyTargets[0].FracIndex) < 50 && (Object)MyTeleg.MyTargets[1] != (Object)null)
				{
					TargetLinkSeconShoot = MyTeleg.MyTargets[1];
				}
				Reload = 10f;
				if (MyShip.is_Me)
				{
					// The player's ship fires four balls per volley and others fire three. shoots
					// counts down to zero in UpdateShots.
					shoots = 4;
				}
				else
				{
					shoots = 3;
				}
				SeconsShoot = 0f;
				PrecisProc = 0f;
				MyTeleg.SetVisible(false);
			}
		}
		else
		{
			PrecisProc = 0f;
		}
	}

	private void UpdateShots()
	{
		if (shoots <= 0)
		{
			return;
		}
		if ((Object)TargetLinkSeconShoot == (Object)null)
		{
			Debug.LogError("TargetLinkSeconShoot is null");
			return;
		}
		SeconsShoot -= Time.deltaTime;
		if (!(SeconsShoot > 0f))
		{
			// Random.Range with ints excludes its upper bound, so the index runs from 0 to
			// childCount - 2.
			Vector3 position = MyShootPoints.transform.GetChild(Random.Range(0, MyShootPoints.childCount - 1)).position;
			H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[Random.Range(0, 4)], position, 1f, 1.5f, 15f);
			if (FrontCanons)
			{
				// Front cannons face the opposite way to the ship's heading, so their muzzle
				// effect is turned 180 degrees.
				Object.Instantiate(MyShip.Shoot, position, Quaternion.Euler(0f, MyShip.Ship_RotationCurr360 + 180f, 0f));
			}
			else
			{
				Object.Instantiate(MyShip.Shoot, position, Quaternion.Euler(0f, MyShip.Ship_RotationCurr360, 0f));
			}
			H_light.PutLight(position, 0.5f, Random.Range(9, 14), H_light.colorCanonFire);
			CanonBall component = Object.Instantiate(T_Core.MySelf.AllSnarTypeList[1], position, H_math.ZeroAngle).GetComponent<CanonBall>();
			component.Owner = MyShip;
			component.CanonTovar = TowarListLoad.FreeAmmoKnippel;
			// The last ball of a volley is a deliberate miss into the water. For example, with the
			// target at (4,0,0) and the muzzle at (0,0,0), it lands near (3,-0.07,0), three
			// quarters of the way, jittered by up to 0.7 on x and z.
			if (shoots == 1)
			{
				Vector3 vector = TargetLinkSeconShoot.transform.position;
				vector = (vector * 3f + position) / 4f;
				vector.x += Random.Range(-0.7f, 0.7f);
				vector.y = -0.07f;
				vector.z += Random.Range(-0.7f, 0.7f);
				component.FlyToMiss = vector;
				component.FlyTo = TargetLinkSeconShoot.transform;
				component.ToWater = true;
			}
			else
			{
				Transform transform = TargetLinkSeconShoot.MyShootTargets;
				// During boarding, shots aim at crew spawn points instead of hull targets, and a
				// land-hit marker replaces the ball's own hit effects.
				if ((Object)TargetLinkSeconShoot.UnderAbordage != (Object)null && Explore.AbordageMode)
				{
					transform = TargetLinkSeconShoot.CrewSpounPoints;
				}
				component.FlyTo = transform.GetChild(Random.Range(0, transform.childCount)).transform;
				if ((Object)TargetLinkSeconShoot.UnderAbordage != (Object)null && Explore.AbordageMode)
				{
					GameObject obj = Object.Instantiate(Explore.Singletone.HitFromShipTelegraph, component.FlyTo.position + Vector3.up * 0.005f, H_math.ZeroAngle);
					// The marker is created already fired with its timer at 1.2, so it skips its
					// own shot and explodes about 0.3 s later.
					obj.GetComponent<LandShoot>().shoot = true;
					obj.GetComponent<LandShoot>().timer = 1.2f;
					component.HitFX_layer1 = null;
					component.HitFX_layer2 = null;
					component.HitFX_layer3 = null;
				}
				component.FlyToMiss = component.FlyTo.position;
				component.target = TargetLinkSeconShoot.gameObject;
				component.targetAsShip = TargetLinkSeconShoot;
				component.ToWater = false;
			}
			if (MyShip.is_Me)
			{
				H_camera.ShakeRegular(2f);
			}
			// Four shots span about 0.75 s. The target link is cleared once the last one leaves.
			SeconsShoot = 0.25f;
			shoots--;
			if (shoots == 0)
			{
				TargetLinkSeconShoot = null;
			}
		}
	}
}
