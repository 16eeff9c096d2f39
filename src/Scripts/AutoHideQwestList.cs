/*
 * Fades a set of UI images, a text and a shadow sprite to transparent, then hides them. The first
 * enable captures the starting colours, and every enable restores them and restarts the timer.
 * Update lowers the timer by two per second, and once it is below one it scales every alpha by
 * that value.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoHideQwestList : MonoBehaviour
{
	public Image[] hide;

	public Color[] StartColor;

	private bool NoStartColor = true;

	public Text Texter;

	public Color TexterStartColor;

	public SpriteRenderer Shadowr;

	private float AlphaSetter = 3.7f;

	private void OnEnable()
	{
		if (NoStartColor)
		{
			NoStartColor = false;
			// StartColor must have at least as many entries as hide, or this indexing throws.
			for (int i = 0; i < hide.Length; i++)
			{
				StartColor[i] = hide[i].color;
			}
			TexterStartColor = Texter.color;
		}
		for (int j = 0; j < hide.Length; j++)
		{
			hide[j].color = StartColor[j];
		}
		Texter.color = TexterStartColor;
		// Starting at 4.5 and falling by 2 per second, the fade begins after 1.75 seconds and
		// finishes 0.5 seconds later.
		AlphaSetter = 4.5f;
		Shadowr.color = new Color(0f, 0f, 0f, 0.42f);
	}

	private void Update()
	{
		AlphaSetter -= Time.deltaTime * 2f;
		if (AlphaSetter < 0f)
		{
			AlphaSetter = 0f;
		}
		if (AlphaSetter < 1f)
		{
			for (int i = 0; i < hide.Length; i++)
			{
				Color color = StartColor[i];
				color.a *= AlphaSetter;
				hide[i].color = color;
			}
			Color color2 = TexterStartColor;
			color2.a *= AlphaSetter;
			Texter.color = color2;
			Shadowr.color = new Color(0f, 0f, 0f, AlphaSetter * 0.42f);
		}
		// The clamp above makes this exact zero test reachable; deactivating the object lets
		// OnEnable reset everything the next time it is shown.
		if (AlphaSetter == 0f)
		{
			Shadowr.gameObject.SetActive(false);
			base.gameObject.SetActive(false);
		}
	}
}
