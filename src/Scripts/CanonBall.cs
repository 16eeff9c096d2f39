/*
 * Moves a cannonball from its start point at 9.5 units per second along an arc and resolves the
 * shot when it arrives. A miss flies toward FlyToMiss and may splash. A hit first tests the
 * target's shield; otherwise it applies damage according to who fired, spawns effects, records the
 * attacker and may shake the camera or play a sound. The shield test also runs on every flight
 * frame, so a shielded target can stop the ball early. The ball destroys itself when FlyTo is gone
 * or once the shot is resolved.
 */
using UnityEngine;

public class CanonBall : MonoBehaviour
{
	public Tovar CanonTovar;

	public Vector3 FlyFrom;

	public Transform FlyTo;

	public Vector3 FlyToMiss;

	public bool ToWater;

	public bool ToWaterNoSoundOrFx;

	public GameObject target;

	public Ship targetAsShip;

	public GameObject HitFX_layer1;

	public GameObject HitFX_layer2;

	public GameObject HitFX_layer3;

	private float dst;

	private float FlyProc;

	public Ship Owner;

	/// <summary>
	/// Returns 0 without a target ship, the largest of the three damage values for towers, and hull
	/// damage alone otherwise.
	/// </summary>
	public int DamageCase
	{
		get
		{
			if (!targetAsShip)
			{
				return 0;
			}
			if (!targetAsShip.IsTower)
			{
				return CanonTovar._damage_case;
			}
			return Mathf.Max(CanonTovar._damage_case, CanonTovar._damage_parus, CanonTovar._damage_team);
		}
	}

	private void Start()
	{
		FlyFrom = base.transform.position;
		FlyProc = 0f;
	}

	private void Update()
	{
		if (FlyTo == null)
		{
			Object.Destroy(base.gameObject);
			return;
		}
		// The distance is measured again each frame to the target's current position, so a moving
		// target lengthens or shortens the flight.
		dst = H_math.FindDistance3D(FlyFrom, FlyTo.position);
		if (FlyProc < dst)
		{
			FlyProc += 9.5f * Time.deltaTime;
			if (FlyProc >= dst)
			{
				if (ToWater)
				{
					if (!ToWaterNoSoundOrFx)
					{
						T_Core.MySelf.PutSmallWaterSplash(FlyToMiss + new Vector3(0f, 0.05f, 0f), Random.Range(0, 10) > 6);
					}
					Object.Destroy(base.gameObject);
				}
				else if (target != null)
				{
					// This is the point FlyProc along the straight path; FlyProc can overshoot dst
					// by up to one step.
					Vector3 vector = FlyFrom + (FlyTo.position - FlyFrom) / dst * FlyProc;
					Vector3 position = target.transform.position;
					// Blocking needs a positive shield, the ball within 0.8 on x and z, and a
					// distance under 0.7. The shield effect spawns 0.77 back from the target
					// toward the ball, with x scaled by 0.7.
					if (targetAsShip.Artef_Shld > 0f && Mathf.Abs(position.x - vector.x) < 0.8f && Mathf.Abs(position.z - vector.z) < 0.8f)
					{
						if (H_math.FindDistance3D_opt(position, vector) < 0.7f)
						{
							Vector3 vector2 = position - vector;
							vector2 = vector2.normalized * 0.77f;
							vector2.x *= 0.7f;
							Vector3 vector3 = target.transform.position - vector2;
							Object.Instantiate(T_Core.MySelf.HitFX_Shield, vector3, Quaternion.Euler(0f, H_math.GetAngle2D(vector3.x, vector3.z, position.x, position.z) / H_math.PI * 180f, 0f));
							T_Core.MySelf.PutShieldHit(vector3);
							Object.Destroy(base.gameObject);
						}
					}
					else
					{
						H_light.PutLight(FlyTo.position, 0.5f, Random.Range(9, 12), H_light.colorMeteorFire);
						targetAsShip.case_HP.Get();
						if (CanonTovar != null)
						{
							// Damage from the player's own ball passes true as its last argument.
							// Towers take the largest of the three values as hull damage, and
							// Journal.spider above 100 doubles sail damage.
							if (Owner.is_Me)
							{
								if (targetAsShip.IsTower)
								{
									int num = CanonTovar._damage_case;
									if (CanonTovar._damage_parus > num)
									{
										num = CanonTovar._damage_parus;
									}
									if (CanonTovar._damage_team > num)
									{
										num = CanonTovar._damage_team;
									}
									targetAsShip.DamageShip(num, 0, 0, CanonTovar._damage_TYPE, true, true);
								}
								else if (Journal.spider > 100)
								{
									targetAsShip.DamageShip(CanonTovar._damage_case, CanonTovar._damage_parus * 2, CanonTovar._damage_team, CanonTovar._damage_TYPE, true, true);
								}
								else
								{
									targetAsShip.DamageShip(CanonTovar._damage_case, CanonTovar._damage_parus, CanonTovar._damage_team, CanonTovar._damage_TYPE, true, true);
								}
							}
							else if ((targetAsShip.MultiplayerName.Length <= 2 && !targetAsShip.IsTower) || (targetAsShip.IsTower && Owner.is_AI))
							{
								targetAsShip.DamageShip(CanonTovar._damage_case, CanonTovar._damage_parus, CanonTovar._damage_team, CanonTovar._damage_TYPE, true, false);
							}
						}
						if (HitFX_layer1 != null)
						{
							Object.Instantiate(HitFX_layer1, FlyTo.position, H_math.ZeroAngle);
						}
						// Layer two spawns for rolls 18–19 out of 0–19, which is 10%. Layer three
						// spawns for 6–9 out of 0–9, which is 40%. The hit sound also plays 40% of
						// the time, with one of five clips.
						if (HitFX_layer2 != null && Random.Range(0, 20) > 17)
						{
							Object.Instantiate(HitFX_layer2, FlyTo.position, H_math.ZeroAngle);
						}
						if (HitFX_layer3 != null && Random.Range(0, 10) > 5)
						{
							Object.Instantiate(HitFX_layer3, FlyTo.position, H_math.ZeroAngle);
						}
						targetAsShip.lastHitedBy = Owner;
						if (targetAsShip.is_Me)
						{
							H_camera.ShakeOnce(2f);
						}
						if (Random.Range(0, 10) > 5)
						{
							H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[Random.Range(0, 5)], FlyTo.position, 1f, 2.2f, 15f);
						}
					}
				}
				if (base.gameObject != null)
				{
					Object.DestroyImmediate(base.gameObject);
				}
			}
			else
			{
				Vector3 vector4 = Vector3.zero;
				if (ToWater)
				{
					// The arc lifts y and lowers z by sin(pi × progress) × dst × 0.02. This is
					// zero at both ends and peaks at mid-flight, for example 0.2 when dst is 10.
					vector4 = FlyFrom + (FlyToMiss - FlyFrom) / dst * FlyProc;
					vector4.z -= H_math.RADsin(H_math.PI / dst * FlyProc) * dst * 0.02f;
					vector4.y += H_math.RADsin(H_math.PI / dst * FlyProc) * dst * 0.02f;
				}
				else
				{
					vector4 = FlyFrom + (FlyTo.position - FlyFrom) / dst * FlyProc;
					vector4.z -= H_math.RADsin(H_math.PI / dst * FlyProc) * dst * 0.02f;
					vector4.y += H_math.RADsin(H_math.PI / dst * FlyProc) * dst * 0.02f;
				}
				base.transform.position = vector4;
				if (target != null && !ToWater)
				{
					Vector3 position2 = target.transform.position;
					// This is the same shield test as on arrival, applied at every flight step so
					// the ball can be stopped before it reaches the target.
					if (targetAsShip.Artef_Shld > 0f && Mathf.Abs(position2.x - vector4.x) < 0.8f && Mathf.Abs(position2.z - vector4.z) < 0.8f && H_math.FindDistance3D_opt(position2, vector4) < 0.7f)
					{
						Vector3 vector5 = position2 - vector4;
						vector5 = vector5.normalized * 0.77f;
						vector5.x *= 0.7f;
						Vector3 vector6 = target.transform.position - vector5;
						Object.Instantiate(T_Core.MySelf.HitFX_Shield, vector6, Quaternion.Euler(0f, H_math.GetAngle2D(vector6.x, vector6.z, position2.x, position2.z) / H_math.PI * 180f, 0f));
						T_Core.MySelf.PutShieldHit(vector6);
						Object.DestroyImmediate(base.gameObject);
					}
				}
			}
		}
	}
}
