/*
 * Drives the main camera rig from the player's ship each frame. SetRakurs switches to a given
 * cinematic camera and raises the shared Rakurs flag, and OffRakurs returns to the map or main
 * camera. LateUpdate first cancels Rakurs on input. In first person it then follows the ship's
 * pitch and roll. Otherwise it eases a shared midpoint toward the ship and offsets the rig
 * sideways along the camera heading. In zoom mode it pins the camera panning to the ship's
 * first-person point.
 */
using UnityEngine;

public class Auto_camera : MonoBehaviour
{
	public static Auto_camera singletone;
	/// <summary>
	/// -777 marks that no earlier pitch has been recorded, so the first first-person frame applies
	/// no correction.
	/// </summary>
	private float wasWaterX = -777f;

	public static bool FirstPerson;

	public H_camera MainCamera;

	private bool instantFirstMove = true;

	public static bool Rakurs;

	public float Rot_was;

	public float Rot_wasZ;

	public static float TargRot;

	public static float CurRot;

	public static Vector3 MidPointSmooth;

	public static void SetRakurs(Camera setIt, float OnTime, Transform TargOn = null)
	{
		if (!Explore.AbordageMode && !Explore.ExploreMode)
		{
			if (FirstPerson)
			{
				T_Core.MyShip.SetShipView(Ship.ViewType.Default);
			}
			if (!NewControlling.zoom)
			{
				H_camera.ChangeCamera(setIt);
				H_camera.CurCamera.SmoothPowerRotMin0 = 5;
				H_camera.CurCamera.Rot_As_Fallow_object = TargOn;
				Rakurs = true;
				NewControlling.cinematic = OnTime;
			}
		}
	}

	public static void OffRakurs()
	{
		if (!Explore.AbordageMode && !Explore.ExploreMode && !Explore.Singletone.FREE_EXPLORE)
		{
			if (FirstPerson)
			{
				T_Core.MyShip.SetShipView(Ship.ViewType.FirstPerson);
			}
			if (!NewControlling.zoom)
			{
				if (NewGlobalMap.MapShowed)
				{
					H_camera.ChangeCamera("H_Camera_Map");
				}
				else
				{
					H_camera.ChangeCamera("H_Camera_Main");
				}
				Rakurs = false;
			}
		}
	}

	private void Awake()
	{
		singletone = this;
	}

	private void Start()
	{
		if (T_Core.MyShip != null)
		{
			for (int i = 0; i < T_Core.MyShip.LeftRightDamageCamera.Length; i++)
			{
				T_Core.MyShip.LeftRightDamageCamera[i].cullingMask = MainCamera.GetComponent<Camera>().cullingMask;
			}
		}
	}

	private void LateUpdate()
	{
		if (!T_Core.MyShip || !H_camera.CurCamera)
		{
			return;
		}
		float num = 0f;
		bool flag = false;
		// Pressing input 0 outside the GUI, or input 1 anywhere, cancels the cinematic view.
		if (Rakurs && ((!H_input.OnGui && H_input.Downed[0]) || H_input.Downed[1]))
		{
			OffRakurs();
		}
		if (!NewGlobalMap.MapShowed && MainCamera.enabled && (!PirateAnimation.singletone || !PirateAnimation.singletone.gameObject.activeSelf) && !Rakurs)
		{
			if (FirstPerson)
			{
				if (wasWaterX != -777f)
				{
					// This is the change in pitch since the last frame, wrapped into -180..180 so
					// that crossing 0/360 does not read as a full turn. For example, 359 followed
					// by 1 gives 358, which wraps to -2. 35% of it is taken off both the current
					// and the target pitch.
					float num2 = wasWaterX - T_Core.MyShip.FirstPersonCampos.rotation.eulerAngles.x;
					if (num2 < -180f)
					{
						num2 += 360f;
					}
					if (num2 > 180f)
					{
						num2 -= 360f;
					}
					H_camera.CurCamera.Rot_X -= num2 * 0.35f;
					H_camera.CurCamera.Targ_Rot_X -= num2 * 0.35f;
				}
				wasWaterX = T_Core.MyShip.FirstPersonCampos.rotation.eulerAngles.x;
				// Ship roll is mapped into -180..180 and scaled by 0.7, so 350 degrees becomes -10
				// and then -7 of camera Y rotation.
				num = T_Core.MyShip.MyNewVisualTransform.localRotation.eulerAngles.z;
				if (num > 180f)
				{
					num -= 360f;
				}
				num *= 0.7f;
				H_camera.CurCamera.Rot_Y = (H_camera.CurCamera.Targ_Rot_Y = num);
				MidPointSmooth = T_Core.MyShip.transform.position;
			}
			else
			{
				H_camera.CurCamera.Rot_Y = 0f;
			}
			if (H_Core.Main_Gameplay)
			{
				Vector3 position = T_Core.MyShip.transform.position;
				if (!FirstPerson && !Explore.AbordageMode && !Explore.ExploreMode && !Explore.Singletone.FREE_EXPLORE)
				{
					H_math.Flow(ref H_camera.CurCamera.PaningY, 0.12f + H_camera.CurCamera.Zoom * 0.13f, 2, 3, false);
					if (H_camera.CurCamera.PaningY < 0.314f)
					{
						H_camera.CurCamera.PaningY = 0.314f;
					}
					// When Zoom_max is exactly 1.4, the zoom range is reset to 1.3..5, with the
					// zoom at 2.5 and the vertical pan offset at 0.35.
					if (H_camera.CurCamera.Zoom_max == 1.4f)
					{
						H_camera.CurCamera.Zoom_min = 1.3f;
						H_camera.CurCamera.Zoom_max = 5f;
						H_camera.CurCamera.Zoom = 2.5f;
						H_camera.CurCamera.Pan_align_offset.y = 0.35f;
					}
					if (H_camera.CurCamera.Zoom_min != H_camera.CurCamera.Zoom_max)
					{
						float num3 = (H_camera.CurCamera.Zoom - H_camera.CurCamera.Zoom_min) / (H_camera.CurCamera.Zoom_max - H_camera.CurCamera.Zoom_min);
						position.x = position.x * num3 + T_Core.MyShip.transform.position.x * (1f - num3);
						position.z = position.z * num3 + T_Core.MyShip.transform.position.z * (1f - num3);
					}
				}
				// CurRot eases toward TargRot, and its change in radians, converted to degrees, is
				// subtracted from the camera's Z rotation so the view turns along with it.
				float rot_wasZ = Rot_wasZ;
				H_math.AngularFlow_RAD(ref CurRot, TargRot, 3, 4);
				Rot_wasZ = CurRot;
				H_camera.CurCamera.Rot_Z -= (rot_wasZ - Rot_wasZ) / H_math.PI * 180f;
				if (!FirstPerson)
				{
					// When this branch did not run on the previous frame, the midpoint jumps to
					// the target instead of easing from a stale position.
					if (instantFirstMove)
					{
						MidPointSmooth = position;
					}
					// Each frame moves a fifth of the way to the target: (p + 4m) / 5.
					MidPointSmooth = (position + MidPointSmooth * 4f) * 0.2f;
					float num4 = Mathf.Sin(H_camera.CurCamera.Rot_Z * Mathf.Deg2Rad);
					float num5 = Mathf.Cos(H_camera.CurCamera.Rot_Z * Mathf.Deg2Rad);
					H_math.RotPointInLocalSpace(ref num4, ref num5, 0f - T_Core.MyShip.Ship_RotationCurr);
					// The camera heading is rotated into the ship's frame. Its sideways part is
					// scaled by 1.1 and beyond ±0.4 grows at a quarter slope, so 0.6 becomes 0.45.
					// The forward part is then dropped and the vector rotated back.
					num4 *= 1.1f;
					if (num4 > 0.4f)
					{
						num4 = 0.4f + (num4 - 0.4f) * 0.25f;
					}
					if (num4 < -0.4f)
					{
						num4 = -0.4f - (Mathf.Abs(num4) - 0.4f) * 0.25f;
					}
					num5 = 0f;
					H_math.RotPointInLocalSpace(ref num4, ref num5, T_Core.MyShip.Ship_RotationCurr);
					// This keeps the smoothed point at least 0.04 above zero height.
					if (MidPointSmooth.y < 0.04)
					{
						MidPointSmooth.y = 0.04f;
					}
					base.transform.position = MidPointSmooth + new Vector3(num4 * 0.85f, 0f, num5 * 0.85f);
					flag = true;
				}
			}
		}
		// Zoom reparents the hull detail under the visual's first child and sets both the pan
		// values and their targets to the first-person point, so no smoothing applies.
		if (NewControlling.zoom)
		{
			MidPointSmooth = T_Core.MyShip.transform.position;
			if (T_Core.MyShip.CaseDET.transform.parent != T_Core.MyShip.MyNewVisualTransform.GetChild(0))
			{
				T_Core.MyShip.CaseDET.transform.parent = T_Core.MyShip.MyNewVisualTransform.GetChild(0);
				T_Core.MyShip.CaseDET.transform.localPosition = new Vector3(0f, 0f, 0f);
			}
			H_camera.CurCamera.PaningX_targ = (H_camera.CurCamera.PaningX = T_Core.MyShip.FirstPersonCampos.transform.position.x);
			H_camera.CurCamera.PaningY_targ = (H_camera.CurCamera.PaningY = T_Core.MyShip.FirstPersonCampos.transform.position.y);
			H_camera.CurCamera.PaningZ_targ = (H_camera.CurCamera.PaningZ = T_Core.MyShip.FirstPersonCampos.transform.position.z);
		}
		// flag records whether the third-person follow ran this frame; false makes the next run
		// snap instead of ease.
		if (flag)
		{
			instantFirstMove = false;
		}
		else
		{
			instantFirstMove = true;
		}
	}
}
