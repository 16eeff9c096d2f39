/*
 * Throws a bone along a small random arc under gravity and tumbles it while its vertical speed is
 * above 0.1. Each time it falls through Floor it bounces, and on the second landing the component
 * disables itself.
 */
using UnityEngine;

public class BoneFly : MonoBehaviour
{
	public float Floor;

	private Vector3 Fly;

	private int Bounces = 2;

	private void Start()
	{
		Fly = new Vector3(Random.Range(-0.05f, 0.07f), Random.Range(-0.03f, 0.27f), Random.Range(-0.07f, 0.05f));
	}

	private void Update()
	{
		base.transform.position += Fly * Time.deltaTime;
		Fly.y -= 0.8f * Time.deltaTime;
		if (Mathf.Abs(Fly.y) > 0.1f)
		{
			base.transform.Rotate(Vector3.right + Vector3.up, 10f * Time.deltaTime);
		}
		if (base.transform.position.y < Floor && Fly.y < 0f)
		{
			Bounces--;
			if (Bounces == 0)
			{
				base.enabled = false;
			}
			// A bounce keeps 10% of the speed, so a downward speed of -0.3 becomes 0.03 upward.
			Fly.y = (0f - Fly.y) * 0.1f;
			Fly.x *= 0.1f;
			Fly.z *= 0.1f;
		}
	}
}
