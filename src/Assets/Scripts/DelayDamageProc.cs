using UnityEngine;

// Artefact shot (multi-barrel, mortar): after Timer seconds the shell hits TargetShip.
public class DelayDamageProc : MonoBehaviour
{
	public Ship OwnerShip;
	public Ship TargetShip;

	// true: medium blast (multi-barrel), false: big blast (mortar)
	public bool MiddleHit;

	public int DAMAGE_case;
	public int DAMAGE_parus;
	public int DAMAGE_team;

	public float Timer;

	private void Update()
	{
		Timer -= Time.deltaTime;
		if (Timer > 0f)
		{
			return;
		}
		if (TargetShip != null && !TargetShip.DEFEATED)
		{
			if (MiddleHit)
			{
				T_Core.MySelf.PutMiddleBoom(TargetShip.transform.position);
			}
			else
			{
				T_Core.MySelf.PutEpicBoom(TargetShip.transform.position);
			}
			TargetShip.DamageShip(DAMAGE_case, DAMAGE_parus, DAMAGE_team, 0, true, OwnerShip != null && OwnerShip.is_Me);
			TargetShip.lastHitedBy = OwnerShip;
		}
		Destroy(gameObject);
	}
}
