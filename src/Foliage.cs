/*
 * Sways a foliage mesh in a cosine wind and bends it away from nearby objects listed in
 * Explore.FoliageReactOnIt. A spring term, tensionDst, adds an oscillating wobble. All of this
 * runs only while the renderer is visible. The final rotation is the mesh's start yaw followed by
 * two tilts, each mapped from degrees onto a fixed ±45 range.
 */
using UnityEngine;

public class Foliage : MonoBehaviour
{
	private Renderer myself;

	public float WindPower0to1 = 0.2f;

	private float timerRot;

	private float ttd_mul = 300f;

	private float dst_def = 0.05f;

	private float tensionAmplitudeTimer;

	private float tensionDst;

	private float rozgon;

	private float lim_min = -2f;

	private float lim_max = 2f;

	[SerializeField]
	private Vector3 startRot;

	[SerializeField]
	private Vector3 resultRot;

	private float SoundCulldown;

	private float delta_div = 3f;

	private Vector3 vec_slope = new Vector3(1f, 0f, 0f);

	private float max_magnitude = 0.0012f;

	private float max_tension_adeed = 40000f;

	private float tensionAdded;

	private float tensionAddedMax;

	private float tensionAddedTimer;

	private bool use_tension_added;

	private bool use_tension_last;

	private static Quaternion precalcVecMin = Quaternion.Euler(-45f, 0f, 0f);

	private static Quaternion precalcVecMax = Quaternion.Euler(45f, 0f, 0f);

	private Quaternion precalcVecY;

	private void Awake()
	{
		myself = GetComponent<Renderer>();
		timerRot = Random.Range(0f, H_math.PI2);
		startRot = base.transform.rotation.eulerAngles;
		precalcVecY = Quaternion.Euler(0f, startRot.y, 0f);
	}

	private void FixedUpdate()
	{
		if (!myself.isVisible)
		{
			return;
		}
		if (SoundCulldown > 0f)
		{
			SoundCulldown -= Time.fixedDeltaTime;
			if (SoundCulldown <= 0f)
			{
				SoundCulldown = 0f;
			}
		}
		use_tension_last = use_tension_added;
		use_tension_added = false;
		for (int i = 0; i < Explore.Singletone.FoliageReactOnIt.Length; i++)
		{
			Vector3 vector = Explore.Singletone.FoliageReactOnIt[i].position - base.transform.position;
			float sqrMagnitude = vector.sqrMagnitude;
			// The squared-distance limit of 0.0012 is a radius of about 0.035.
			if (sqrMagnitude < max_magnitude)
			{
				// Only the first listed object rustles the leaves, at most once every 1.8 seconds.
				if (i == 0 && SoundCulldown == 0f)
				{
					H_Sound_Music.PlayClipAt(Explore.Singletone.Leaves[Random.Range(0, Explore.Singletone.Leaves.Length)], base.transform.position, 0.65f, 0.3f, 2f);
					SoundCulldown = 1.8f;
				}
				// The push grows as the object gets closer. At zero distance it reaches 0.0012 ×
				// 40000 = 48 degrees.
				tensionAdded = (max_magnitude - sqrMagnitude) * max_tension_adeed;
				// The bend direction is fixed when contact starts and kept while contact
				// continues.
				if (!use_tension_last)
				{
					vector.y = 0f;
					vec_slope = vector.normalized;
				}
				rozgon = 0f;
				use_tension_added = true;
			}
			else if (tensionAdded > 1f)
			{
				// Each out-of-range entry cuts the push by a fifth, until it drops to 1 or less
				// and snaps to zero.
				tensionAdded -= tensionAdded / 5f;
				use_tension_added = true;
			}
			else
			{
				tensionAdded = 0f;
			}
		}
		// Beyond ±2 the spring accelerates tensionDst back toward the range, and it accelerates
		// twice as fast while still moving outward.
		if (tensionDst > lim_max)
		{
			if (rozgon < 0f)
			{
				rozgon -= 40f * Time.fixedDeltaTime;
			}
			else
			{
				rozgon -= 80f * Time.fixedDeltaTime;
			}
		}
		if (tensionDst < lim_min)
		{
			if (rozgon > 0f)
			{
				rozgon += 40f * Time.fixedDeltaTime;
			}
			else
			{
				rozgon += 80f * Time.fixedDeltaTime;
			}
		}
		tensionDst += rozgon * Time.fixedDeltaTime;
		timerRot += (WindPower0to1 * 5f + 2f) * Time.fixedDeltaTime;
		if (timerRot > H_math.PI2)
		{
			timerRot -= H_math.PI2;
		}
		float num = H_math.RADcos(timerRot) * WindPower0to1 * 6.5f;
		float num2 = startRot.x + tensionDst * 0.5f;
		float num3 = startRot.z + num + tensionDst;
		if (use_tension_added)
		{
			float y = startRot.y;
			// The flat push direction is rotated by the start yaw, so the bend points away from
			// the object in world space.
			float num4 = (0f - vec_slope.z) * tensionAdded;
			float num5 = vec_slope.x * tensionAdded;
			float num6 = H_math.GRADcos(y);
			float num7 = H_math.GRADsin(y);
			num2 += num4 * num6 - num5 * num7;
			num3 += num4 * num7 + num5 * num6;
		}
		// Maps −45..45 degrees onto 0..1 for Lerp. For example, 0 gives 0.5, the midpoint.
		// Quaternion.Lerp clamps t, so anything past ±45 saturates.
		float num8 = (45f + num2) / 90f;
		float num9 = (45f + num3) / 90f;
		Quaternion b = Quaternion.Lerp(precalcVecMin, precalcVecMax, num8);
		Quaternion b2 = Quaternion.Lerp(precalcVecMin, precalcVecMax, num9);
		base.transform.rotation = precalcVecY * b * b2;
	}
}
