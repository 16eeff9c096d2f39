/*
 * Colors an alert panel's image and text in either a green or a red mode and keeps the two modes
 * exclusive. Turning one state on clears the other, and Awake falls back to green if neither is
 * set. The mobile marker methods swap sprites instead of tinting and leave both state flags
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class Alert : RectTransformMonoBehaviour
{
	[SerializeField] private Image alertImage;
	[SerializeField] private Text alertText;
	[SerializeField] private Color greenImageColor;
	[SerializeField] private Color greenTextColor;
	[SerializeField] private Color redImageColor;
	[SerializeField] private Color redTextColor;
	[SerializeField] private Image imageInAlert;
	[SerializeField] private Sprite green;
	[SerializeField] private Sprite exclamatory;
	[SerializeField] private Sprite red;
	private bool greenState = false;
	private bool redState = false;
	
	public string Text
	{
		get
		{
			return alertText.text;
		}
		set
		{
			alertText.text = value;
		}
	}
	
	public bool GreenState
	{
		get
		{
			return greenState;
		}
		set
		{
			greenState = value;

			// Setting false only clears the flag and leaves the current colors in place. Setting
			// true clears RedState, whose false branch does nothing, so the setters cannot
			// recurse.
			if (greenState)
			{
				RedState = false;
				alertImage.color = greenImageColor;
				alertText.color = greenTextColor;
				alertText.transform.localScale = Vector3.one;
			}
		}
	}
	
	public bool RedState
	{
		get
		{
			return redState;
		}
		set
		{
			redState = value;

			if (redState)
			{
				GreenState = false;
				alertImage.color = redImageColor;
				alertText.color = redTextColor;
				// Red text grows to 1.4 times its size, and the green branch resets it to 1.
				alertText.transform.localScale = new Vector3(1.4f, 1.4f);
			}
		}
	}
	
	protected override void Awake()
	{
		base.Awake();

		// Both flags start false, so green is applied unless a state was set before Awake.
		if (!GreenState && !RedState)
		{
			GreenState = true;
		}
	}

	public void GreenMarkerMobile()
	{
		// White removes the tint so the sprite shows its own colors.
		alertImage.color = Color.white;
		alertImage.sprite = green;
		imageInAlert.sprite = exclamatory;
		imageInAlert.gameObject.SetActive(true);
	}

	public void RedMarkerMobile()
	{
		alertImage.color = Color.white;
		alertImage.sprite = red;
		imageInAlert.sprite = exclamatory;
		imageInAlert.gameObject.SetActive(true);
	}
}
