/*
 * Fades a SpriteRenderer toward a target color. The setters change only the target and wake the
 * component. Update moves each channel toward the target at its own rate and switches itself off
 * once they match, turning the renderer off if the target alpha is 0. Showing and hiding also
 * switch the colliders passed in by H_UI_button.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class H_UI_image : MonoBehaviour
{
	public bool StartVisiblity = true;

	public SpriteRenderer AUTO_myRender;
	BoxCollider2D AUTO_BoxColider;
	CircleCollider2D AUTO_CircleColider;
	SphereCollider AUTO_sphereColider;

	Color AUTO_StartColor;
	Color CurrentColor;
	bool Visible;

	public void SetBoxCollision(BoxCollider2D set)
	{
		AUTO_BoxColider = set;
		// The collider starts disabled and from then on follows visibility.
		AUTO_BoxColider.enabled = false;
	}
	public void SetCircleCollision(CircleCollider2D set)
	{
		AUTO_CircleColider = set;
		AUTO_CircleColider.enabled = false;
	}
	public void SetSphereCollision(SphereCollider set)
	{
		AUTO_sphereColider = set;
		AUTO_sphereColider.enabled = false;
	}

	void Awake()
	{
		AUTO_myRender = GetComponent<SpriteRenderer>();
		// Starts transparent with the renderer off, whatever StartVisiblity says, so Sys_Show must
		// run to fade it in.
		CurrentColor = AUTO_StartColor = AUTO_myRender.color;
		CurrentColor.a = 0;
		AUTO_myRender.color = CurrentColor;
		Visible = StartVisiblity;
		AUTO_myRender.enabled = false;
	}

	public void SetColor(Color newColor)
	{
		// Keeps the current target alpha, so visibility is unchanged.
		newColor.a = CurrentColor.a;
		CurrentColor = newColor;
		// While the renderer is off, the color is only stored and shows after the next Sys_Show.
		if (GetComponent<Renderer>().enabled)
		{
			enabled = true;
		}
	}
	public void SetStartColor(Color newColor)
	{
		newColor.a = AUTO_StartColor.a;
		AUTO_StartColor = newColor;
		SetColor(AUTO_StartColor);
	}
	public void SetStartColorAndAlpha(Color newColor)
	{
		AUTO_StartColor = newColor;
		SetColorAndAlpha(AUTO_StartColor);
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
		// Does nothing unless Visible is set, so a hidden image ignores direct Sys_Show calls.
		if (Visible == true)
		{
			GetComponent<Renderer>().enabled = true;

			// Restores the alpha captured at Awake or by the last start-color setter.
			CurrentColor.a = AUTO_StartColor.a;
			enabled = true;
			if (AUTO_BoxColider != null)
			{
				AUTO_BoxColider.enabled = true;
			}
			if (AUTO_CircleColider != null)
			{
				AUTO_CircleColider.enabled = true;
			}
			if (AUTO_sphereColider != null)
			{
				AUTO_sphereColider.enabled = true;
			}
		}
	}
	public void Sys_Hide()
	{
		// The colliders turn off at once, and the sprite fades out until Update disables its
		// renderer.
		CurrentColor.a = 0;
		if (AUTO_myRender.enabled)
		{
			enabled = true;
		}
		if (AUTO_BoxColider != null)
		{
			AUTO_BoxColider.enabled = false;
		}
		if (AUTO_CircleColider != null)
		{
			AUTO_CircleColider.enabled = false;
		}
		if (AUTO_sphereColider != null)
		{
			AUTO_sphereColider.enabled = false;
		}
	}

	public bool GetVisible()
    {
		return Visible;
    }

	void Update()
	{
		Color myRGB = AUTO_myRender.color;

		H_math.FadeTF(ref myRGB.r, CurrentColor.r, 3f);
		H_math.FadeTF(ref myRGB.g, CurrentColor.g, 2.75f);
		H_math.FadeTF(ref myRGB.b, CurrentColor.b, 2.5f);
		H_math.FadeTF(ref myRGB.a, CurrentColor.a, 3.5f);

		AUTO_myRender.color = myRGB;
		// The fade ends only on exact equality, so the component stays awake until every channel
		// lands on its target.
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
