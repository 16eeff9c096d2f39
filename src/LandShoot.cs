/*
 * Marks a land impact. After 1.1 s it fires one ball from the player's ship or the fort, and at
 * 1.5 s it explodes and destroys itself.
 */
using UnityEngine;

public class LandShoot : MonoBehaviour
{
	public float timer;

	public bool FromFort;

	public bool shoot;

	private void Start()
	{
	}

	private void Update()
	{
		timer += Time.deltaTime;
		// Setting shoot beforehand skips the firing step, leaving only the impact.
		if (!shoot && timer > 1.1f)
		{
			shoot = true;
			Vector3 position = T_Core.MyShip.MyShootPoints.GetChild(Random.Range(0, T_Core.MyShip.MyShootPointCount)).transform.position;
			if (FromFort)
			{
				position = Explore.FortShootFrom.transform.GetChild(Random.Range(0, Explore.FortShootFrom.transform.childCount)).transform.position;
			}
			H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[Random.Range(0, 4)], position, 1f, 3f, 15f);
			if (FromFort)
			{
				Object.Instantiate(T_Core.MyShip.Shoot, position, Quaternion.Euler(0f, -180f, 0f));
			}
			else
			{
				Object.Instantiate(T_Core.MyShip.Shoot, position, Quaternion.Euler(0f, -359f, 0f));
			}
			H_light.PutLight(position, 1.5f, Random.Range(9, 14), H_light.colorCanonFire);
			CanonBall component = Object.Instantiate(T_Core.MySelf.AllSnarTypeList[0], position, H_math.ZeroAngle).GetComponent<CanonBall>();
			Vector3 position2 = base.transform.position;
			component.FlyToMiss = position2;
			component.FlyTo = Explore.Singletone.Personague;
			component.ToWater = true;
			component.ToWaterNoSoundOrFx = true;
		}
		if (!(timer > 1.5f))
		{
			return;
		}
		// Above that height, outside free explore, the hit lands on the fort and takes 2 or 3 HP
		// from it, because the int upper bound is exclusive.
		if (base.transform.position.y > 0.55188f && !Explore.Singletone.FREE_EXPLORE)
		{
			Object.Instantiate(Explore.Singletone.ExplosionPrefabHuge, base.transform.position, H_math.ZeroAngle);
			H_light.PutLight(base.transform.position + Vector3.up * 0.002f, 0.595f, 5f, H_light.colorGunFire);
			Explore.LandFortHP -= Random.Range(2, 4);
			Object.Destroy(base.gameObject);
			H_camera.ShakeOnce(3f);
		}
		else
		{
			Object.Instantiate(Explore.Singletone.HitFromShip, base.transform.position, Quaternion.Euler(270f, 0f, 0f));
			H_light.PutLight(base.transform.position + Vector3.up * 0.002f, 0.595f, 5f, H_light.colorGunFire);
			Explore.Singletone.SplashDamage(base.transform.position, 0.13f, 60f, false);
			// Moving reactor slot 1 to the impact makes nearby Foliage bend away from the blast.
			Explore.Singletone.FoliageReactOnIt[1].transform.position = base.transform.position;
			Object.Destroy(base.gameObject);
			H_camera.ShakeOnce(4f);
		}
		H_Sound_Music.PlayClipAt(Explore.Singletone.Explosions[Random.Range(0, Explore.Singletone.Explosions.Length)], base.transform.position, 1f, 1.5f, 10f);
	}
}
