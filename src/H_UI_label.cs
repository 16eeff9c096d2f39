/*
 * TextMesh counterpart of H_UI_image, with the same target-color fading and show and hide rules.
 * It adds optional localized text and word wrapping to at most LimitSymbolsWidth characters per
 * line. SetText and SetTextLocalized run the same wrapping loop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class H_UI_label : MonoBehaviour
{
	public bool StartVisiblity = true;
	public string TextKeyID;
	public int LimitSymbolsWidth;
	public TextMesh AUTO_myRender;

	Color AUTO_StartColor;
	Color CurrentColor;
	bool Visible;

	public void SetText(string Text)
	{
		// Wraps by turning the last space of an overlong line into a newline. With a limit of 5,
		// "aa bb cc" passes 5 characters at its second space, which becomes a newline, giving "aa
		// bb" and "cc". A line with no space is left unbroken.
		if (LimitSymbolsWidth > 0 && Text.Length > LimitSymbolsWidth)
		{
			int space = -1;
			int chars = 0;
			for (int i = 0; i < Text.Length; i++)
			{
				chars++;

				if (Text[i] == '\n')
				{
					chars = 0;
					space = -1;
				}
				else if (Text[i] == ' ')
				{
					space = i;
				}

				if (chars > LimitSymbolsWidth)
				{
					if (space != -1)
					{
						Text = Text.Insert(space, "\n");
						Text = Text.Remove(space + 1, 1);
						// The scan jumps past the new break and the line count starts again from
						// zero.
						i = space + 2;
						chars = 0;

						space = -1;
					}
				}
			}
		}
		AUTO_myRender.text = Text;
	}
	public void SetTextLocalized(string locID)
	{
		TextKeyID = locID;
		string Text = H_Localization.GetTextLang(locID, "");

		if (LimitSymbolsWidth > 0 && Text.Length > LimitSymbolsWidth)
		{
			int space = -1;
			int chars = 0;
			for (int i = 0; i < Text.Length; i++)
			{
				chars++;

				if (Text[i] == '\n')
                {
					chars = 0;
					space = -1;
				}
				else if (Text[i] == ' ')
				{
					space = i;
				}

				if (chars > LimitSymbolsWidth)
				{
					if (space != -1)
					{
						Text = Text.Insert(space, "\n");
						Text = Text.Remove(space + 1, 1);
						i = space + 2;
						chars = 0;

						space = -1;
					}
				}
			}
		}
		AUTO_myRender.text = Text;
	}

	void Awake()
	{
		// A label under an H_UI_image copies the image's start visibility, so both appear
		// together.
		if (transform.parent != null && transform.parent.GetComponent<H_UI_image>() != null)
		{
			StartVisiblity = transform.parent.GetComponent<H_UI_image>().StartVisiblity;
		}
		AUTO_myRender = GetComponent<TextMesh>();
		CurrentColor = AUTO_StartColor = AUTO_myRender.color;
		CurrentColor.a = 0;
		AUTO_myRender.color = CurrentColor;
		Visible = StartVisiblity;

		// TextKeyID must not be null here, and an empty key leaves the TextMesh text as authored.
		if (TextKeyID.Length > 0)
		{
			SetTextLocalized(TextKeyID);
		}
		// Stays hidden until Sys_Show, like H_UI_image.
		GetComponent<Renderer>().enabled = false;
	}

	public void SetColor(Color newColor)
	{
		newColor.a = CurrentColor.a;
		CurrentColor = newColor;
		if (GetComponent<Renderer>().enabled)
		{
			enabled = true;
		}
	}
	public void SetColorAndAlpha(Color newColor)
	{
		CurrentColor = newColor;
		if (GetComponent<Renderer>().enabled)
		{
			enabled = true;
		}
	}
	public Color GetColor()
	{
		return CurrentColor;
	}
	public Color GetStartColor()
	{
		return AUTO_StartColor;
	}

	public void SetVisible(bool Set)
	{
		Visible = Set;
		if (Visible)
		{
			Sys_Show();
		}
		else
		{
			Sys_Hide();
		}
	}
	public void Sys_Show()
	{
		if (Visible == true)
		{
			GetComponent<Renderer>().enabled = true;
			CurrentColor.a = AUTO_StartColor.a;
			enabled = true;
		}
	}
	public void Sys_Hide()
	{
		// Unlike the image, the label has no colliders to switch off.
		CurrentColor.a = 0;
		if (GetComponent<Renderer>().enabled)
		{
			enabled = true;
		}
	}
	public bool GetVisible()
	{
		return Visible;
	}

	void Update()
	{
		Color myRGB = AUTO_myRender.color;

		H_math.FadeTF(ref myRGB.r, CurrentColor.r, 3.2f);
		H_math.FadeTF(ref myRGB.g, CurrentColor.g, 2.8f);
		H_math.FadeTF(ref myRGB.b, CurrentColor.b, 2.4f);
		H_math.FadeTF(ref myRGB.a, CurrentColor.a, 3.5f);

		AUTO_myRender.color = myRGB;
		// Uses the same exact-match stop as H_UI_image.
		if (myRGB == CurrentColor)
		{
			if (CurrentColor.a == 0)
			{
				GetComponent<Renderer>().enabled = false;
			}
			enabled = false;
		}
	}
}
