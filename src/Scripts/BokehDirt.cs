/*
 * Sets a UI image's alpha from the angle between the camera's Z rotation and a stored light angle.
 * A gap of 0 gives 0.064 and a gap of 180 gives 0.001; on the map a fixed 10.5 is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class BokehDirt : MonoBehaviour
{
	public Image MyRenderer;

	public static float Light_RotZ_For_Bokeh;

	private void Update()
	{
		float num = 180f - Mathf.Abs(Mathf.DeltaAngle(Light_RotZ_For_Bokeh, H_camera.CurCamera.Rot_Z));
		if (NewGlobalMap.MapShowed)
		{
			num = 10.5f;
		}
		MyRenderer.color = new Color(1f, 1f, 1f, num * 0.00035f + 0.001f);
	}
}
