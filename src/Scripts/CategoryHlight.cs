/*
 * Pulses a blue highlight image while the linked object is active and makes it fully transparent
 * otherwise. Each enable starts the phase at a random 2 to 3.3 radians.
 */
using UnityEngine;
using UnityEngine.UI;

public class CategoryHlight : MonoBehaviour
{
	public GameObject aligntdTo;

	private Image myself;

	private float timer;

	private void Start()
	{
		myself = GetComponent<Image>();
	}

	private void OnEnable()
	{
		timer = Random.Range(2f, 3.3f);
	}

	private void Update()
	{
		if (!aligntdTo.activeSelf)
		{
			myself.color = Color.white * 0f;
			return;
		}
		timer += Time.deltaTime;
		if (timer > H_math.PI2)
		{
			timer -= H_math.PI2;
		}
		// Only the top third of the cosine wave shows: a cosine of 1 gives alpha 1, and 0.5 or
		// below gives 0.
		float num = (H_math.RADcos(timer) - 0.5f) * 2f;
		if (num < 0f)
		{
			num = 0f;
		}
		myself.color = new Color(0f, 0.27f, 1.1f, num);
	}
}
