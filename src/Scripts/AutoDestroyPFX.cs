/*
 * Destroys its game object once the wait has run out and its particle system, if there is one, has
 * no live particles left.
 */
using UnityEngine;

public class AutoDestroyPFX : MonoBehaviour
{
	[SerializeField]
	private float waitSecond = 0.5f;

	private ParticleSystem ps;

	private void Start()
	{
		ps = GetComponent<ParticleSystem>();
	}

	private void Update()
	{
		waitSecond -= Time.deltaTime;
		// The countdown keeps running after it passes zero, so the object lingers until the last
		// particle has died.
		if (waitSecond < 0f && (ps == null || ps.particleCount == 0))
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
