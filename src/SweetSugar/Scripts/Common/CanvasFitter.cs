/*
 * Measures a screen-space edge of a UI element through the canvas camera, for fitting an element
 * to the bottom of the screen.
 */
using UnityEngine;

public class CanvasFitter : MonoBehaviour
{
	enum FitPart
	{
		Top,
		Bottom,
		Left,
		Right
	}

	[SerializeField]
	private bool fitBottom;
    [SerializeField]
    private RectTransform bottomElement;
    [SerializeField]
	FitPart bottomFit;
	[SerializeField]
	private float bottomAdditionalOffset;

    // Use this for initialization
    void Start ()
    {

    }

	/// <summary>
	/// The corners come from bottomElement. GetWorldCorners orders them bottom-left, top-left,
	/// top-right, bottom-right, so Top reads corner 1's y, Bottom corner 0's y, Left corner 0's x
	/// and Right corner 3's x.
	/// </summary>
	private float GetElementPosition(RectTransform elem, FitPart part)
	{
		Vector3[] corners = new Vector3[4];
		bottomElement.GetWorldCorners(corners);

		Camera cam = H_UI_Resizer.singletone.Canvas.worldCamera;

		if (cam != null)
		{
			switch (part)
			{
				case FitPart.Top:
					return cam.WorldToScreenPoint(corners[1]).y;
				case FitPart.Bottom:
					return cam.WorldToScreenPoint(corners[0]).y;
				case FitPart.Left:
					return cam.WorldToScreenPoint(corners[0]).x;
				case FitPart.Right:
					return cam.WorldToScreenPoint(corners[3]).x;
			}
		}

		// Returns 0 when the canvas has no world camera.
		return 0;
      }

    // Update is called once per frame
    void Update () {
	
	}
}
