/*
 * Pulses this Image's alpha. A timer starts at a random value from 2 to 3.3 on each enable,
 * advances by speed per second and wraps at H_math.PI2.
 */
using UnityEngine;
using UnityEngine.UI;

public class Highlighter : MonoBehaviour
{
	Image myself;
	[SerializeField]
	private float maxHighlight;
	[SerializeField]
	private float speed;
	private float timer;

	// Use this for initialization
	void Start()
	{
		myself = GetComponent<Image>();
	}

	private void OnEnable()
	{
		timer = UnityEngine.Random.Range(2, 3.3f);
	}

	// Update is called once per frame
	void Update()
	{
		timer += Time.deltaTime * speed;
		Color col = myself.color;

		if (timer > H_math.PI2)
		{
			timer -= H_math.PI2;
		}

		// Twice RADcos(timer) minus 0.5, clamped to 0..maxHighlight: a result of 0.5 gives 0.5,
		// and anything under 0.25 gives 0.
		float value = H_math.RADcos(timer) * 2 - 0.5f;
		if (value < 0) value = 0;
		if (value > maxHighlight) value = maxHighlight;
		col.a = value;
		myself.color = col;
	}

}
