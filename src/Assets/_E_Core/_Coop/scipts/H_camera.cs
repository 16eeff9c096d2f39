/*
 * Drives a Unity camera rig in which each H_camera moves its camera under a holder object that
 * Awake creates. The holder carries the panning position and the pitch and yaw, while the camera's
 * own local Z carries the zoom distance; its local transform also picks up hand-held wobble and
 * shake offsets. Each LateUpdate reads mouse, touch, keyboard and gamepad input into current
 * values (PaningX/Y/Z, Rot_X/Z, Zoom), clamps them, smooths them into target values and writes
 * those to the transforms, entering or leaving first-person view when zoom passes its limits. The
 * static CurCamera is the one active rig; ChangeCamera swaps it by turning the old camera's
 * components off and the new one's on, then calls ResetStereo3D, which builds or removes two child
 * eye cameras for stereo. Awake builds the holder and records the default pitch limits that later
 * switches restore, and Start caches the settings that LateUpdate reads.
 */
using UnityEngine;

public class H_camera : MonoBehaviour
{
    public int SmoothPowerPanMin0 = 1;		//Множитель скорости перемещения камеры
    public int SmoothPowerRotMin0 = 1;		//Множитель скорости вращения камеры
    public float InHand_Amplituda = 0.25f;		//Амплитуда 'дрожания' камеры 
    public float Pan_Speed = 15f;					//Скорость перемещения
    public bool Pan_As_Align_Active = true;	//Активность 'прилипания' к объекту
    public float Rot_Speed = 200;				//Скорость вращения
    public bool Rot_As_Fallow_Active = true;	//Активность 'следования за объектом'
    public float Zoom_speed = 2f;					//Скорость зума
    public float Zoom_max = 10;					//Максимальный предел зума
    /// <summary>
    /// Cached in Start from SavesManager. LateUpdate reads key bindings and mainCameraSensitivity
    /// from it, so it relies on Start having already run.
    /// </summary>
    private SaveDataSettings settings;

    //SHAKING
    public float MaximalShakingAccumulation = 80f;
    /// <summary>
    /// Amount CamShk drops per second in LateUpdate. With the default 50, a CamShk capped at
    /// MaximalShakingAccumulation (80) falls to zero in 1.6 seconds unless something tops it up.
    /// </summary>
    public float ShakingFalloffSpeed = 50f;
    public float ShakingAmplitude = 5f;
    public float ShakingFrequencyMin = 0.025f;
    public float ShakingFrequencyMax = 0.3f;

    [SerializeField] private float impactValue = 3;
    [SerializeField] private bool enableRotXImpact;

    /// <summary>
    /// Set in Awake from the Camera on the same GameObject.
    /// </summary>
    public Camera CameraComponent { get; private set; }

    /// <summary>
    /// Rate passed to H_math.AngularFlow_GRAD when yaw is smoothed with no Z limit.
    /// DEFAULT_ROTATION_SPEED holds the same starting value of 10.
    /// </summary>
    public static float cameraRotationSpeed = 10f;
    public const float DEFAULT_ROTATION_SPEED = 10f;

    /// <summary>
    /// Flipped at the end of ToggleFreeCamera. While it is true, LateUpdate stops writing panning,
    /// rotation, zoom and shake to the transforms, and mouse movement turns the holder directly.
    /// </summary>
    public static bool FreeCameraMode;

    /// <summary>
    /// Stereo switches shared by ResetStereo3D, Set3Dsettings and LateUpdate. Stereo3D_eyeDst is
    /// the sideways offset of each eye in CurCamera's local space, and Stereo3D_depth is the yaw in
    /// degrees given to the two eyes with opposite signs.
    /// </summary>
    public static bool Stereo3D = false;
    public static bool Stereo3D_splitVertical = false;
    public static bool Stereo3D_optimized = false;
    public static float Stereo3D_eyeDst = 0.001f;
    public static float Stereo3D_depth = 0.1f;
    /// <summary>
    /// ResetStereo3D writes this into Input.gyro.enabled. When it is true, ResetStereo3D also
    /// switches off hand-held wobble and smooth rotation on CurCamera.
    /// </summary>
    private bool Rotation_as_VR = false;
    public GameObject FirstEyeCamera;
    public GameObject SecondEyeCamera;
    /// <summary>
    /// In Awake, a camera with this flag becomes CurCamera, but only if no other camera has claimed
    /// it first. The flag also selects the "H_camera_holder_INITIAL" name for the generated holder.
    /// </summary>
    public bool InitialCamera;

    public bool LockCameraControl = false;
    /// <summary>
    /// The one active rig. ShakeOnce, ShakeRegular and ToggleFreeCamera use it without a null
    /// check, so Awake on an initial camera or a ChangeCamera call must have set it first.
    /// </summary>
    public static H_camera CurCamera = null;
    /// <summary>
    /// Created in Awake and made this camera's parent. LateUpdate positions and rotates it from the
    /// panning and rotation values, and other code reaches it as transform.parent.
    /// </summary>
    public GameObject CamHolder;
    /// <summary>
    /// When true, the next LateUpdate copies the panning values straight into the targets instead
    /// of smoothing them, then clears the flag. Exit_firstPerson sets it so the holder jumps back
    /// to the ship rather than gliding away from the first-person seat.
    /// </summary>
    private bool Skip_Smooth_Camera_Paning_Once = false;
    public bool Smooth_Camera_Paning = false;
    public bool Smooth_Camera_Rotation = false;

    public bool InHand_Mode = false;
    //Для режима от 2D
    public bool Pan_2D = false;
    //Движение целевой точки камеры
    public Transform Pan_As_Align_To_Object = null;
    public Vector3 Pan_align_offset = new Vector3(0, 0, 0);
    public bool Pan_By_LMB_or_Finger = false;
    public bool Pan_By_RMB_or_TwoFingers = false;
    public bool Pan_By_Moving = false;
    public bool Pan_By_Gamepad_Arrows = false;
    public bool Pan_By_Gamepad_LStick = false;
    public bool Pan_By_Gamepad_RStick = false;
    public bool Pan_By_Keyboard = false;
    public bool Pan_Limit = false;
    public Vector2 Pan_Limit_X_min_max = new Vector2(0, 0);
    public Vector2 Pan_Limit_Y_min_max = new Vector2(0, 0);
    public Vector2 Pan_Limit_Z_min_max = new Vector2(0, 0);
    //Углы наклона
    //Важность этого участка я проверил на опыте). Это вам не просто 1 и 0 задать. Здесь механика!!!
    public Transform Rot_As_Fallow_object = null;
    public bool Rot_Limited_X = false;
    public float Rot_Limit_X_direction = 0;
    public float Rot_Limit_X_value = 0;
    private float Rot_Limit_X_direction_default;
    private float Rot_Limit_X_value_default;
    public bool Rot_Limited_Z = false;
    public float Rot_Limit_Z_direction = 0;
    public float Rot_Limit_Z_value = 0;
    public bool Rot_By_MouseMove = false;
    public bool Rot_By_MouseMove_lock_cursor = false;
    public bool Rot_By_LMB_or_Finger = false;
    public bool Rot_By_RMB_or_TwoFingers = false;
    public bool Rot_By_Gamepad_Arrows = false;
    public bool Rot_By_Gamepad_LStick = false;
    public bool Rot_By_Gamepad_RStick = false;
    public bool Rot_By_Keyboard = false;
    //Зум
    public bool Zoom_By_Keyboard = false;
    public bool Zoom_By_Doubletap_or_Click = false;
    public KeyCode ZoomIn_key;
    public KeyCode ZoomOut_key;
    public bool Zoom_Gamepad_Arrows = false;
    public bool Zoom_Gamepad_Left_Stick = false;
    public bool Zoom_Gamepad_Right_Stick = false;
    private float Zoom_beforeFirstPerson = 0;
    //Текущие значения
    public float Zoom = 0;
    public float Zoom_min = 0;
    /// <summary>
    /// Floor for the shake strength. LateUpdate shakes with whichever of this and CamShk is larger,
    /// and unlike CamShk this value never decays.
    /// </summary>
    public float RegularCameraShakingPower;
    public float PaningX = 0;
    public float PaningY = 0;
    public float PaningZ = 0;
    /// <summary>
    /// Rot_X is pitch and Rot_Z is yaw. Together with Rot_Y they feed Quaternion.Euler(Rot_X,
    /// Rot_Z, Rot_Y), so Rot_Z fills the Euler Y slot and Rot_Y fills the Z (roll) slot.
    /// </summary>
    public float Rot_X = 0;
    public float Rot_Z = 0;
    public float Rot_Y = 0;
    //Предпросмотр кораблей
    public Ship previewShip = null;
    public bool CapturetAngle = false;
    /// <summary>
    /// The camera's local rotation and pitch/yaw. ChangeCamera(Camera) records these the first time
    /// it switches to this camera and restores them on every later switch; CapturetAngle marks that
    /// the capture has happened.
    /// </summary>
    public Quaternion wasRot = new Quaternion(0, 0, 0, 0);
    public float RotX_was = 0;
    public float RotZ_was = 0;
    //Целевые значения
    public float Zoom_targ = 0;
    /// <summary>
    /// The smoothed values that actually reach the transforms. Input edits Zoom and PaningX/Y/Z,
    /// and H_math.Flow updates these targets from them each frame.
    /// </summary>
    public float PaningX_targ = 0;
    public float PaningY_targ = 0;
    public float PaningZ_targ = 0;
    //Вспомогательные для всякого в целом
    private float CalcValue = 0;
    /// <summary>
    /// Hand-held wobble. The TARG* fields are random goal offsets, picked again every 0.2 to 0.7
    /// seconds. The posOfs* fields are the offsets applied so far.
    /// </summary>
    public float TARGposOfsX = 0;
    public float TARGposOfsY = 0;
    public float TARGposOfsZ = 0;
    public float posOfsX = 0;
    public float posOfsY = 0;
    public float posOfsZ = 0;
    /// <summary>
    /// Accumulated one-off shake strength. ShakeOnce and ShakeRegular raise it, and LateUpdate caps
    /// it and lets it decay.
    /// </summary>
    private float CamShk = 0;
    /// <summary>
    /// Countdown that decides when new random shake rates are rolled. It falls by 8 per second.
    /// </summary>
    private float CamShkCnt;
    /// <summary>
    /// Per-second rates added to the shake rotation offsets below while shaking is active.
    /// </summary>
    public float randYkeep;
    public float randXkeep;
    public float randZkeep;
    /// <summary>
    /// Current shake rotation offsets. Only the change from the previous frame is applied to the
    /// camera.
    /// </summary>
    public float YrotOfs;
    public float XrotOfs;
    public float ZrotOfs;
    /// <summary>
    /// Smoothed pitch and yaw written to the holder. They follow Rot_X and Rot_Z.
    /// </summary>
    public float Targ_Rot_X = 0;
    public float Targ_Rot_Z = 0;
    public float Targ_Rot_Y = 0;
    /// <summary>
    /// Global switches. isDisabledZoom blocks stick and double-tap zoom but not keyboard or arrow
    /// zoom; isDisabledFreeCamera makes ToggleFreeCamera do nothing; isDisableFirstPersonMode stops
    /// first person from being entered and forces it to be left.
    /// </summary>
    public static bool isDisabledZoom = false;
    public static bool isDisabledFreeCamera = false;
    public static bool isDisableFirstPersonMode;

    /// <summary>
    /// Places this rig's eye cameras apart on X and turns them inward. The spread depends on
    /// context, checked in order: CurCamera named "CameraNPC" uses 0.1 of Stereo3D_eyeDst,
    /// T_Core.MyShip with UnderAbordage set uses 0.25, first person uses 0.06, and anything else
    /// uses the full distance. For example, the default 0.001 in first person puts the eyes at x =
    /// -0.00006 and +0.00006. Y is reset to 0 and local Z is kept.
    /// </summary>
    public void Set3Dsettings()
    {
        if (FirstEyeCamera != null)
        {
            Vector3 tempPos = FirstEyeCamera.transform.localPosition;      //делаем так, чтобы при смене вида отличий в глубине изображения не было
            // The checks read CurCamera rather than this rig, so the callers run it on CurCamera.
            if (CurCamera.gameObject.name == "CameraNPC")
                tempPos.x = -Stereo3D_eyeDst * 0.1f;
            else if (T_Core.MyShip != null && T_Core.MyShip.UnderAbordage != null)
                tempPos.x = -Stereo3D_eyeDst * 0.25f;
            else if (Auto_camera.FirstPerson)
                tempPos.x = -Stereo3D_eyeDst * 0.06f;
            else
                tempPos.x = -Stereo3D_eyeDst;

            tempPos.y = 0;
            FirstEyeCamera.transform.localPosition = tempPos;
            // The eye at negative X gets +Stereo3D_depth degrees of yaw and the other eye gets the
            // negative, so the two are angled by the same amount in mirror image.
            FirstEyeCamera.transform.localRotation = Quaternion.Euler(0, Stereo3D_depth, 0);
        }

        if (SecondEyeCamera != null)
        {
            Vector3 tempPos = SecondEyeCamera.transform.localPosition;      //делаем так, чтобы при смене вида отличий в глубине изображения не было
            if (CurCamera.gameObject.name == "CameraNPC")
                tempPos.x = Stereo3D_eyeDst * 0.1f;
            else if (T_Core.MyShip != null && T_Core.MyShip.UnderAbordage != null)
                tempPos.x = Stereo3D_eyeDst * 0.25f;
            else if (Auto_camera.FirstPerson)
                tempPos.x = Stereo3D_eyeDst * 0.06f;
            else
                tempPos.x = Stereo3D_eyeDst;

            tempPos.y = 0;
            SecondEyeCamera.transform.localPosition = tempPos;
            SecondEyeCamera.transform.localRotation = Quaternion.Euler(0, -Stereo3D_depth, 0);
        }
    }

    /// <summary>
    /// Makes the stereo pair match Stereo3D. When Stereo3D is on and no pair exists, it clones
    /// CurCamera twice into child eye cameras, hands them its culling mask, and leaves the original
    /// with an empty mask and disabled, so only the eyes render. When Stereo3D is off, it copies
    /// the mask back from SecondEyeCamera, turns the camera on again and destroys both eyes. In
    /// both cases it updates the cursor texture and the UI resizer, then calls Set3Dsettings.
    /// Calling it again with stereo on keeps the existing pair.
    /// </summary>
    public void ResetStereo3D()
    {
        if (Stereo3D)
        {
            Cursor.SetCursor(H_input.singletone.CursorTexScaled, Vector2.zero, CursorMode.Auto);
            H_UI_Resizer.singletone.transform.position = Vector3.zero;
            H_UI_Resizer.singletone.CameraUI.gameObject.SetActive(true);
            H_UI_Resizer.singletone.CameraUI_3D.gameObject.SetActive(true);

            if (Stereo3D_splitVertical)
                H_UI_Resizer.singletone.transform.localScale = new Vector3(1f, 0.5f, 1f);
            else
                H_UI_Resizer.singletone.transform.localScale = new Vector3(1f, 1f, 1f);

            // Reading the property back catches devices whose gyroscope cannot be switched on.
            // VR-style rotation is then turned off.
            Input.gyro.enabled = Rotation_as_VR;
            if (!Input.gyro.enabled && Rotation_as_VR)
            {
                Rotation_as_VR = false;
            }

            if (Rotation_as_VR)
            {
                CurCamera.InHand_Mode = false;
                CurCamera.Smooth_Camera_Rotation = false;
            }

            Vector3 tempPos = CurCamera.transform.localPosition;

            if (SecondEyeCamera == null)
            {
                // Instantiate runs the clone's Awake, which wraps the clone in a new holder of its
                // own. That holder is kept as tempHolder, the clone is moved under CurCamera, and
                // the empty holder is destroyed further down. The loop removes the copies of the
                // camera's children, such as its particle objects.
                SecondEyeCamera = Instantiate(CurCamera.gameObject);
                for (int i = 0; i < SecondEyeCamera.transform.childCount; i++)
                {
                    Destroy(SecondEyeCamera.transform.GetChild(i).gameObject);
                }
                GameObject tempHolder = SecondEyeCamera.transform.parent.gameObject;
                SecondEyeCamera.transform.parent = CurCamera.transform;
                // The clone's Awake disabled its Camera, because it is not the initial camera or
                // CurCamera was already set, so the Camera is turned back on here.
                SecondEyeCamera.GetComponent<Camera>().enabled = true;



                // With a vertical split, this eye draws the bottom half of the screen and the
                // first eye draws the top half. Otherwise this eye's viewport starts at the
                // horizontal middle and the first eye draws the left half.
                if (Stereo3D_splitVertical)
                {
                    SecondEyeCamera.GetComponent<Camera>().aspect = SecondEyeCamera.GetComponent<Camera>().aspect;
                    SecondEyeCamera.GetComponent<Camera>().rect = new Rect(0f, 0f, 1f, 0.5f);
                }
                else
                {
                    SecondEyeCamera.GetComponent<Camera>().rect = new Rect(0.5f, 0f, 1f, 1f);
                    SecondEyeCamera.GetComponent<Camera>().ResetAspect();
                }

                tempPos = SecondEyeCamera.transform.localPosition;
                tempPos.x = Stereo3D_eyeDst;
                tempPos.y = 0;
                tempPos.z = 0;
                SecondEyeCamera.transform.localPosition = tempPos;
                SecondEyeCamera.transform.localRotation = Quaternion.Euler(0, -Stereo3D_depth, 0);
                SecondEyeCamera.transform.localScale = CurCamera.transform.localScale;

                // Removing the clone's H_camera and AudioListener leaves a plain render camera, so
                // the rig keeps a single control script and a single listener.
                DestroyImmediate(SecondEyeCamera.GetComponent<H_camera>());
                DestroyImmediate(SecondEyeCamera.GetComponent<AudioListener>());
                DestroyImmediate(tempHolder);

                // This clone is made after SecondEyeCamera was parented under CurCamera, so it
                // carries a copy of that eye as a child. The loop below deletes that copy along
                // with the other copied children.
                FirstEyeCamera = Instantiate(CurCamera.gameObject);
                for (int i = 0; i < FirstEyeCamera.transform.childCount; i++)
                {
                    Destroy(FirstEyeCamera.transform.GetChild(i).gameObject);
                }

                tempHolder = FirstEyeCamera.transform.parent.gameObject;
                FirstEyeCamera.transform.parent = CurCamera.transform;
                FirstEyeCamera.GetComponent<Camera>().enabled = true;

                if (Stereo3D_splitVertical)
                {
                    FirstEyeCamera.GetComponent<Camera>().aspect = FirstEyeCamera.GetComponent<Camera>().aspect;
                    FirstEyeCamera.GetComponent<Camera>().rect = new Rect(0f, 0.5f, 1f, 0.5f);
                }
                else
                {
                    FirstEyeCamera.GetComponent<Camera>().rect = new Rect(0f, 0f, 0.5f, 1f);
                    FirstEyeCamera.GetComponent<Camera>().ResetAspect();
                }

                tempPos = FirstEyeCamera.transform.localPosition;
                tempPos.x = -Stereo3D_eyeDst;
                tempPos.y = 0;
                tempPos.z = 0;
                FirstEyeCamera.transform.localPosition = tempPos;
                FirstEyeCamera.transform.localRotation = Quaternion.Euler(0, Stereo3D_depth, 0);
                FirstEyeCamera.transform.localScale = CurCamera.transform.localScale;

                DestroyImmediate(FirstEyeCamera.GetComponent<H_camera>());
                DestroyImmediate(FirstEyeCamera.GetComponent<AudioListener>());
                DestroyImmediate(tempHolder);

                // Both eyes take over the rig camera's culling mask. The rig camera keeps its
                // H_camera running but draws nothing.
                SecondEyeCamera.GetComponent<Camera>().cullingMask = FirstEyeCamera.GetComponent<Camera>().cullingMask = CurCamera.GetComponent<Camera>().cullingMask;
                CurCamera.GetComponent<Camera>().cullingMask = 0;
                CurCamera.GetComponent<Camera>().enabled = false;
                FirstEyeCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
                SecondEyeCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
            }
            H_UI_Resizer.singletone.GetComponent<H_UI_Resizer>().CallFixedUpdate();
        }
        else
        {
            Cursor.SetCursor(H_input.singletone.CursorTex, Vector2.zero, CursorMode.Auto);
            H_UI_Resizer.singletone.transform.position = Vector3.zero;
            H_UI_Resizer.singletone.transform.localScale = new Vector3(1f, 1f, 1f);
            H_UI_Resizer.singletone.CameraUI.gameObject.SetActive(true);
            H_UI_Resizer.singletone.CameraUI_3D.gameObject.SetActive(false);
            // The mask is copied back from SecondEyeCamera before the eyes are destroyed. If there
            // are no eyes, the camera keeps its current mask.
            if (SecondEyeCamera != null)
                CurCamera.GetComponent<Camera>().cullingMask = SecondEyeCamera.GetComponent<Camera>().cullingMask;
            CurCamera.GetComponent<Camera>().enabled = true;
            if (SecondEyeCamera != null)
                DestroyImmediate(SecondEyeCamera);
            if (FirstEyeCamera != null)
                DestroyImmediate(FirstEyeCamera);
            H_UI_Resizer.singletone.GetComponent<H_UI_Resizer>().CallFixedUpdate();
        }
        // Runs in both branches. After teardown, Unity's == treats the destroyed eyes as null, so
        // Set3Dsettings skips them.
        Set3Dsettings();
    }

    /// <summary>
    /// Frames the preview ship. The camera is shifted inside its holder by an offset chosen by
    /// aspect ratio: 1920x1080 gives 1.78 and (0.6, -0.3), while 1024x768 gives 1.33 and (0.5,
    /// -0.2). Pitch becomes 370 (10 after wrapping), and yaw becomes the player ship's
    /// Ship_RotationCurr360 minus 60. Only the direction of the pitch limit is restored here, not
    /// its width.
    /// </summary>
    public void ResetCameraForPreviewShip()
    {
        Vector3 CamHolderOfs;
        if ((float)Screen.width / (float)Screen.height < 1.5f)
            CamHolderOfs = new Vector3(0.5f, -0.2f, 0f);
        else
            CamHolderOfs = new Vector3(0.6f, -0.3f, 0f);
        transform.localPosition = CamHolderOfs;
        Zoom = 4;
        Rot_Limit_X_direction = Rot_Limit_X_direction_default;
        Rot_X = 360 + 10;
        Rot_Y = 0;
        Rot_Z = T_Core.MyShip.Ship_RotationCurr360 - 60;
    }

    /// <summary>
    /// Exit_firstPerson copies this value back into Zoom when it leaves first person while
    /// T_Core.MyShip.UnderAbordage is null.
    /// </summary>
    public void SaveZoomBeforeFirstPerson(float val)
    {
        Zoom_beforeFirstPerson = val;
    }

    /// <summary>
    /// Puts the camera in the ship's first-person seat. The zoom range collapses to 0..0, the field
    /// of view becomes 42, all wobble and shake offsets are cleared, and panning locks onto
    /// FirstPersonCampos of the preview ship or the player ship. Because Zoom_max is now 0, any
    /// zoom-out input pushes Zoom above it, and LateUpdate then calls Exit_firstPerson.
    /// </summary>
    void Enter_firstPerson()
    {
        Auto_camera.FirstPerson = true;
        if (previewShip == null)
            T_Core.MyShip.SetShipView(Ship.ViewType.FirstPerson);
        else
            previewShip.SetShipView(Ship.ViewType.FirstPerson);
        // Entry happens when Zoom drops below Zoom_min, so the stored value is the near edge of
        // the third-person range. Leaving first person returns to that distance.
        SaveZoomBeforeFirstPerson(Zoom_min);
        Zoom = 0;//musT
        Zoom_targ = 0;
        Zoom_max = 0;
        Zoom_min = 0;

        GetComponent<Camera>().fieldOfView = 42;
        this.transform.localPosition = Vector3.zero;
        posOfsX = 0;
        posOfsY = 0;
        posOfsZ = 0;
        ShakingAmplitude = 1;
        TARGposOfsX = 0;
        TARGposOfsY = 0;
        TARGposOfsZ = 0;
        randYkeep = 0;
        randXkeep = 0;
        randZkeep = 0;
        YrotOfs = 0;
        XrotOfs = 0;
        ZrotOfs = 0;
        Rot_Limit_X_direction = -3;//mustT
        Rot_Limit_X_value = 22; //mustT
        // 716 is -4 plus two turns. With the limits set just above, LateUpdate's pitch clamp
        // computes Len = -3 + 720 = 717 and bounds 695..739. It wraps 716 to 356, adds 360 back
        // because 717 - 356 > 180, and keeps 716.
        Rot_X = 360 + 360 - 4;
        Targ_Rot_X = Rot_X;
        // Targ_Rot_X matches Rot_X and the holder is turned immediately, so the pitch does not
        // ease in from the third-person angle. The rotation is applied in local space when the
        // holder has a parent.
        if (transform.parent.parent == null)
            transform.parent.rotation = Quaternion.Euler(Targ_Rot_X, Targ_Rot_Z, Rot_Y);
        else
            transform.parent.localRotation = Quaternion.Euler(Targ_Rot_X, Targ_Rot_Z, Rot_Y);
        Skip_Smooth_Camera_Paning_Once = false;
        Smooth_Camera_Paning = false;
        PaningY_targ = PaningY = 0;
        Pan_align_offset = Vector3.zero;
        InHand_Amplituda = 0.007f;
        // With Smooth_Camera_Paning off, the holder sits exactly on this seat transform every
        // frame.
        if (previewShip == null)
            Pan_As_Align_To_Object = T_Core.MyShip.FirstPersonCampos;
        else
            Pan_As_Align_To_Object = previewShip.FirstPersonCampos;
    }

    /// <summary>
    /// Returns to the third-person view around Auto_camera. It does nothing in AbordageMode,
    /// ExploreMode or FREE_EXPLORE, so first person stays on in those modes. It restores the pitch
    /// limits recorded in Awake, sets the zoom range to 1.3..5.5 at speed 6, sets the field of view
    /// to 35, and reapplies the preview-ship framing when a preview ship is set.
    /// </summary>
    public void Exit_firstPerson()
    {
        if (Explore.AbordageMode || Explore.ExploreMode || Explore.Singletone.FREE_EXPLORE)
        {
            return;
        }
        Auto_camera.FirstPerson = false;
        T_Core.MyShip.SetShipView(Ship.ViewType.Default);
        // Zoom_targ restarts from 0 while Zoom returns to the saved distance, so the camera moves
        // out from the seat toward that distance over the following frames. When UnderAbordage is
        // set, Zoom is left as it is.
        if (T_Core.MyShip.UnderAbordage == null)
        {
            Zoom = Zoom_beforeFirstPerson;//mustT
            Zoom_targ = 0;
        }
        Zoom_min = 1.3f;
        Zoom_max = 5.5f;
        Zoom_speed = 6f;

        GetComponent<Camera>().fieldOfView = 35;
        transform.localPosition = Vector3.zero;
        posOfsX = 0;
        posOfsY = 0;
        posOfsZ = 0;
        ShakingAmplitude = 5;
        TARGposOfsX = 0;
        TARGposOfsY = 0;
        TARGposOfsZ = 0;

        Rot_Limit_X_direction = Rot_Limit_X_direction_default;
        Rot_Limit_X_value = Rot_Limit_X_value_default;
        // 372 is 12 after wrapping. Targ_Rot_X is set to match so the holder can be turned at
        // once.
        Rot_X = 360 + 12;
        Targ_Rot_X = Rot_X;
        if (transform.parent.parent == null)
            transform.parent.rotation = Quaternion.Euler(Targ_Rot_X, Targ_Rot_Z, Rot_Y);
        else
            transform.parent.localRotation = Quaternion.Euler(Targ_Rot_X, Targ_Rot_Z, Rot_Y);
        // The next LateUpdate snaps panning to Auto_camera plus the 0.35 lift instead of gliding
        // from the first-person seat; smoothing resumes the frame after.
        Skip_Smooth_Camera_Paning_Once = true;
        Smooth_Camera_Paning = true;
        PaningY_targ = PaningY = 0;
        Pan_align_offset = new Vector3(0, 0.35f, 0);
        InHand_Amplituda = 0.1f;
        Pan_As_Align_To_Object = Auto_camera.singletone.transform;

        if (previewShip != null)
            ResetCameraForPreviewShip();
    }

    //Легально сменить камеру
    public static void ChangeCamera(string CameraName)
    {
        // Switches CurCamera to the GameObject with the given name. Leaving "H_Camera_Main" for
        // another camera stores its Zoom, which Exit_firstPerson later restores. If the name is
        // already current, only the pitch-limit reset at the end runs.
        if (CurCamera != null && CurCamera.name == "H_Camera_Main" && CameraName != "H_Camera_Main")
        {
            CurCamera.SaveZoomBeforeFirstPerson(CurCamera.Zoom);
        }

        // The outgoing camera's script, Camera, listener and eye cameras are disabled, and its
        // particle children stop emitting.
        if (CurCamera != null)
            if (CurCamera.name != CameraName)
            {
                CurCamera.enabled = false;
                CurCamera.GetComponent<Camera>().enabled = false;
                if (CurCamera.GetComponent<AudioListener>() != null)
                    CurCamera.GetComponent<AudioListener>().enabled = false;
                if (CurCamera.FirstEyeCamera != null)
                {
                    CurCamera.FirstEyeCamera.GetComponent<Camera>().enabled = false;
                    CurCamera.SecondEyeCamera.GetComponent<Camera>().enabled = false;
                }
                // Children 0 and 1 are handled only when both have a ParticleSystem. Child 2 is
                // optional.
                if (CurCamera.transform.childCount >= 2)
                    if (CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>() != null && CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>() != null)
                    {
                        CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = false;
                        CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = false;
                        if(CurCamera.transform.childCount >= 3 && CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>() != null)
                        {
                            CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>().enableEmission = false;
                        }
                    }
            }
        // GameObject.Find returns only active objects. If nothing suitable is found, CurCamera
        // stays the old camera, which has already been switched off above.
        if ((CurCamera == null || CurCamera.name != CameraName))
        {
            GameObject NewCamera = GameObject.Find(CameraName);
            if (NewCamera != null && NewCamera.GetComponent<Camera>() != null)
            {
                CurCamera = NewCamera.GetComponent<H_camera>();
                CurCamera.enabled = true;
                // In stereo, the eyes render instead of the rig camera itself.
                if (CurCamera.FirstEyeCamera != null)
                {
                    CurCamera.GetComponent<Camera>().enabled = false;
                    CurCamera.FirstEyeCamera.GetComponent<Camera>().enabled = true;
                    CurCamera.SecondEyeCamera.GetComponent<Camera>().enabled = true;
                }
                else
                    CurCamera.GetComponent<Camera>().enabled = true;
                if (CurCamera.GetComponent<AudioListener>() != null)
                    CurCamera.GetComponent<AudioListener>().enabled = true;
                // The new camera's Rot_By_MouseMove_lock_cursor setting decides whether the cursor
                // is locked and hidden.
                if (CurCamera.Rot_By_MouseMove_lock_cursor)
                {
                    Cursor.lockState = CursorLockMode.Locked;
                    H_input.Hide_Cursor();
                }
                else
                {
                    H_input.Show_Cursor();
                    H_input.SetCursorLockState();
                }
                Camera CameraLink = NewCamera.GetComponent<Camera>();
                CameraLink.transparencySortMode = TransparencySortMode.Orthographic;

                Camera.SetupCurrent(NewCamera.GetComponent<Camera>());
                // Rain and wind are forced off when disabled. Then child 0's emission follows
                // RAIN, child 1's follows WIND, and child 2 always emits on this path.
                if (WeatherController.isDisabledRainAndWind)
                {
                    WeatherController.RAIN = false;
                    WeatherController.WIND = false;
                }
                if (CurCamera.transform.childCount >= 2 && CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>() != null && CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>() != null)
                {
                    CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = WeatherController.RAIN;
                    CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = WeatherController.WIND;
                    if (CurCamera.transform.childCount >= 3 && CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>() != null)
                    {
                        CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>().enableEmission = true;
                    }
                }
                // Run after CurCamera has been reassigned, because ResetStereo3D clones and reads
                // CurCamera.
                NewCamera.GetComponent<H_camera>().ResetStereo3D();
            }
        }

        if (CameraName != "H_camera_holder")
        {
            //Reset Limitation
            if (CameraName == "H_Camera_Main")
            {
                CurCamera.Rot_Limit_X_direction = CurCamera.Rot_Limit_X_direction_default;
                CurCamera.Rot_Limit_X_value = CurCamera.Rot_Limit_X_value_default;
            }

        }
    }
    /// <summary>
    /// Switches to the given Camera, which must carry an H_camera. Unlike the name-based overload,
    /// it records this camera's angles on the first switch and restores them on later ones, turns
    /// off follow-rotation, and leaves particle child 2 off. Nothing but the final limit reset
    /// happens if the Camera is already current.
    /// </summary>
    public static void ChangeCamera(Camera CameraLink)
    {
        if (CurCamera == null || CurCamera.GetComponent<Camera>() != CameraLink)
        {
            // The first switch records the camera's local rotation inside its holder and its pitch
            // and yaw. Later switches put them back and also set the targets, so smoothing does
            // not drift from an older angle.
            if (!CameraLink.GetComponent<H_camera>().CapturetAngle)
            {
                CameraLink.GetComponent<H_camera>().wasRot = CameraLink.transform.localRotation;
                CameraLink.GetComponent<H_camera>().RotX_was = CameraLink.GetComponent<H_camera>().Rot_X;
                CameraLink.GetComponent<H_camera>().RotZ_was = CameraLink.GetComponent<H_camera>().Rot_Z;
                CameraLink.GetComponent<H_camera>().CapturetAngle = true;
            }
            else
            {
                CameraLink.transform.localRotation = CameraLink.GetComponent<H_camera>().wasRot;
                CameraLink.GetComponent<H_camera>().Rot_X = CameraLink.GetComponent<H_camera>().Targ_Rot_X = CameraLink.GetComponent<H_camera>().RotX_was;
                CameraLink.GetComponent<H_camera>().Rot_Z = CameraLink.GetComponent<H_camera>().Targ_Rot_Z = CameraLink.GetComponent<H_camera>().RotZ_was;
            }
            // With following off, LateUpdate does not overwrite the restored Rot_X and Rot_Z from
            // Rot_As_Fallow_object.
            CameraLink.GetComponent<H_camera>().Rot_As_Fallow_Active = false;

            if (CurCamera != null)
            {
                CurCamera.enabled = false;
                if (CurCamera.FirstEyeCamera != null)
                {
                    CurCamera.FirstEyeCamera.GetComponent<Camera>().enabled = false;
                    CurCamera.SecondEyeCamera.GetComponent<Camera>().enabled = false;
                }
                CurCamera.GetComponent<Camera>().enabled = false;
                if (CurCamera.GetComponent<AudioListener>() != null)
                    CurCamera.GetComponent<AudioListener>().enabled = false;

                if (CurCamera.transform.childCount >= 2 && CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>() != null && CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>() != null)
                {
                    CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = false;
                    CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = false;
                    if (CurCamera.transform.childCount >= 3 && CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>() != null)
                    {
                        CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>().enableEmission = false;
                    }
                }
            }

            if (CameraLink != null)
            {
                CurCamera = CameraLink.GetComponent<H_camera>();
                CurCamera.enabled = true;
                if (CurCamera.FirstEyeCamera != null)
                {
                    CurCamera.GetComponent<Camera>().enabled = false;
                    CurCamera.FirstEyeCamera.GetComponent<Camera>().enabled = true;
                    CurCamera.SecondEyeCamera.GetComponent<Camera>().enabled = true;
                }
                else
                    CurCamera.GetComponent<Camera>().enabled = true;
                if (CurCamera.GetComponent<AudioListener>() != null)
                    CurCamera.GetComponent<AudioListener>().enabled = true;
                if (CurCamera.Rot_By_MouseMove_lock_cursor)
                {
                    Cursor.lockState = CursorLockMode.Locked;
                    H_input.Hide_Cursor();
                }
                else
                {
                    H_input.Show_Cursor();
                    H_input.SetCursorLockState();
                }
                CameraLink.transparencySortMode = TransparencySortMode.Orthographic;

                Camera.SetupCurrent(CameraLink.GetComponent<Camera>());

                // Here the eyes are rebuilt before the weather particles are set up, and child 2
                // is turned off rather than on.
                CameraLink.GetComponent<H_camera>().ResetStereo3D();

                if (WeatherController.isDisabledRainAndWind)
                {
                    WeatherController.RAIN = false;
                    WeatherController.WIND = false;
                }
                if (CurCamera.transform.childCount >= 2 && CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>() != null && CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>() != null)
                {
                    CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = WeatherController.RAIN;
                    CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = WeatherController.WIND;
                    if (CurCamera.transform.childCount >= 3 && CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>() != null)
                    {
                        CurCamera.transform.GetChild(2).GetComponent<ParticleSystem>().enableEmission = false;
                    }
                }
            }
        }

        // Compares the Camera's GameObject name, matching the string overload.
        if (CameraLink.gameObject.name != "H_camera_holder")
        {
            //Reset Limitation
            if (CameraLink.gameObject.name == "H_Camera_Main")
            {
                CurCamera.Rot_Limit_X_direction = CurCamera.Rot_Limit_X_direction_default;
                CurCamera.Rot_Limit_X_value = CurCamera.Rot_Limit_X_value_default;
            }
        }
    }

    //Тряска камеры
    public static void ShakeOnce(float powerDefault30 = 30f)
    {
        // Adds on top of any shake already running. For example, three calls with the default 30
        // take CamShk from 0 to 90, which the next LateUpdate caps at 80 before it starts falling
        // at ShakingFalloffSpeed.
        CurCamera.CamShk += powerDefault30;
    }
    public static void ShakeRegular(float powerDefault20)
    {
        // Only raises CamShk to the given level and never adds to it. Calling it every frame keeps
        // the shake at that level against the falloff.
        if (CurCamera.CamShk < powerDefault20)
            CurCamera.CamShk = powerDefault20;
    }
    //Сменить на свободную камеру
    public static void ToggleFreeCamera()
    {
        // Swaps between the current view and the "FreeCamera" rig. The mode flag flips only when
        // neither early return is taken.
        if (isDisabledFreeCamera)
        {
            return;
        }
        if (!FreeCameraMode)
        {
            if (NewGlobalMap.MapShowed)
                return;
            if (!Explore.ExploreMode)
                NewControlling.SetZoom(false);
            // The outgoing rig is kept so its panning, zoom and world pose can be copied into the
            // free camera.
            H_camera SecondaryCamera = H_camera.CurCamera;
            H_camera.ChangeCamera("FreeCamera");
            H_camera.CurCamera.PaningX = SecondaryCamera.PaningX;
            H_camera.CurCamera.PaningY = SecondaryCamera.PaningY;
            H_camera.CurCamera.PaningZ = SecondaryCamera.PaningZ;
            H_camera.CurCamera.Zoom = SecondaryCamera.Zoom;
            H_camera.CurCamera.InHand_Mode = false;
            // The free camera's holder is placed at the old camera's world position and rotation,
            // so the view starts exactly where it was. From the next frame, FreeCameraMode stops
            // the Paning values from moving the holder.
            H_camera.CurCamera.transform.parent.transform.position = SecondaryCamera.transform.position;
            H_camera.CurCamera.transform.parent.transform.rotation = SecondaryCamera.transform.rotation;
            if (Explore.ExploreMode)
            {
                Transform Body = Explore.Singletone.Personague.transform;
                H_camera.CurCamera.PaningX = Body.position.x;
                H_camera.CurCamera.PaningY = Body.position.y;
                H_camera.CurCamera.PaningZ = Body.position.z;
            }
            H_camera.CurCamera.Smooth_Camera_Paning = false;
            // Whatever was copied above or taken from the explore character, PaningY ends at 0.22.
            H_camera.CurCamera.PaningY = 0.22f;
            Auto_camera.FirstPerson = false;
            H_camera.CurCamera.Set3Dsettings();
            // Ocean now follows the free camera's holder. The exit branch points it back at the
            // player ship.
            Ocean.Singleton.AssignFolowTarget(H_camera.CurCamera.transform.parent);
        }
        else
        {
            // Leaving free mode returns to the explore camera, with its zoom reset to 0, or to the
            // main ship camera.
            if (Explore.ExploreMode)
            {
                ChangeCamera("CameraEXPLORE");
                CurCamera.Zoom = 0;
            }
            else
                ChangeCamera("H_Camera_Main");
            Ocean.Singleton.AssignFolowTarget(T_Core.MyShip.transform);
        }
        FreeCameraMode = !FreeCameraMode;
    }
    /// <summary>
    /// Builds the rig before any switch can happen. It records the default pitch limits, wraps the
    /// camera in a new holder that keeps the camera's original parent, and seeds every current and
    /// target value from the holder. It then either claims CurCamera or disables itself.
    /// </summary>
    void Awake()
    {
        Rot_Limit_X_direction_default = Rot_Limit_X_direction;
        Rot_Limit_X_value_default = Rot_Limit_X_value;
        CameraComponent = GetComponent<Camera>();
        if (InitialCamera)
            CamHolder = new GameObject("H_camera_holder_INITIAL");
        else
            CamHolder = new GameObject("H_camera_holder");
        // The holder sits Zoom units in front of the camera. LateUpdate later puts the camera at
        // local z = -Zoom_targ, so it keeps its world position: with Zoom 3, the holder is 3 units
        // ahead and the camera sits at local z -3.
        CamHolder.transform.position = this.transform.position + this.transform.forward * Zoom;
        CamHolder.transform.rotation = this.transform.rotation;
        if (this.transform.parent != null)
            CamHolder.transform.parent = this.transform.parent;
        this.transform.parent = CamHolder.transform;
        this.transform.localPosition = Vector3.zero;
        this.transform.localRotation = Quaternion.Euler(0, 0, 0);
        // A holder with no parent is read in world space; otherwise it is read in local space.
        // LateUpdate writes in the same space, so the values stay consistent.
        if (CamHolder.transform.parent == null)
        {
            Targ_Rot_X = Rot_X = CamHolder.transform.rotation.eulerAngles.x;
            Targ_Rot_Z = Rot_Z = CamHolder.transform.rotation.eulerAngles.y;
            Rot_Y = CamHolder.transform.rotation.eulerAngles.z;
            PaningY_targ = PaningY = CamHolder.transform.position.y;
            PaningX_targ = PaningX = CamHolder.transform.position.x;
            PaningZ_targ = PaningZ = CamHolder.transform.position.z;
        }
        else
        {
            Targ_Rot_X = Rot_X = CamHolder.transform.localRotation.eulerAngles.x;
            Targ_Rot_Z = Rot_Z = CamHolder.transform.localRotation.eulerAngles.y;
            Rot_Y = CamHolder.transform.localRotation.eulerAngles.z;
            PaningY_targ = PaningY = CamHolder.transform.localPosition.y;
            PaningX_targ = PaningX = CamHolder.transform.localPosition.x;
            PaningZ_targ = PaningZ = CamHolder.transform.localPosition.z;
        }
        Zoom_targ = Zoom;
        // Non-initial cameras start fully disabled and are expected to carry an AudioListener,
        // since it is not null-checked here.
        if (!InitialCamera)  //Если данная камера НЕ изначальная, то 
        {
            this.enabled = false;
            GetComponent<AudioListener>().enabled = false;
            GetComponent<Camera>().enabled = false;
        }
        else  //Иначе
        {
            // Only the first initial camera to wake becomes CurCamera and gets the cursor,
            // render-camera and stereo setup. Any later initial camera disables itself like the
            // others.
            if (CurCamera == null)
            {
                CurCamera = this;
                GetComponent<Camera>().transparencySortMode = TransparencySortMode.Orthographic;
                if (CurCamera.Rot_By_MouseMove_lock_cursor)
                {
                    H_input.Hide_Cursor();
                    Screen.lockCursor = true;
                }
                else
                {
                    H_input.Show_Cursor();
                    Screen.lockCursor = false;
                }
                Camera.SetupCurrent(GetComponent<Camera>());
                ResetStereo3D();
            }
            else
            {
                this.enabled = false;
                if (GetComponent<AudioListener>() != null)
                    GetComponent<AudioListener>().enabled = false;
                GetComponent<Camera>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Points a SunShafts effect, if present, at the weather's main light and caches the save
    /// settings used by LateUpdate.
    /// </summary>
    public void Start()
    {
        if (GetComponent<SunShafts>() != null)
            GetComponent<SunShafts>().sunTransform = WeatherController.Singleton.mainLight.transform;

        settings = SingletonMonoBehaviour<SavesManager>.Instance.Settings;
    }

    /// <summary>
    /// Turns CurCamera toward a target seen from the player ship. The aim point is one fifth of the
    /// way from the ship to the target: ship (0,0,0) and target (10,0,10) give (2,0,2). The angle
    /// from H_math.GetAngle2D is treated as radians, since it goes through Rad2Deg. Outside first
    /// person 0.14 rad (about 8 degrees) is taken off, and pitch becomes 15, or -2 in first person.
    /// </summary>
    public static void LookAtTarget(Vector3 target)
    {
        Vector3 tempPos = (T_Core.MyShip.transform.position * 4f + target) * 0.2f;
        float angle = H_math.GetAngle2D(tempPos.x, tempPos.z, T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z);
        if (!Auto_camera.FirstPerson)
            angle -= 0.14f;
        H_camera.CurCamera.Rot_Z = angle * Mathf.Rad2Deg;
        H_camera.CurCamera.Rot_X = (Auto_camera.FirstPerson) ? -2 : 15;
    }

    /// <summary>
    /// Per-frame rig update, with steps in this order: wobble, shake, panning input, panning limits
    /// and smoothing, holder position, follow, rotation input, rotation limits and smoothing,
    /// holder rotation, zoom input, first-person switching, zoom clamp and camera distance. Each
    /// stage reads values the earlier stages have just written. Nothing runs while the main menu is
    /// open over gameplay.
    /// </summary>
    void LateUpdate()
    {
        if (H_Core.Main_Gameplay && H_Menu.UnderMainMenu)
        {
            return;
        }

        // A tournament spectator gets 5 extra units of zoom range for this frame's checks and
        // clamp. The bottom of the method takes the 5 back, so Zoom_max does not grow across
        // frames.
        if (H_Network.TournamentSpectator && !NewGlobalMap.MapShowed)
        {
            this.Zoom_max += 5;
        }


        // Optimized stereo renders one eye per frame, alternating the two, and switches between
        // the flat and 3D UI cameras in step. It needs the eye cameras to exist.
        if (Stereo3D && Stereo3D_optimized)
        {
            SecondEyeCamera.GetComponent<Camera>().enabled = !SecondEyeCamera.GetComponent<Camera>().enabled;
            this.FirstEyeCamera.GetComponent<Camera>().enabled = !SecondEyeCamera.GetComponent<Camera>().enabled;
            H_UI_Resizer.singletone.CameraUI.enabled = !SecondEyeCamera.GetComponent<Camera>().enabled;
            H_UI_Resizer.singletone.CameraUI_3D.enabled = SecondEyeCamera.GetComponent<Camera>().enabled;
        }

        Vector3 Pos_ = Vector3.zero;
        Vector3 Rot_ = Vector3.zero;

        // Wobble offsets head toward random goals. Only the change since the last frame (old minus
        // new) is added to localPosition, so the offset builds up without being added again in
        // full each frame.
        if (InHand_Mode)     //В руках...
        {
            CalcValue -= Time.deltaTime;
            if (CalcValue < 0)
            {
                CalcValue = Random.Range(0.2f, 0.7f);
                TARGposOfsX = Random.Range(-InHand_Amplituda, InHand_Amplituda);
                TARGposOfsY = Random.Range(-InHand_Amplituda, InHand_Amplituda);
                TARGposOfsZ = Random.Range(-InHand_Amplituda, InHand_Amplituda);
            }
            float wasOfsX = posOfsX;
            float wasOfsY = posOfsY;
            float wasOfsZ = posOfsZ;
            H_math.Flow(ref posOfsX, TARGposOfsX, 99, 100, false);
            H_math.Flow(ref posOfsY, TARGposOfsY, 99, 100, false);
            H_math.Flow(ref posOfsZ, TARGposOfsZ, 99, 100, false);
            wasOfsX -= posOfsX;
            wasOfsY -= posOfsY;
            wasOfsZ -= posOfsZ;
            transform.localPosition += new Vector3(wasOfsX, wasOfsY, wasOfsZ);
        }


        //Флаги тряски камеры (общего назначения)
        float posOFS = XrotOfs;
        // posOFS, rotOFS and roOFS start as last frame's X, Y and Z shake offsets. After the
        // update they become old minus new, which is the change applied this frame.
        float rotOFS = YrotOfs;
        float roOFS = ZrotOfs;
        float TEMPshk = CamShk;
        if (RegularCameraShakingPower > TEMPshk)
            TEMPshk = RegularCameraShakingPower;
        if (TEMPshk > 0)
        {
            // Only the accumulated CamShk is capped and decayed. RegularCameraShakingPower still
            // keeps TEMPshk up for this frame.
            if (CamShk > MaximalShakingAccumulation)
                CamShk = MaximalShakingAccumulation;//defaultMAX
            if (CamShk > 0)
            {
                CamShk -= ShakingFalloffSpeed * Time.deltaTime;
                if (CamShk < 0)
                    CamShk = 0;
            }
            // At 8 per second, a roll of 0.025 to 0.3 lasts about 0.003 to 0.0375 seconds before
            // the rates are rolled again.
            CamShkCnt -= 8 * Time.deltaTime;
            if (CamShkCnt < 0)
            {
                CamShkCnt = Random.Range(ShakingFrequencyMin, ShakingFrequencyMax);
                // With ShakingAmplitude 5 and TEMPshk 30, each rate falls between -45 and 45 per
                // second.
                randYkeep = Random.Range(-ShakingAmplitude, ShakingAmplitude) * TEMPshk * 0.3f;//defaultAmp
                randXkeep = Random.Range(-ShakingAmplitude, ShakingAmplitude) * TEMPshk * 0.3f;//defaultAmp
                randZkeep = Random.Range(-ShakingAmplitude, ShakingAmplitude) * TEMPshk * 0.3f;//defaultAmp
            }
            XrotOfs += randXkeep * Time.deltaTime;
            YrotOfs += randYkeep * Time.deltaTime;
            ZrotOfs += randZkeep * Time.deltaTime;
        }
        // These Flow calls run every frame, even without shaking, so the offsets keep being pulled
        // back to 0 after a shake ends.
        H_math.Flow(ref XrotOfs, 0f, 4, 5, false);
        H_math.Flow(ref YrotOfs, 0f, 4, 5, false);
        H_math.Flow(ref ZrotOfs, 0f, 4, 5, false);
        posOFS -= XrotOfs;
        rotOFS -= YrotOfs;
        roOFS -= ZrotOfs;
        // The free camera gets no shake on its transform, although the offsets above are still
        // updated.
        if (FreeCameraMode == false)
        {
            // The change in Y offset moves the camera along local X and the change in X offset
            // moves it along local Y, at 0.01 of the angle value. The same changes rotate the
            // camera in degrees.
            transform.localPosition += new Vector3(rotOFS * 0.01f, posOFS * 0.01f, roOFS * 0.01f);
            Vector3 ROT = transform.localRotation.eulerAngles;
            transform.localRotation = Quaternion.Euler(ROT.x + posOFS, ROT.y + rotOFS, ROT.z + roOFS);
        }

        if (LockCameraControl == false)
        {
            //Перемещение
            float Xpl = -H_math.GRADsin(Rot_Z);    //полуоси для аккуратного перемещения по осям).......................................................
            float Ypl = -H_math.GRADcos(Rot_Z);
            // Alignment overwrites panning each frame before input is read, so drag input only
            // shifts this frame's value and is lost on the next.
            if (this.Pan_As_Align_To_Object != null && Pan_As_Align_Active)
            {
                PaningX = Pan_As_Align_To_Object.position.x + Pan_align_offset.x;
                PaningY = Pan_As_Align_To_Object.position.y + Pan_align_offset.y;
                PaningZ = Pan_As_Align_To_Object.position.z + Pan_align_offset.z;
            }
            // Single-pointer drag pans only when a second pointer is not moving and the pointer is
            // not over or on the GUI. Pan_2D maps the drag straight onto X/Y.
            if (Pan_By_LMB_or_Finger && H_input.Moving[0] && !H_input.Moving[1] && !H_input.OnGui && !H_input.OverGui)
            {
                if (Pan_2D)
                {
                    PaningX -= H_input.Frame_delta[0].x * Pan_Speed;
                    PaningY -= H_input.Frame_delta[0].y * Pan_Speed;
                }
                else
                {
                    PaningX += H_input.Frame_delta[0].y * Pan_Speed * Xpl + H_input.Frame_delta[0].x * Pan_Speed * Ypl;
                    PaningZ -= H_input.Frame_delta[0].x * Pan_Speed * Xpl - H_input.Frame_delta[0].y * Pan_Speed * Ypl;
                }
            }
            if (Pan_By_RMB_or_TwoFingers && H_input.Moving[1])
            {
                if (Pan_2D)
                {
                    PaningX -= H_input.Frame_delta[1].x * Pan_Speed;
                    PaningY -= H_input.Frame_delta[1].y * Pan_Speed;
                }
                else
                {
                    PaningX += H_input.Frame_delta[1].y * Pan_Speed * Xpl + H_input.Frame_delta[1].x * Pan_Speed * Ypl;
                    PaningZ -= H_input.Frame_delta[1].x * Pan_Speed * Xpl - H_input.Frame_delta[1].y * Pan_Speed * Ypl;
                }
            }

            // Mouse motion pans while button 0 is not held, scaled by H_input.DivMultiplayer and
            // 20.
            if (Pan_By_Moving && !H_input.Down[0])
            {
                float DX = (Input.GetAxis("Mouse X")) * H_input.DivMultiplayer * 20;
                float DY = (Input.GetAxis("Mouse Y")) * H_input.DivMultiplayer * 20;
                if (Pan_2D)
                {
                    PaningX -= DX * Pan_Speed;
                    PaningY -= DY * Pan_Speed;
                }
                else
                {
                    PaningX += DY * Pan_Speed * Xpl + DX * Pan_Speed * Ypl;
                    PaningZ -= DX * Pan_Speed * Xpl - DY * Pan_Speed * Ypl;
                }
            }
            // Keyboard panning moves the holder itself along its own axes rather than the Paning
            // values. This is the path that still moves the view in free camera mode, where the
            // Paning values are not written to the holder.
            if (Pan_By_Keyboard)
            {
                float movementX = 0;
                float movementZ = 0;
                float movementY = 0;
                // Binding slots 26/27 and 28/29 drive sideways movement, 22/23 and 24/25 drive
                // forward movement, and the scroll wheel drives height. When both keys of a pair
                // are held, the later check wins.
                if (Input.GetKey((KeyCode)settings.keys[26]) || Input.GetKey((KeyCode)settings.keys[27]))
                {
                    movementX = -0.1f;
                }
                if (Input.GetKey((KeyCode)settings.keys[28]) || Input.GetKey((KeyCode)settings.keys[29]))
                {
                    movementX = 0.1f;
                }
                if (Input.GetKey((KeyCode)settings.keys[22]) || Input.GetKey((KeyCode)settings.keys[23]))
                {
                    movementZ = 0.1f;
                }
                if (Input.GetKey((KeyCode)settings.keys[24]) || Input.GetKey((KeyCode)settings.keys[25]))
                {
                    movementZ = -0.1f;
                }
                if (Input.GetAxis("Mouse ScrollWheel") > 0)
                {
                    movementY = 0.05f;
                }
                if (Input.GetAxis("Mouse ScrollWheel") < 0)
                {
                    movementY = -0.05f;
                }
                // In explore mode, every step is one tenth as large.
                if (Explore.ExploreMode)
                {
                    movementX *= 0.1f;
                    movementZ *= 0.1f;
                    movementY *= 0.1f;
                }
                CurCamera.transform.parent.transform.position += CurCamera.transform.parent.transform.right * movementX;
                CurCamera.transform.parent.transform.position += CurCamera.transform.parent.transform.forward * movementZ;
                CurCamera.transform.parent.transform.position += CurCamera.transform.parent.transform.up * movementY;
                Vector3 TempVec = CurCamera.transform.parent.transform.position;
                // Height is bounded to 0.05..4.75 after the move.
                H_math.Limit(ref TempVec.y, 0.05f, 4.75f);
                CurCamera.transform.parent.transform.position = TempVec;
            }
            // Gamepad panning amounts are per frame, with no Time.deltaTime factor. For example,
            // 0.005 at Pan_Speed 15 moves 0.075 units each frame.
            float movementX2 = 0;
            float movementZ2 = 0;
            if (Pan_By_Gamepad_LStick)
            {
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[18]])//быстрее
                {
                    movementZ2 = 0.005f;
                }
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[19]])//медленее
                {
                    movementZ2 = -0.005f;
                }
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[16]])//лево
                {
                    movementX2 = -0.005f;
                }
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[17]])//право
                {
                    movementX2 = 0.005f;
                }
            }
            if (Pan_By_Gamepad_RStick && movementX2 == 0 && movementZ2 == 0)	//Если уже нажата левая кнопка, то правой не работаем
            {
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[22]])
                {
                    movementZ2 = -0.005f;
                }
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[23]])
                {
                    movementZ2 = 0.005f;
                }
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[20]])
                {
                    movementX2 = 0.005f;
                }
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[21]])
                {
                    movementX2 = -0.005f;
                }
            }
            // The arrows are checked after both sticks, so a pressed arrow overrides a stick on
            // the same axis.
            if (Pan_By_Gamepad_Arrows)
            {

                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[6]])
                {
                    movementZ2 = 0.005f;
                }
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[7]])
                {
                    movementZ2 = -0.005f;
                }
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[8]])
                {
                    movementX2 = -0.005f;
                }
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[9]])
                {
                    movementX2 = 0.005f;
                }
                // Diagonal presses are scaled by 0.75 on each axis: 0.005 becomes 0.00375.
                if (movementX2 != 0 && movementZ2 != 0)
                {
                    movementZ2 *= 0.75f;
                    movementX2 *= 0.75f;
                }
            }
            if (Pan_2D)
            {
                PaningX += movementX2 * Pan_Speed;
                PaningY += movementZ2 * Pan_Speed;
            }
            else
            {
                PaningX -= movementZ2 * Pan_Speed * Xpl + movementX2 * Pan_Speed * Ypl;
                PaningZ += movementX2 * Pan_Speed * Xpl - movementZ2 * Pan_Speed * Ypl;
            }
        }

        //Ограничения перемещения
        if (Pan_Limit)
        {
            // Each axis is bounded by its Vector2, with x as the minimum and y as the maximum.
            H_math.Limit(ref PaningX, Pan_Limit_X_min_max.x, Pan_Limit_X_min_max.y);
            H_math.Limit(ref PaningY, Pan_Limit_Y_min_max.x, Pan_Limit_Y_min_max.y);
            H_math.Limit(ref PaningZ, Pan_Limit_Z_min_max.x, Pan_Limit_Z_min_max.y);
        }

        //Плавное перемещение
        if (Smooth_Camera_Paning && !Skip_Smooth_Camera_Paning_Once)
        {
            // The same pair of Flow calls runs twice per frame, with powers N and N+1 taken from
            // SmoothPowerPanMin0.
            H_math.Flow(ref PaningX_targ, PaningX, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1);
            H_math.Flow(ref PaningY_targ, PaningY, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1);
            H_math.Flow(ref PaningZ_targ, PaningZ, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1);

            H_math.Flow(ref PaningX_targ, PaningX, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1);
            H_math.Flow(ref PaningY_targ, PaningY, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1);
            H_math.Flow(ref PaningZ_targ, PaningZ, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1);
        }
        else
        {
            // When smoothing is off or skipped, the targets snap to the current values and the
            // one-frame skip is used up.
            Skip_Smooth_Camera_Paning_Once = false;
            PaningX_targ = PaningX;
            PaningY_targ = PaningY;
            PaningZ_targ = PaningZ;
        }
        if (FreeCameraMode == false)
        {
            // Written in the same world or local space that Awake read from.
            if (transform.parent.parent == null)
            {
                Vector3 temp_pos = transform.parent.position;
                temp_pos.x = PaningX_targ;
                temp_pos.y = PaningY_targ;
                temp_pos.z = PaningZ_targ;
                transform.parent.position = temp_pos;
            }
            else
            {
                Vector3 temp_pos = transform.parent.localPosition;
                temp_pos.x = PaningX_targ;
                temp_pos.y = PaningY_targ;
                temp_pos.z = PaningZ_targ;
                transform.parent.localPosition = temp_pos;
            }
        }



        //Включаем "следование" в углах
        if (this.Rot_As_Fallow_object != null && Rot_As_Fallow_Active)
        {
            // Following aims the holder at the object and measures yaw relative to the holder's
            // parent. It therefore needs the holder to have a parent.
            Quaternion FallowRot = Quaternion.LookRotation(Rot_As_Fallow_object.position - transform.parent.position);
            Rot_X = FallowRot.eulerAngles.x;
            Rot_Z = FallowRot.eulerAngles.y - transform.parent.parent.rotation.eulerAngles.y;
        }

        //Вращение
        if (LockCameraControl == false)
        {
            if (Rot_By_MouseMove && !H_input.Down[0])
            {
                float DX = (Input.GetAxis("Mouse X")) * H_input.DivMultiplayer * 20;
                float DY = (Input.GetAxis("Mouse Y")) * H_input.DivMultiplayer * 20;
                // In free mode, the mouse turns the holder directly, and roll is then removed by
                // rebuilding the holder's rotation from the camera's pitch and yaw.
                if (FreeCameraMode == true)
                {
                    transform.parent.transform.Rotate(-DY * Rot_Speed * settings.mainCameraSensitivity, DX * Rot_Speed * settings.mainCameraSensitivity, 0f);
                    Quaternion lamerQuaternion = this.transform.rotation;
                    lamerQuaternion.eulerAngles = new Vector3(lamerQuaternion.eulerAngles.x, lamerQuaternion.eulerAngles.y, 0f);
                    transform.parent.transform.rotation = lamerQuaternion;
                }
                else
                {
                    if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedY)
                    {
                        // The rotation factor is Rot_Speed times (0.7 + mainCameraSensitivity).
                        // With sensitivity 0.3 and Rot_Speed 200, a DY of 0.01 turns pitch by 2
                        // degrees.
                        Rot_X += DY * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                    }
                    else
                    {
                        Rot_X -= DY * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                    }
                    if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedX)
                    {
                        Rot_Z -= DX * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                    }
                    else
                    {
                        Rot_Z += DX * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                    }
                }
            }
            // Drag rotation is blocked for tournament spectators, while the config back button or
            // the journal UI is shown, during two-pointer movement, or when pointer 0 is over the
            // GUI.
            if (Rot_By_LMB_or_Finger && !H_Network.TournamentSpectator && ConfigPanel.Singleton.BackBtn.activeSelf == false && NEW_UI_aditional.singletne.UI_Journal.activeSelf == false && H_input.Moving[0] && !H_input.Moving[1] && !H_input.OverGuiByIndex(0))
            {
                if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedY)
                {
                    Rot_X += H_input.Frame_delta[0].y * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                }
                else
                {
                    Rot_X -= H_input.Frame_delta[0].y * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                }
                if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedX)
                {
                    Rot_Z -= H_input.Frame_delta[0].x * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                }
                else
                {
                    Rot_Z += H_input.Frame_delta[0].x * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                }
            }
            if (Rot_By_RMB_or_TwoFingers && H_input.Moving[1] && !H_input.OverGuiByIndex(1))
            {
                if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedY)
                {
                    Rot_X += H_input.Frame_delta[1].y * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                }
                else
                {
                    Rot_X -= H_input.Frame_delta[1].y * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                }
                if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedX)
                {
                    Rot_Z -= H_input.Frame_delta[1].x * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                }
                else
                {
                    Rot_Z += H_input.Frame_delta[1].x * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
                }
            }

            float movementX2 = 0;
            float movementZ2 = 0;
            // These use the same binding slots as keyboard panning, so with both flags on the same
            // keys pan and rotate.
            if (Rot_By_Keyboard)
            {
                if (Input.GetKey((KeyCode)settings.keys[22]) || Input.GetKey((KeyCode)settings.keys[23]))
                {
                    movementZ2 = 0.015f;
                }
                if (Input.GetKey((KeyCode)settings.keys[24]) || Input.GetKey((KeyCode)settings.keys[25]))
                {
                    movementZ2 = -0.015f;
                }
                if (Input.GetKey((KeyCode)settings.keys[26]) || Input.GetKey((KeyCode)settings.keys[27]))
                {
                    movementX2 = -0.015f;
                }
                if (Input.GetKey((KeyCode)settings.keys[28]) || Input.GetKey((KeyCode)settings.keys[29]))
                {
                    movementX2 = 0.015f;
                }
                if (movementX2 != 0 && movementZ2 != 0)
                {
                    movementZ2 *= 0.75f;
                    movementX2 *= 0.75f;
                }
            }

            if (Rot_By_Gamepad_LStick)
            {
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[18]])//быстрее
                {
                    movementZ2 = -0.01f;
                }
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[19]])//медленее
                {
                    movementZ2 = 0.01f;
                }
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[16]])//лево
                {
                    movementX2 = 0.01f;
                }
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[17]])//право
                {
                    movementX2 = -0.01f;
                }
            }
            // Right-stick rotation uses half the step (0.005 instead of 0.01) while zoomed or in
            // first person.
            if (Rot_By_Gamepad_RStick && movementX2 == 0 && movementZ2 == 0)	//Если уже нажата левая кнопка, то правой не работаем
            {
                if (NewControlling.zoom || Auto_camera.FirstPerson)
                {
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[22]])
                    {
                        movementZ2 = -0.005f;
                    }
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[23]])
                    {
                        movementZ2 = 0.005f;
                    }
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[20]])
                    {
                        movementX2 = 0.005f;
                    }
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[21]])
                    {
                        movementX2 = -0.005f;
                    }
                }
                else
                {
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[22]])
                    {
                        movementZ2 = -0.01f;
                    }
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[23]])
                    {
                        movementZ2 = 0.01f;
                    }
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[20]])
                    {
                        movementX2 = 0.01f;
                    }
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[21]])
                    {
                        movementX2 = -0.01f;
                    }
                }
            }
            if (Rot_By_Gamepad_Arrows)
            {

                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[6]])
                {
                    movementZ2 = -0.015f;
                }
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[7]])
                {
                    movementZ2 = 0.015f;
                }
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[8]])
                {
                    movementX2 = 0.015f;
                }
                if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[9]])
                {
                    movementX2 = -0.015f;
                }
                if (movementX2 != 0 && movementZ2 != 0)
                {
                    movementZ2 *= 0.75f;
                    movementX2 *= 0.75f;
                }
            }
            // The keyboard and gamepad amounts from above are applied once here with the same
            // sensitivity factor and inversion settings as the pointer paths.
            if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedY)
            {
                Rot_X += movementZ2 * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
            }
            else
            {
                Rot_X -= movementZ2 * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
            }
            if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedX)
            {
                Rot_Z -= movementX2 * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
            }
            else
            {
                Rot_Z += movementX2 * Rot_Speed * (0.7f + settings.mainCameraSensitivity);
            }
        }

        // Ограничения на вращение
        if (Rot_Limited_X)
        {
            float Ofy = 0;
            // Len is the limit direction shifted up by whole turns into 360..720. Rot_X is then
            // brought within 180 of Len, so the clamp works on one continuous range. For example,
            // direction -3 and value 22 give Len 717 and bounds 695..739. Targ_Rot_X is clamped to
            // the same bounds without that shift.
            float Len = Rot_Limit_X_direction + Ofy;
            while (Len < 360)
                Len += 360;
            while (Rot_X > 360)
                Rot_X -= 360;
            while (Len - Rot_X > 180)
                Rot_X += 360;
            H_math.Limit(ref Rot_X, Len - Rot_Limit_X_value, Len + Rot_Limit_X_value);
            H_math.Limit(ref Targ_Rot_X, Len - Rot_Limit_X_value, Len + Rot_Limit_X_value);
        }
        if (Rot_Limited_Z)
        {
            // The same unwrapping for yaw, around Rot_Limit_Z_direction.
            float Len = Rot_Limit_Z_direction;
            while (Len < 360)
                Len += 360;
            while (Rot_Z > 360)
                Rot_Z -= 360;
            while (Len - Rot_Z > 180)
                Rot_Z += 360;
            H_math.Limit(ref Rot_Z, Len - Rot_Limit_Z_value, Len + Rot_Limit_Z_value);
            H_math.Limit(ref Targ_Rot_Z, Len - Rot_Limit_Z_value, Len + Rot_Limit_Z_value);
        }
        else
        {
            // Unlimited yaw is wrapped by a single turn into 0..360.
            if (Rot_Z > 360)
                Rot_Z -= 360;
            if (Rot_Z < 0)
                Rot_Z += 360;
        }


        //Плавное перемещение
        if (Smooth_Camera_Rotation)
        {
            // Limited axes, already unwrapped into a continuous range, use plain Flow. Unlimited
            // axes use H_math.AngularFlow_GRAD, with yaw passing cameraRotationSpeed. The whole
            // block runs twice per frame.
            if (Rot_Limited_Z)
            {
                H_math.Flow(ref Targ_Rot_Z, Rot_Z, SmoothPowerRotMin0, SmoothPowerRotMin0 + 1);
            }
            else
            {
                H_math.AngularFlow_GRAD(ref Targ_Rot_Z, Rot_Z, cameraRotationSpeed);
            }

            if (Rot_Limited_X)
            {
                H_math.Flow(ref Targ_Rot_X, Rot_X, SmoothPowerRotMin0, SmoothPowerRotMin0 + 1);
            }
            else
            {
                H_math.AngularFlow_GRAD(ref Targ_Rot_X, Rot_X, SmoothPowerRotMin0, SmoothPowerRotMin0 + 1);
            }

            if (Rot_Limited_Z)
            {
                H_math.Flow(ref Targ_Rot_Z, Rot_Z, SmoothPowerRotMin0, SmoothPowerRotMin0 + 1);
            }
            else
            {
                H_math.AngularFlow_GRAD(ref Targ_Rot_Z, Rot_Z, cameraRotationSpeed);
            }

            if (Rot_Limited_X)
            {
                H_math.Flow(ref Targ_Rot_X, Rot_X, SmoothPowerRotMin0, SmoothPowerRotMin0 + 1);
            }
            else
            {
                H_math.AngularFlow_GRAD(ref Targ_Rot_X, Rot_X, SmoothPowerRotMin0, SmoothPowerRotMin0 + 1);
            }
        }
        else
        {
            // Without smoothing, the holder takes the current angles directly.
            Targ_Rot_Z = Rot_Z;
            Targ_Rot_X = Rot_X;
        }
        if (FreeCameraMode == false)
        {
            // Rot_Z fills the Euler Y slot and Rot_Y fills the roll slot.
            if (transform.parent.parent == null)
                transform.parent.rotation = Quaternion.Euler(Targ_Rot_X, Targ_Rot_Z, Rot_Y);
            else
                transform.parent.localRotation = Quaternion.Euler(Targ_Rot_X, Targ_Rot_Z, Rot_Y);
        }



        if (LockCameraControl == false)
        {
            //Зум
            if (Zoom_By_Keyboard)
            {
                if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedZoom)
                {
                    if (Input.GetKey(ZoomIn_key))
                    {
                        Zoom += 0.03f * Zoom_speed;
                    }
                    if (Input.GetKey(ZoomOut_key))
                    {
                        Zoom -= 0.03f * Zoom_speed;
                    }
                }
                else
                {
                    if (Input.GetKey(ZoomIn_key))
                    {
                        Zoom -= 0.03f * Zoom_speed;
                    }
                    if (Input.GetKey(ZoomOut_key))
                    {
                        Zoom += 0.03f * Zoom_speed;
                    }
                }
            }
            if (Zoom_Gamepad_Arrows)
            {
                // Arrow zoom works only when no gamepad UI link is active, or when link list 8 is
                // shown with the cursor on one of LinkCentralPanel entries 0 to 6.
                if (H_input.singletone.Link == null || (GamepadAddon.CurrLinkList == 8 && H_input.singletone.UnderCursorBtn != null && (H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[0] || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[1] || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[2] || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[3] || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[4] || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[5] || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[6])))
                {
                    if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedZoom)
                    {
                        if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[6]])
                        {
                            Zoom += 0.015f * Zoom_speed;
                        }
                        if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[7]])
                        {
                            Zoom -= 0.015f * Zoom_speed;
                        }
                    }
                    else
                    {
                        if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[6]])
                        {
                            Zoom -= 0.015f * Zoom_speed;
                        }
                        if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[7]])
                        {
                            Zoom += 0.015f * Zoom_speed;
                        }
                    }
                }
            }
            if (Zoom_Gamepad_Left_Stick && (!isDisabledZoom) && !H_Network.TournamentSpectator)
            {
                if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedZoom)
                {
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[16]])
                    {
                        Zoom += 0.015f * Zoom_speed;
                    }
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[17]])
                    {
                        Zoom -= 0.015f * Zoom_speed;
                    }
                }
                else
                {
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[16]])
                    {
                        Zoom -= 0.015f * Zoom_speed;
                    }
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[17]])
                    {
                        Zoom += 0.015f * Zoom_speed;
                    }
                }
            }
            if (Zoom_Gamepad_Right_Stick && (!isDisabledZoom))
            {
                if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedZoom)
                {
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[22]])
                    {
                        Zoom += 0.015f * Zoom_speed;
                    }
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[23]])
                    {
                        Zoom -= 0.015f * Zoom_speed;
                    }
                }
                else
                {
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[22]])
                    {
                        Zoom -= 0.015f * Zoom_speed;
                    }
                    if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[23]])
                    {
                        Zoom += 0.015f * Zoom_speed;
                    }
                }
            }
            // A double click or tap jumps to whichever limit is farther away. With range 1.3..5.5
            // and Zoom 2, the distances are 3.5 and 0.7, so Zoom becomes 5.5.
            if (Zoom_By_Doubletap_or_Click && H_input.DoubleClickTap && !H_input.OverGui && (!isDisabledZoom))
            {
                float tempA = Mathf.Abs(Zoom - Zoom_max);
                float tempB = Mathf.Abs(Zoom - Zoom_min);
                if (tempA > tempB)
                    Zoom = Zoom_max;
                else Zoom = Zoom_min;
            }
        }

        // The switch is tested before Zoom is clamped, so zoom input that went past a limit this
        // frame is what triggers it. Entering needs an in-range ship that is not boarded or
        // defeated, an enabled main camera and no tournament spectating. Leaving happens when Zoom
        // exceeds Zoom_max (0 in first person) or first person is disabled. Nothing switches while
        // the global map is shown.
        if (NewGlobalMap.MapShowed == false)
        {
            //Условия переключения от-до Первого лица (оно же можно и обозвать видом из глаз)
            if (H_Network.TournamentSpectator == false && Zoom < Zoom_min && T_Core.MyShip.UnderAbordage == null && !Auto_camera.FirstPerson && !T_Core.MyShip.DEFEATED && Auto_camera.singletone.MainCamera.enabled && !isDisableFirstPersonMode)
            {
                Enter_firstPerson();
            }
            else if (Zoom > Zoom_max || isDisableFirstPersonMode)
            {
                if (Auto_camera.FirstPerson)
                    Exit_firstPerson();
            }
        }

        //Ограничение (чтоб не пройти насквозь/не потеряться в дали)
        H_math.Limit(ref Zoom, Zoom_min, Zoom_max);
        // Zoom is clamped first, then Zoom_targ gets the same double Flow step as the panning
        // targets.
        H_math.Flow(ref Zoom_targ, Zoom, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1); H_math.Flow(ref Zoom_targ, Zoom, SmoothPowerPanMin0, SmoothPowerPanMin0 + 1);
        Vector3 TempPos = this.transform.localPosition;
        // The smoothed zoom becomes the camera's distance behind the holder, plus the Z wobble
        // offset.
        TempPos.z = -Zoom_targ + posOfsZ;
        if (FreeCameraMode == false)
            this.transform.localPosition = TempPos;
        // Takes back the 5 units added at the top of the frame.
        if (H_Network.TournamentSpectator && NewGlobalMap.MapShowed == false)
            this.Zoom_max -= 5;
    }
}
