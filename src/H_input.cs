/*
 * Collects mouse, touch and gamepad state once per frame into public static arrays, and drives a
 * gamepad cursor that jumps between UI elements. LateUpdate does the per-frame work. It normalizes
 * pointer positions, derives press, hold, release, click, drag and double-tap flags for two
 * pointer slots, casts the pointer onto a fixed plane and applies scroll-wheel zoom. It then turns
 * gamepad buttons and axis directions into 48 edge-detected slots and uses them to move and
 * activate the cursor. Update runs the remapping flow started by Gamepad_ListenSet, binding the
 * first gamepad slot it sees pressed into the saved map. Awake must run first, because it sets the
 * shared singletone and builds the plane that LateUpdate raycasts against.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class H_input : MonoBehaviour
{
  private const int GAMEPAD_AXIS_COUNT = 14; //для полного комплекта осей и всех элементов включая D-Pad
  /// <summary>
  /// Buttons 0..19 take the first 20 slots, and the axis-direction slots start at this index.
  /// </summary>
  private const int GAMEPAD_INDEX_OFF_AXIS = 20;
  /// <summary>
  /// 20 button slots plus two direction slots for each of the 14 axes: 20 + 2 × 14 = 48, so
  /// positive axis directions use slots 20..33 and negative ones use 34..47.
  /// </summary>
  private const int GAMEPAD_INDEX_COUNT = 48;
  /// <summary>
  /// Down is true only on the frame a slot becomes pressed, Downed while it is held, and Up only on
  /// the frame it is released; all three are rewritten in each LateUpdate.
  /// </summary>
  public static bool[] Gamepad_Down = new bool[GAMEPAD_INDEX_COUNT];
  public static bool[] Gamepad_Downed = new bool[GAMEPAD_INDEX_COUNT];
  public static bool[] Gamepad_Up = new bool[GAMEPAD_INDEX_COUNT];
  /// <summary>
  /// Raw values of the input axes Axis_1..Axis_14, forced to zero while gamepad use is switched
  /// off.
  /// </summary>
  public static float[] Gamepad_Axis = new float[GAMEPAD_AXIS_COUNT];

  /// <summary>
  /// The set of transforms the gamepad cursor navigates; a null Link hides the cursor object and an
  /// empty one skips all navigation.
  /// </summary>
  public Transform[] Link;
  public Transform[] LinkMenu;
  public Transform[] LinkNetwork;
  public Transform[] LinkJournal;
  public Transform[] LinkTowDescribe;
  public Transform[] LinkSysMegssage;
  public Transform[] LinkQwestMessage;

  public Transform[] LinkMapBattles;
  public Transform[] LinkCentralPanel;

  public Transform[] LinkBoarding;

  /// <summary>
  /// Persisted through the PlayerPrefs key "gamepEna"; when off, the axes read as zero and the
  /// gamepad cursor object is hidden.
  /// </summary>
  public Toggle UseGamepad;
  public GameObject Gamepad_Cursor;
  /// <summary>
  /// The element under the gamepad cursor is held in one of these four fields by component type;
  /// LateUpdate clears them when the element leaves Link and refills them whenever the cursor
  /// moves.
  /// </summary>
  public Button UnderCursorBtn;
  public ScrollRect UnderCursorRect;
  public Slider UnderCursorSli;
  public Toggle UnderCursorTog;
  /// <summary>
  /// One label per remappable slot, indexed like Settings.gamepadMap; each label's parent carries
  /// the Button that starts listening for that slot.
  /// </summary>
  public Text[] Gamepad_Title;
  /// <summary>
  /// -1 means no remap is in progress; otherwise this is the gamepadMap index waiting for a press.
  /// </summary>
  int Gamepad_Listen = -1;
  /// <summary>
  /// Countdown in H_Core.TF units until the connected-pad check repeats; it is reset to 2 after
  /// each check.
  /// </summary>
  float Gamepad_CheckConnect = 0f;
  /// <summary>
  /// Writes each mapped slot number into the label of the same index, so map must not be longer
  /// than Gamepad_Title.
  /// </summary>
  public void UpdateGamepadTitles(int[] map)
  {
    for (int i = 0; i < map.Length; i++)
    {
      Gamepad_Title[i].text = map[i].ToString();
    }
  }
  /// <summary>
  /// The preset methods only forward to the saved settings; the titles are not refreshed here.
  /// </summary>
  public void Gamepad_PresetXbox()
  {
    SingletonMonoBehaviour<SavesManager>.Instance.Settings.SetXboxGamepadPreset();
  }
  public void Gamepad_PresetPS()
  {
    SingletonMonoBehaviour<SavesManager>.Instance.Settings.SetPSGamepadPreset();
  }
  public void Gamepad_PresetPS4()
  {
    SingletonMonoBehaviour<SavesManager>.Instance.Settings.SetPS4GamepadPreset();
  }

  /// <summary>
  /// Scans KeyCodes 350 to 428 upward and returns the first one held this frame, or KeyCode 0 when
  /// none is held.
  /// </summary>
  KeyCode FetchKey()
  {
    int g = System.Enum.GetNames(typeof(KeyCode)).Length;
    KeyCode invalid = 0;
    for (int i = 350; i < 429; i++)
    {
      if (Input.GetKey((KeyCode)i))
      {
        invalid = (KeyCode)i;
        break;
      }
    }
    return (invalid);
  }

  /// <summary>
  /// Set when slot 3 is being remapped. The next activation release over a button is then swallowed
  /// instead of invoking it, so the press used for binding does not also click.
  /// </summary>
  bool BlockAfterListen = false;
  /// <summary>
  /// Starts remapping slot ID. Only that slot's title button stays interactable, its label shows
  /// "?", and the close button stays disabled until Update binds a press or the user cancels. ID
  /// must be a valid index into Gamepad_Title.
  /// </summary>
  public void Gamepad_ListenSet(int ID)
  {
    Gamepad_Listen = ID;
    if (Gamepad_Listen == 3)
      BlockAfterListen = true;
    for (int i = 0; i < Gamepad_Title.Length; i++)
    {
      Gamepad_Title[i].transform.parent.GetComponent<Button>().interactable = i == ID;
    }
    Gamepad_Title[ID].text = "?";
    Gamepad_Close.interactable = false;
  }
  public Button Gamepad_Close;



  public static H_input singletone;
  public AudioClip UI_ClickSound;
  public bool TouchDown_IN_controll_Object = false;

  /// <summary>
  /// Saves the toggle as 1 or 0; Start reads it back on the next launch.
  /// </summary>
  public void GamepadEnaTogg()
  {
    if (UseGamepad.isOn)
      PlayerPrefs.SetInt("gamepEna", 1);
    else
      PlayerPrefs.SetInt("gamepEna", 0);
  }

  /// <summary>
  /// Restores the gamepad toggle and attaches the UI click sound to buttons.
  /// </summary>
  void Start()
  {
    // Defaults to off when the key has never been saved.
    UseGamepad.isOn = PlayerPrefs.GetInt("gamepEna", 0) == 1;

    // FindObjectsOfTypeAll also returns inactive buttons, so menus hidden at start still get the
    // click sound; buttons created after Start do not.
    Button[] button = (Button[])Resources.FindObjectsOfTypeAll(typeof(Button));
    // Buttons named ROT_LEFT, ROT_RIGHT or NO_SOUND are left silent.
    foreach (Button butt in button)
      if (butt.name != "ROT_LEFT" && butt.name != "ROT_RIGHT" && butt.name != "NO_SOUND")
        butt.onClick.AddListener(delegate ()
        {
          H_Sound_Music.PlayClipAt(UI_ClickSound, Vector3.zero, 0.7f, 3, 25);
        });
  }

  /// <summary>
  /// Sets the static singletone and the cursor texture, and builds the plane that LateUpdate uses
  /// for pointer raycasts.
  /// </summary>
  void Awake()
  {
    singletone = this;
    // With a zero hotspot, the click point is the texture's top-left corner.
    Cursor.SetCursor(CursorTex, Vector2.zero, CursorMode.Auto);

    // A vertical plane faces along z at z = PlaneIntersectHeight; otherwise the plane is
    // horizontal at y = PlaneIntersectHeight.
    if (VerticalPlane)
    {
      intersPlane = new Plane(Vector3.forward, new Vector3(0f, 0f, PlaneIntersectHeight));
    }
    else
    {
      intersPlane = new Plane(Vector3.up, new Vector3(0f, PlaneIntersectHeight, 0f));
    }
  }

  public static bool MouseMoveCam_ON = false;
  /// <summary>
  /// Handles only the remap flow. Update runs before LateUpdate, so it sees the Gamepad_Down flags
  /// written by the previous frame's LateUpdate.
  /// </summary>
  void Update()
  {
    if(Gamepad_Listen != -1)
    {
      // Enter or Escape cancels: the label is restored from the current map and every title button
      // and the close button are re-enabled.
      if(Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Escape))
      {
        Gamepad_Title[Gamepad_Listen].text = SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[Gamepad_Listen].ToString();
        Gamepad_Listen = -1;
        for (int i = 0; i < Gamepad_Title.Length; i++)
        {
          Gamepad_Title[i].transform.parent.GetComponent<Button>().interactable = true;
        }
        Gamepad_Close.interactable = true;
        return;
      }
      // The lowest pressed slot wins, so a button (0..19) is bound before any axis direction.
      // Example: pushing axis 2 positive sets slot 21, and gamepadMap[Gamepad_Listen] becomes 21.
      for (int i = 0; i < Gamepad_Down.Length; i++)
      {
        if(Gamepad_Down[i])
        {
          SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[Gamepad_Listen] = i;
          Gamepad_Title[Gamepad_Listen].text = i.ToString();
          for (int j = 0; j < Gamepad_Title.Length; j++)
          {
            Gamepad_Title[j].transform.parent.GetComponent<Button>().interactable = true;
          }
          Gamepad_Close.interactable = true;
          Gamepad_Listen = -1;
          break;
        }
      }
    }
  }

  /// <summary>
  /// Marks the current press as started on a control. LateUpdate folds this into OnGui on the press
  /// frame and then clears it.
  /// </summary>
  public void SetTouchDownHere()
  {
    TouchDown_IN_controll_Object = true;
  }

  
  /// <summary>
  /// Hides the OS cursor and records that in HideCursor.
  /// </summary>
  public static void Hide_Cursor()
  {
    Cursor.visible = false;
    HideCursor = true;
  }

  /// <summary>
  /// Can run before Awake; it then finds the component on the object named "H_core". HideCursor is
  /// cleared either way, but the cursor is shown only when CursorTex is assigned.
  /// </summary>
  public static void Show_Cursor()
  {
    if (singletone == null)
      singletone = GameObject.Find("H_core").GetComponent<H_input>();

    HideCursor = false;
    if (singletone.CursorTex != null)
      Cursor.visible = true;
  }

  /// <summary>
  /// Confines the OS cursor to the window when lockCursorInWindow is on, otherwise frees it; the
  /// setting is read only when this is called.
  /// </summary>
  public static void SetCursorLockState()
  {
    if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.lockCursorInWindow)
    {
      Cursor.lockState = CursorLockMode.None;
      Cursor.lockState = CursorLockMode.Confined;
    }
    else
    {
      Cursor.lockState = CursorLockMode.None;
    }
  }

  /// <summary>
  /// Order matters here. Pointer flags are rebuilt first, then zoom is applied and the touch flag
  /// is cleared, then the gamepad slots are refreshed, and finally the cursor navigation reads
  /// those fresh slots.
  /// </summary>
  void LateUpdate()
  {
    // coord uses 1/width for both axes, so x spans 0..1 and y spans 0..height/width. On a
    // 1920×1080 screen the point (960, 540) becomes (0.5, 0.28125), and the 0.02 drag threshold is
    // about 38 pixels.
    DivMultiplayer = 1.0f / Screen.width;
    OverGui = EventSystem.current.IsPointerOverGameObjectCP();
    // Kept before MMcoord is overwritten so that Mouse_Move_delta is this frame's movement.
    Vector2 prevMMcoord = MMcoord;

    MMcoordRAW = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
    // MMcoord is centred, running -0.5..0.5 on both axes with (0,0) at the middle of the screen.
    MMcoord = new Vector2(Input.mousePosition.x / Screen.width - 0.5f, Input.mousePosition.y / Screen.height - 0.5f);
    // In stereo mode each screen half is stretched over the full -0.5..0.5 range: y = 0.25 in the
    // top half becomes 0, and y = -0.25 in the bottom half also becomes 0.
    if (H_camera.Stereo3D)
    {
      if (MMcoord.y > 0)
      {
        MMcoord.y *= 2;
        MMcoord.y -= 0.5f;
      }
      else
      {
        MMcoord.y *= 2;
        MMcoord.y += 0.5f;
      }
    }
    Mouse_Move_delta = MMcoord - prevMMcoord;

    // DoubleClickTap lasts one frame only; DoubleClick_catch lasts longer, as set below.
    DoubleClickTap = false;
    // H_math.FadeTF moves dbltaptimer each frame, and the press check relies on it reaching zero
    // to close the double-tap window.
    H_math.FadeTF(ref dbltaptimer, 0, 1);
    // A double tap starts this counter at 0.1, and it grows by H_Core.TF until it passes 0.3.
    // DoubleClick_catch therefore stays set for 0.2 of accumulated TF, and zero means the counter
    // is not running.
    if (dbltaptimer_checkOff != 0)
    {
      dbltaptimer_checkOff += H_Core.TF;
      if (dbltaptimer_checkOff > 0.3f)
      {
        dbltaptimer_checkOff = 0;
        DoubleClick_catch = false;
      }
    }
    int count = Input.touchCount;

    int touchscount = 0;
    // Slot i takes its press state from mouse button i. It takes its position from touch i when
    // that touch exists with fingerId 0..2, and from the mouse otherwise.
    for (int i = 0; i < 2; i++)
    {
      int touchi = -1;
      if (i < count)
      {
        touchi = Input.touches[i].fingerId;
        if (touchi > 2)
          touchi = -1;
        // A touch with fingerId 1 clears slot 1's drag and click flags before they are recomputed.
        if (touchi == 1)
        {
          Moving[1] = false;
          Click[1] = false;
        }
      }
      // Click is a one-frame flag, cleared here and set only on a release without dragging.
      Click[i] = false;
      Down[i] = Input.GetMouseButtonDown(i);
      Downed[i] = Input.GetMouseButton(i);
      Up[i] = Input.GetMouseButtonUp(i);

      if (touchi != -1)
        coord[i] = new Vector2(Input.touches[i].position.x, Input.touches[i].position.y) * DivMultiplayer;
      else
        coord[i] = new Vector2(Input.mousePosition.x, Input.mousePosition.y) * DivMultiplayer;

      if (Down[i])
      {
        // OnGui is sampled only on press frames and keeps that value until the next press, so it
        // tells whether the current drag began over UI.
        OnGui = EventSystem.current.IsPointerOverGameObjectCP() || TouchDown_IN_controll_Object;

        // Downed is cleared on the press frame so that the hold branch starts on the next frame.
        Downed[i] = false;
        if (i == 0)
        {
          // The first press arms a 0.7 window. A second press while it is open and within 0.05 of
          // the first point on both axes (96 pixels on a 1920-wide screen) fires DoubleClickTap. A
          // press outside that square restarts the window from the new point.
          if (dbltaptimer <= 0)
          {
            dbltaptimer = 0.7f;
            DblTapFirst = coord[i];
          }
          else
          if (Mathf.Abs(DblTapFirst.x - coord[i].x) < 0.05f && Mathf.Abs(DblTapFirst.y - coord[i].y) < 0.05f)
          {
            dbltaptimer = 0;
            DoubleClickTap = true;
            DoubleClick_catch = true;
            dbltaptimer_checkOff = 0.1f;
          }
          else
          {
            DblTapFirst = coord[i];
            dbltaptimer = 0.7f;
          }
        }

        // start and prevframe equal coord here, so delta and Frame_delta computed below are zero
        // on the press frame.
        start[i] = prevframe[i] = coord[i];
        delta[i] = Frame_delta[i] = new Vector2(0, 0);
        Moving[i] = false;
        Click[i] = false;

        delta[i] = start[i] - coord[i];
        Frame_delta[i] = coord[i] - prevframe[i];
        prevframe[i] = coord[i];

        // The ray uses the mouse position for both slots, not coord[i].
        Ray ray = H_camera.CurCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

        // In stereo mode the ray comes from one eye camera, chosen by
        // H_UI_Resizer.DefaultCamAction.
        if (H_camera.Stereo3D)
        {
          if (H_UI_Resizer.DefaultCamAction)
          {
            ray = H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
          }
          else
          {
            ray = H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
          }
        }
        float enter = 0f;

        // If the ray misses the plane because it is parallel or points away, PlaneIntersect keeps
        // its previous value.
        if (intersPlane.Raycast(ray, out enter))
        {
          PlaneIntersect[i] = ray.GetPoint(enter);
        }
      }
      else
        if (Downed[i])
      {
        // delta is measured from the press point as start minus current, so dragging right gives a
        // negative x; Frame_delta is measured from the previous frame.
        delta[i] = start[i] - coord[i];
        Frame_delta[i] = coord[i] - prevframe[i];
        prevframe[i] = coord[i];

        Ray ray = H_camera.CurCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

        if (H_camera.Stereo3D)
        {
          if (H_UI_Resizer.DefaultCamAction)
          {
            ray = H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
          }
          else
          {
            ray = H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
          }
        }
        float enter = 0f;

        if (intersPlane.Raycast(ray, out enter))
        {
          PlaneIntersect[i] = ray.GetPoint(enter);
        }

        // Once either axis of delta exceeds 0.02, the pointer counts as moving for the rest of the
        // hold, which suppresses Click on release.
        if (!Moving[i] && (Mathf.Abs(delta[i].x) > 0.02f || Mathf.Abs(delta[i].y) > 0.02f))
          Moving[i] = true;
      }
      else
        if (Up[i])
      {
        // A release without a drag is a click, and final keeps where it happened.
        if (!Moving[i])
        {
          Click[i] = true;
          final[i] = coord[i];
        }
        Moving[i] = false;
        Downed[i] = false;
      }
    }

    // When slot 0 is released while slot 1 is still held during touch input, slot 0 takes over
    // slot 1's start and movement, so the drag continues without a jump.
    if (Up[0] && Downed[1] && count > 0)
    {
      start[0] = start[1];
      delta[0] = start[1] - coord[1];
      Frame_delta[0] = coord[1] - prevframe[1];
      prevframe[0] = coord[1];
    }
    // Scroll-wheel zoom is skipped while zoom is disabled, the camera is locked, or the result
    // window or journal is open; invertedZoom flips the sign.
    if (!H_camera.isDisabledZoom && !H_camera.CurCamera.LockCameraControl && !M_Event_ResultWin.singletone.MySelf.activeSelf && !NEW_UI_aditional.singletne.UI_Journal.activeSelf)
    {
      if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedZoom)
        H_camera.CurCamera.Zoom += Input.GetAxis("Mouse ScrollWheel") * H_camera.CurCamera.Zoom_speed;
      else
        H_camera.CurCamera.Zoom -= Input.GetAxis("Mouse ScrollWheel") * H_camera.CurCamera.Zoom_speed;
    }

    // The flag set by SetTouchDownHere lasts only until this point, one frame.
    TouchDown_IN_controll_Object = false;

    



    // Axis slots use a 0.4 dead zone. Down and Up compare against Downed from the previous frame,
    // so Downed must be written last. Example: axis 3 at 0.7 sets Down[22] on the first frame,
    // only Downed[22] on later frames, and Up[22] when it drops to 0.4 or less; the negative side
    // uses slot 36 the same way.
    for (int i = 0; i < GAMEPAD_AXIS_COUNT; i++)
    {
      Gamepad_Axis[i] = Input.GetAxis("Axis_" + (i + 1).ToString());
      if (!UseGamepad.isOn)
        Gamepad_Axis[i] = 0;
      Gamepad_Down[GAMEPAD_INDEX_OFF_AXIS + i] = !Gamepad_Downed[GAMEPAD_INDEX_OFF_AXIS + i] && Gamepad_Axis[i] > 0.4f;
      Gamepad_Up[GAMEPAD_INDEX_OFF_AXIS + i] = Gamepad_Downed[GAMEPAD_INDEX_OFF_AXIS + i] && Gamepad_Axis[i] <= 0.4f;
      Gamepad_Downed[GAMEPAD_INDEX_OFF_AXIS + i] = Gamepad_Axis[i] > 0.4f;

      Gamepad_Down[GAMEPAD_INDEX_OFF_AXIS + i + GAMEPAD_AXIS_COUNT] = !Gamepad_Downed[GAMEPAD_INDEX_OFF_AXIS + i + GAMEPAD_AXIS_COUNT] && Gamepad_Axis[i] < -0.4f;
      Gamepad_Up[GAMEPAD_INDEX_OFF_AXIS + i + GAMEPAD_AXIS_COUNT] = Gamepad_Downed[GAMEPAD_INDEX_OFF_AXIS + i + GAMEPAD_AXIS_COUNT] && Gamepad_Axis[i] >= -0.4f;
      Gamepad_Downed[GAMEPAD_INDEX_OFF_AXIS + i + GAMEPAD_AXIS_COUNT] = Gamepad_Axis[i] < -0.4f;

    }

    // Buttons 0..19 of the first joystick fill slots 0..19 directly from Unity's key state, so
    // they need no previous-frame bookkeeping.
    Gamepad_Down[0] = Input.GetKeyDown(KeyCode.Joystick1Button0);// "A"/"Cross"
    Gamepad_Down[1] = Input.GetKeyDown(KeyCode.Joystick1Button1);// "B"/"Circle"
    Gamepad_Down[2] = Input.GetKeyDown(KeyCode.Joystick1Button2);// "X"/"Square"
    Gamepad_Down[3] = Input.GetKeyDown(KeyCode.Joystick1Button3);// "Y"/"Triangle"
    Gamepad_Down[4] = Input.GetKeyDown(KeyCode.Joystick1Button4);//"Left_Bumper"
    Gamepad_Down[5] = Input.GetKeyDown(KeyCode.Joystick1Button5);//"Right_Bumper"
    Gamepad_Down[6] = Input.GetKeyDown(KeyCode.Joystick1Button6);//"Back"
    Gamepad_Down[7] = Input.GetKeyDown(KeyCode.Joystick1Button7);//"Start"
    Gamepad_Down[8] = Input.GetKeyDown(KeyCode.Joystick1Button8);//"LST_Press"
    Gamepad_Down[9] = Input.GetKeyDown(KeyCode.Joystick1Button9);//"RST_Press"
    Gamepad_Down[10] = Input.GetKeyDown(KeyCode.Joystick1Button10);//PS4_кнопка тачпада в центре
    Gamepad_Down[11] = Input.GetKeyDown(KeyCode.Joystick1Button11);
    Gamepad_Down[12] = Input.GetKeyDown(KeyCode.Joystick1Button12);
    Gamepad_Down[13] = Input.GetKeyDown(KeyCode.Joystick1Button13);
    Gamepad_Down[14] = Input.GetKeyDown(KeyCode.Joystick1Button14);
    Gamepad_Down[15] = Input.GetKeyDown(KeyCode.Joystick1Button15);
    Gamepad_Down[16] = Input.GetKeyDown(KeyCode.Joystick1Button16);
    Gamepad_Down[17] = Input.GetKeyDown(KeyCode.Joystick1Button17);
    Gamepad_Down[18] = Input.GetKeyDown(KeyCode.Joystick1Button18);
    Gamepad_Down[19] = Input.GetKeyDown(KeyCode.Joystick1Button19);

    Gamepad_Downed[0] = Input.GetKey(KeyCode.Joystick1Button0);// "A"/"Cross"
    Gamepad_Downed[1] = Input.GetKey(KeyCode.Joystick1Button1);// "B"/"Circle"
    Gamepad_Downed[2] = Input.GetKey(KeyCode.Joystick1Button2);// "X"/"Square"
    Gamepad_Downed[3] = Input.GetKey(KeyCode.Joystick1Button3);// "Y"/"Triangle"
    Gamepad_Downed[4] = Input.GetKey(KeyCode.Joystick1Button4);//"Left_Bumper"
    Gamepad_Downed[5] = Input.GetKey(KeyCode.Joystick1Button5);//"Right_Bumper"
    Gamepad_Downed[6] = Input.GetKey(KeyCode.Joystick1Button6);//"Back"
    Gamepad_Downed[7] = Input.GetKey(KeyCode.Joystick1Button7);//"Start"
    Gamepad_Downed[8] = Input.GetKey(KeyCode.Joystick1Button8);//"LST_Press"
    Gamepad_Downed[9] = Input.GetKey(KeyCode.Joystick1Button9);//"RST_Press"
    Gamepad_Downed[10] = Input.GetKey(KeyCode.Joystick1Button10);//PS4_кнопка тачпада в центре
    Gamepad_Downed[11] = Input.GetKey(KeyCode.Joystick1Button11);
    Gamepad_Downed[12] = Input.GetKey(KeyCode.Joystick1Button12);
    Gamepad_Downed[13] = Input.GetKey(KeyCode.Joystick1Button13);
    Gamepad_Downed[14] = Input.GetKey(KeyCode.Joystick1Button14);
    Gamepad_Downed[15] = Input.GetKey(KeyCode.Joystick1Button15);
    Gamepad_Downed[16] = Input.GetKey(KeyCode.Joystick1Button16);
    Gamepad_Downed[17] = Input.GetKey(KeyCode.Joystick1Button17);
    Gamepad_Downed[18] = Input.GetKey(KeyCode.Joystick1Button18);
    Gamepad_Downed[19] = Input.GetKey(KeyCode.Joystick1Button19);

    Gamepad_Up[0] = Input.GetKeyUp(KeyCode.Joystick1Button0);// "A"/"Cross"
    Gamepad_Up[1] = Input.GetKeyUp(KeyCode.Joystick1Button1);// "B"/"Circle"
    Gamepad_Up[2] = Input.GetKeyUp(KeyCode.Joystick1Button2);// "X"/"Square"
    Gamepad_Up[3] = Input.GetKeyUp(KeyCode.Joystick1Button3);// "Y"/"Triangle"
    Gamepad_Up[4] = Input.GetKeyUp(KeyCode.Joystick1Button4);//"Left_Bumper"
    Gamepad_Up[5] = Input.GetKeyUp(KeyCode.Joystick1Button5);//"Right_Bumper"
    Gamepad_Up[6] = Input.GetKeyUp(KeyCode.Joystick1Button6);//"Back"
    Gamepad_Up[7] = Input.GetKeyUp(KeyCode.Joystick1Button7);//"Start"
    Gamepad_Up[8] = Input.GetKeyUp(KeyCode.Joystick1Button8);//"LST_Press"
    Gamepad_Up[9] = Input.GetKeyUp(KeyCode.Joystick1Button9);//"RST_Press"
    Gamepad_Up[10] = Input.GetKeyUp(KeyCode.Joystick1Button10);//PS4_кнопка тачпада в центре
    Gamepad_Up[11] = Input.GetKeyUp(KeyCode.Joystick1Button11);
    Gamepad_Up[12] = Input.GetKeyUp(KeyCode.Joystick1Button12);
    Gamepad_Up[13] = Input.GetKeyUp(KeyCode.Joystick1Button13);
    Gamepad_Up[14] = Input.GetKeyUp(KeyCode.Joystick1Button14);
    Gamepad_Up[15] = Input.GetKeyUp(KeyCode.Joystick1Button15);
    Gamepad_Up[16] = Input.GetKeyUp(KeyCode.Joystick1Button16);
    Gamepad_Up[17] = Input.GetKeyUp(KeyCode.Joystick1Button17);
    Gamepad_Up[18] = Input.GetKeyUp(KeyCode.Joystick1Button18);
    Gamepad_Up[19] = Input.GetKeyUp(KeyCode.Joystick1Button19);



    // The cursor object is active when a Link set exists and gamepad use is on.
    singletone.Gamepad_Cursor.SetActive(Link != null && UseGamepad.isOn);

    // Image visibility depends on the names from Input.GetJoystickNames, where a name longer than
    // one character counts as a connected pad.
    int joystickcount = Input.GetJoystickNames().Length;
    singletone.Gamepad_Cursor.transform.GetChild(0).GetComponent<Image>().enabled = singletone.Gamepad_Cursor.GetComponent<Image>().enabled = UseGamepad.isOn && joystickcount > 0 && Input.GetJoystickNames()[0].Length > 1 || (joystickcount > 1 && Input.GetJoystickNames()[1].Length > 1) || (joystickcount > 2 && Input.GetJoystickNames()[2].Length > 1);
    if (Gamepad_Cursor.activeSelf)
    {
      Gamepad_CheckConnect -= H_Core.TF;
      // Every 2 units of accumulated H_Core.TF, the image visibility is recomputed from the
      // joystick names.
      if (Gamepad_CheckConnect < 0)
      {
        bool b = Gamepad_Cursor.transform.GetChild(0).GetComponent<Image>().enabled = Gamepad_Cursor.GetComponent<Image>().enabled = joystickcount > 0 && Input.GetJoystickNames()[0].Length > 1 || (joystickcount > 1 && Input.GetJoystickNames()[1].Length > 1) || (joystickcount > 2 && Input.GetJoystickNames()[2].Length > 1);
        Gamepad_CheckConnect = 2;
      }


      // nearest and foundt are shared by all four direction blocks and the fallback below, so
      // within one frame the closest qualifying candidate across them wins.
      float nearest = 100000000f;
      Transform foundt = null;
      Vector2 curcursorpos = new Vector2(Gamepad_Cursor.transform.position.x, Gamepad_Cursor.transform.position.y);
      if (Link != null && Link.Length != 0)
      {
        #region NAV
        // gamepadMap[6] moves up. A candidate qualifies when it lies in the 90-degree cone above
        // the cursor (delt.y > |delt.x|) and more than √10 ≈ 3.16 units away, which excludes the
        // element under the cursor. Example: with the cursor at (0,0), an element at (10,40)
        // qualifies with squared distance 1700, while one at (50,30) does not.
        if (Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[6]])
        {
          // In link lists 5 and 8, the children of ItemsPredlog_LIST from index 1 on are also
          // candidates; child 0 is skipped.
          if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8)
            for (int i = 1; i < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; i++)
            {
              if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).gameObject.activeInHierarchy)
              {
                Vector2 selfp = new Vector2(ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).position.x, ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).position.y);
                Vector2 delt = selfp - curcursorpos;
                float dist2 = delt.sqrMagnitude;
                if (dist2 > 10f && dist2 < nearest && delt.y > Mathf.Abs(delt.x))
                {
                  nearest = dist2;
                  foundt = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i);
                }
              }
            }
          foreach (Transform t in Link)
          {
            // A Link entry is a candidate when it is active and is either an interactable Button,
            // Toggle or Slider, or any RectTransform without a Button or Slider component. Every
            // block uses this same test.
            if (t.gameObject.activeInHierarchy && ((t.GetComponent<Button>() != null && t.GetComponent<Button>().interactable) || (t.GetComponent<Toggle>() != null && t.GetComponent<Toggle>().interactable) || (t.GetComponent<Slider>() != null && t.GetComponent<Slider>().interactable) || ((t.GetComponent<RectTransform>() != null) && t.GetComponent<Button>() == null && t.GetComponent<Slider>() == null)))
            {
              Vector2 selfp = new Vector2(t.transform.position.x, t.transform.position.y);
              Vector2 delt = selfp - curcursorpos;
              float dist2 = delt.sqrMagnitude;
              if (dist2 > 10f && dist2 < nearest && delt.y > Mathf.Abs(delt.x))
              {
                nearest = dist2;
                foundt = t;
              }
            }
          }
        }
        // gamepadMap[7] moves down, using the mirrored cone -delt.y > |delt.x|.
        if (Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[7]])
        {
          if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8)
            for (int i = 1; i < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; i++)
            {
              if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).gameObject.activeInHierarchy)
              {
                Vector2 selfp = new Vector2(ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).position.x, ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).position.y);
                Vector2 delt = selfp - curcursorpos;
                float dist2 = delt.sqrMagnitude;
                if (dist2 > 10f && dist2 < nearest && -delt.y > Mathf.Abs(delt.x))
                {
                  nearest = dist2;
                  foundt = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i);
                }
              }
            }
          foreach (Transform t in Link)
          {
            if (t.gameObject.activeInHierarchy && ((t.GetComponent<Button>() != null && t.GetComponent<Button>().interactable) || (t.GetComponent<Toggle>() != null && t.GetComponent<Toggle>().interactable) || (t.GetComponent<Slider>() != null && t.GetComponent<Slider>().interactable) || ((t.GetComponent<RectTransform>() != null) && t.GetComponent<Button>() == null && t.GetComponent<Slider>() == null)))
            {
              Vector2 selfp = new Vector2(t.transform.position.x, t.transform.position.y);
              Vector2 delt = selfp - curcursorpos;
              float dist2 = delt.sqrMagnitude;
              if (dist2 > 10f && dist2 < nearest && -delt.y > Mathf.Abs(delt.x))
              {
                nearest = dist2;
                foundt = t;
              }
            }
          }
        }
        // gamepadMap[8] moves left, using -delt.x > |delt.y|.
        if (Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[8]])
        {
          if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8)
          {
            for (int i = 1; i < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; i++)
            {
              if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).gameObject.activeInHierarchy)
              {
                Vector2 selfp = new Vector2(ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).position.x, ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).position.y);
                Vector2 delt = selfp - curcursorpos;
                float dist2 = delt.sqrMagnitude;
                if (dist2 > 10f && dist2 < nearest && -delt.x > Mathf.Abs(delt.y))
                {
                  nearest = dist2;
                  foundt = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i);
                }
              }
            }
            // In lists 5 and 8, pressing left while the cursor's x is below -250 also pages the
            // list back; the right block pages forward past 250.
            if (Gamepad_Cursor.transform.position.x < -250)
              ConfigPanel.Singleton.Click_Prev(70f);
          }
          foreach (Transform t in Link)
          {
            if (t.gameObject.activeInHierarchy && ((t.GetComponent<Button>() != null && t.GetComponent<Button>().interactable) || (t.GetComponent<Toggle>() != null && t.GetComponent<Toggle>().interactable) || (t.GetComponent<Slider>() != null && t.GetComponent<Slider>().interactable) || ((t.GetComponent<RectTransform>() != null) && t.GetComponent<Button>() == null && t.GetComponent<Slider>() == null)))
            {
              Vector2 selfp = new Vector2(t.transform.position.x, t.transform.position.y);
              Vector2 delt = selfp - curcursorpos;
              float dist2 = delt.sqrMagnitude;
              if (dist2 > 10f && dist2 < nearest && -delt.x > Mathf.Abs(delt.y))
              {
                nearest = dist2;
                foundt = t;
              }
            }
          }
        }
        // gamepadMap[9] moves right, using delt.x > |delt.y|.
        if (Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[9]])
        {
          if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8)
          {
            for (int i = 1; i < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; i++)
            {
              if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).gameObject.activeInHierarchy)
              {
                Vector2 selfp = new Vector2(ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).position.x, ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).position.y);
                Vector2 delt = selfp - curcursorpos;
                float dist2 = delt.sqrMagnitude;
                if (dist2 > 10f && dist2 < nearest && delt.x > Mathf.Abs(delt.y))
                {
                  nearest = dist2;
                  foundt = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i);
                }
              }
            }
            if (Gamepad_Cursor.transform.position.x > 250)
              ConfigPanel.Singleton.Click_Next(70f);
          }
          foreach (Transform t in Link)
          {
            if (t.gameObject.activeInHierarchy && ((t.GetComponent<Button>() != null && t.GetComponent<Button>().interactable) || (t.GetComponent<Toggle>() != null && t.GetComponent<Toggle>().interactable) || (t.GetComponent<Slider>() != null && t.GetComponent<Slider>().interactable) || ((t.GetComponent<RectTransform>() != null) && t.GetComponent<Button>() == null && t.GetComponent<Slider>() == null)))
            {
              Vector2 selfp = new Vector2(t.transform.position.x, t.transform.position.y);
              Vector2 delt = selfp - curcursorpos;
              float dist2 = delt.sqrMagnitude;
              if (dist2 > 10f && dist2 < nearest && delt.x > Mathf.Abs(delt.y))
              {
                nearest = dist2;
                foundt = t;
              }
            }
          }
        }
        #endregion
        if (Link != null)
        {
          // Checks that the element under the cursor is still an active member of Link or of the
          // list. If it is not, this frame's directional pick is dropped and every under-cursor
          // reference is cleared, so the cursor re-snaps.
          bool underselected = false;
          foreach (Transform t in Link)
          {
            if (t.gameObject.activeInHierarchy && ((UnderCursorBtn != null && t == UnderCursorBtn.transform) || (UnderCursorRect != null && t == UnderCursorRect.transform) || (UnderCursorSli != null && t == UnderCursorSli.transform) || (UnderCursorTog != null && t == UnderCursorTog.transform)))
            {
              underselected = true;
              break;
            }
          }
          if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8)
            for (int i = 1; i < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; i++)
            {
              if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).gameObject.activeInHierarchy && ((UnderCursorBtn != null && ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i) == UnderCursorBtn.transform) || (UnderCursorRect != null && ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i) == UnderCursorRect.transform) || (UnderCursorSli != null && ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i) == UnderCursorSli.transform) || (UnderCursorTog != null && ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i) == UnderCursorTog.transform)))
              {
                underselected = true;
                break;
              }
            }

          if (!underselected)
          {
            foundt = null;
            nearest = 100000000f;
            UnderCursorBtn = null; // редкая ситуация случающаяся при переходе между меню - когда элемент в котором было курсор истек
            UnderCursorSli = null;
            UnderCursorRect = null;
            UnderCursorTog = null;
          }
        }


        // When nothing usable is under the cursor, it snaps to the nearest candidate in any
        // direction and at any distance. nearest is not reset here, so a directional pick from
        // this frame is replaced only by a closer one.
        if ((UnderCursorBtn == null || !UnderCursorBtn.interactable || !UnderCursorBtn.gameObject.activeInHierarchy) &&
                (UnderCursorSli == null || !UnderCursorSli.interactable || !UnderCursorSli.gameObject.activeInHierarchy) &&
                  (UnderCursorRect == null || !UnderCursorRect.gameObject.activeInHierarchy) &&
                    (UnderCursorTog == null || !UnderCursorTog.interactable || !UnderCursorTog.gameObject.activeInHierarchy))
        {
          #region ACTUAL FROM LIST
          if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8)
            for (int i = 1; i < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; i++)
            {
              if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).gameObject.activeInHierarchy)
              {
                Vector2 selfp = new Vector2(ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).position.x, ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i).position.y);
                Vector2 delt = selfp - curcursorpos;
                float dist2 = delt.sqrMagnitude;
                if (dist2 < nearest)
                {
                  nearest = dist2;
                  foundt = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i);
                }
              }
            }
          foreach (Transform t in Link)
          {
            if (t.gameObject.activeInHierarchy && ((t.GetComponent<Button>() != null && t.GetComponent<Button>().interactable) || (t.GetComponent<Toggle>() != null && t.GetComponent<Toggle>().interactable) || (t.GetComponent<Slider>() != null && t.GetComponent<Slider>().interactable) || ((t.GetComponent<RectTransform>() != null) && t.GetComponent<Button>() == null && t.GetComponent<Slider>() == null)))
            {
              Vector2 selfp = new Vector2(t.transform.position.x, t.transform.position.y);
              Vector2 delt = selfp - curcursorpos;
              float dist2 = delt.sqrMagnitude;
              if (dist2 < nearest)
              {
                nearest = dist2;
                foundt = t;
              }
            }
          }
          #endregion
        }

        // Moving the cursor re-derives the under-cursor references from the found element's
        // components. A ScrollRect is kept only when the element has no Button, Slider or Toggle.
        if (foundt != null)
        {
          Gamepad_Cursor.transform.position = foundt.position;
          if (foundt.GetComponent<Button>() != null)
            UnderCursorBtn = foundt.GetComponent<Button>();
          else
            UnderCursorBtn = null;
          if (foundt.GetComponent<Slider>() != null)
            UnderCursorSli = foundt.GetComponent<Slider>();
          else
            UnderCursorSli = null;
          if (foundt.GetComponent<Toggle>() != null)
            UnderCursorTog = foundt.GetComponent<Toggle>();
          else
            UnderCursorTog = null;
          if (UnderCursorBtn == null && UnderCursorSli == null && UnderCursorTog == null && foundt.GetComponent<ScrollRect>() != null)
            UnderCursorRect = foundt.GetComponent<ScrollRect>();
          else
            UnderCursorRect = null;
        }
        // Activation fires on release of gamepadMap[3]. A button is invoked through onClick and
        // its EventTrigger, if any, gets click and pointer-up with null event data; a toggle
        // flips, and a slider steps down by 14% of its range.
        if (Gamepad_Up[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[3]])//кнопка Y активации
        {
          if (UnderCursorBtn != null)
          {
            // Consumes the flag set when slot 3 was remapped, skipping this one click.
            if (BlockAfterListen)
              BlockAfterListen = false;
            else
            {
              UnderCursorBtn.onClick.Invoke();
              if (UnderCursorBtn.GetComponent<UnityEngine.EventSystems.EventTrigger>() != null)
                UnderCursorBtn.GetComponent<UnityEngine.EventSystems.EventTrigger>().OnPointerClick(null);
              if (UnderCursorBtn.GetComponent<UnityEngine.EventSystems.EventTrigger>() != null)
                UnderCursorBtn.GetComponent<UnityEngine.EventSystems.EventTrigger>().OnPointerUp(null);
            }
          }
          if (UnderCursorTog != null)
          {
            UnderCursorTog.isOn = !UnderCursorTog.isOn;
            if (UnderCursorTog.GetComponent<UnityEngine.EventSystems.EventTrigger>() != null)
              UnderCursorTog.GetComponent<UnityEngine.EventSystems.EventTrigger>().OnPointerClick(null);
          }
          if (UnderCursorSli != null)
          {
            // Example: on a 0..10 range, value 5 becomes 3.6; Slider clamps any result that falls
            // outside its range.
            UnderCursorSli.value -= (UnderCursorSli.maxValue - UnderCursorSli.minValue) * 0.14f;
            if (UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger>() != null)
              UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger>().OnPointerClick(null);
            if (UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger>() != null)
              UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger>().OnPointerUp(null);
          }
        }
        // Release of gamepadMap[5] steps a slider up by the same 14%, so 5 becomes 6.4 on a 0..10
        // range.
        if (Gamepad_Up[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[5]])//кнопка RB инкремента
        {
          if (UnderCursorSli != null)
          {
            UnderCursorSli.value += (UnderCursorSli.maxValue - UnderCursorSli.minValue) * 0.14f;
            if (UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger>() != null)
              UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger>().OnPointerClick(null);
            if (UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger>() != null)
              UnderCursorSli.GetComponent<UnityEngine.EventSystems.EventTrigger>().OnPointerUp(null);
          }
        }
        // Holding gamepadMap[3] over a ScrollRect moves its content up by 300 per unit of
        // H_Core.TF. The target is the first child's first child when one exists, and the first
        // child otherwise.
        if (Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[3]])//кнопка Y активации DONW
        {
          if (UnderCursorRect != null)
          {
            if(UnderCursorRect.transform.GetChild(0).childCount > 0)
              UnderCursorRect.transform.GetChild(0).GetChild(0).localPosition += new Vector3(0f, 300f, 0f) * H_Core.TF;
            else
              UnderCursorRect.transform.GetChild(0).localPosition += new Vector3(0f, 300f, 0f) * H_Core.TF;
          }
        }
        // Holding gamepadMap[5] moves the same target down at the same rate.
        if (Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[5]])//кнопка RB инкремента DONW
        {
          if (UnderCursorRect != null)
          {
            if (UnderCursorRect.transform.GetChild(0).childCount > 0)
              UnderCursorRect.transform.GetChild(0).GetChild(0).localPosition -= new Vector3(0f, 300f, 0f) * H_Core.TF;
            else
              UnderCursorRect.transform.GetChild(0).localPosition -= new Vector3(0f, 300f, 0f) * H_Core.TF;
          }
        }
      }
    }
  }

  /// <summary>
  /// Press point of the pending first tap, compared with the second press in LateUpdate.
  /// </summary>
  public static Vector2 DblTapFirst;
  public static bool DoubleClickTap = false;
  public static bool DoubleClick_catch = false;
  /// <summary>
  /// Remaining double-tap window; at or below zero, the next press starts a new first tap.
  /// </summary>
  public static float dbltaptimer = 0;
  public static float dbltaptimer_checkOff = 0;

  public static bool OverGuiByIndex(int index)
  {
    return EventSystem.current.IsPointerOverGameObjectCP(index);
  }
  /// <summary>
  /// OnGui is set on press frames only, while OverGui is refreshed every LateUpdate.
  /// </summary>
  public static bool OnGui = false;
  public static bool OverGui = false;
  /// <summary>
  /// Per-slot pointer state for slots 0 and 1, rebuilt in LateUpdate; positions are in coord's
  /// width-normalized units.
  /// </summary>
  static Vector2[] prevframe = new Vector2[2];
  public static bool[] Down = new bool[2];
  public static bool[] Up = new bool[2];
  public static bool[] Downed = new bool[2];
  public static bool[] Click = new bool[2];
  public static bool[] Moving = new bool[2];
  /// <summary>
  /// World points where the pointer ray meets intersPlane, updated on press and hold frames.
  /// </summary>
  public static Vector3[] PlaneIntersect = new Vector3[2];
  public static Vector2 MMcoord;
  public static Vector2 MMcoordRAW;
  public static Vector2 Mouse_Move_delta;
  public static Vector2[] coord = new Vector2[2];
  public static Vector2[] start = new Vector2[2];
  public static Vector2[] final = new Vector2[2];
  public static Vector2[] delta = new Vector2[2];
  public static Vector2[] Frame_delta = new Vector2[2];
  public Texture2D CursorTex;
  public Texture2D CursorTexScaled;
  public static bool HideCursor = false;

  private static float RememberTouchesDst = 0;

  /// <summary>
  /// Offset of intersPlane along its normal: the z position when VerticalPlane is set, and the y
  /// position otherwise.
  /// </summary>
  public float PlaneIntersectHeight;
  public bool VerticalPlane;
  static Plane intersPlane;
  /// <summary>
  /// 1 / Screen.width, recomputed at the start of each LateUpdate.
  /// </summary>
  public static float DivMultiplayer;
  public static bool IsDex = false;
}
