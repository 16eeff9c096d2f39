/*
 * Keeps an object turned toward a point that blends the player ship's position with a spot 2.5
 * units along its own starting facing, plus a slowly wandering random offset.
 */
using UnityEngine;

public class Eye : MonoBehaviour
{
	private float randomizerLook;
	private Vector3 randomFactorTarg;
	private Vector3 randomFactor;
	private Vector3 Eye_Forward;

	void Start()
	{
		Eye_Forward = transform.forward * 2.5f;
		randomFactor = randomFactorTarg = Vector3.zero;
	}
	void Update()
	{
		randomizerLook -= Time.deltaTime;
		if (randomizerLook < 0)
		{
			// A new offset target is picked every 0.3 to 2 seconds, with z biased forward.
			randomizerLook = Random.Range(0.3f, 2f);
			randomFactorTarg.x = Random.Range(-0.3f, 0.3f);
			randomFactorTarg.y = Random.Range(-0.3f, 0.3f);
			randomFactorTarg.z = Random.Range(-0.15f, 0.7f);
		}

		H_math.Flow(ref randomFactor, randomFactorTarg, 2, 3, false);
		// The ship gets one quarter of the weight: a ship at (8,0,0) and a forward spot at (0,0,0)
		// give (2,0,0) before the offset.
		transform.LookAt(
			(
			T_Core.MyShip.transform.position * 1.0f
			+ (
			(transform.position + Eye_Forward)
			)
			* 3) * 0.25f + randomFactor
		) ;
	}
}
