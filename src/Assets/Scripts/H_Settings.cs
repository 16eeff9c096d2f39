/*
 * Backs the settings menu: OnSettingsOpenned copies SavesManager.Instance.Settings into the
 * toggles and sliders, and each UI callback writes one value back into that same settings object,
 * often also pushing it to the engine, camera or audio right away. Start builds a static list of
 * up to eight screen resolutions that the resolution toggles and SetResolution index into. Key
 * rebinding runs through ListenKey, which turns the component on so Update can catch the next key.
 * ResetProgress deletes the land saves and reloads core state after a confirmation and a black
 * screen.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

public class H_Settings : MonoBehaviour {
    public GameObject SettingsWindow;
    public GameObject agreementButton;
    /// <summary>
    /// Set only by the list branch of SetResolution(int); choosing the fullscreen toggle leaves it
    /// untouched.
    /// </summary>
    int currentResolutionNumber;
    [SerializeField]
    Toggle TV3D_render;

    [SerializeField]
    Slider Snd, Mus, Cam, CamCinemat, MapSpd, EyeDst, AddDepth, UIsize;
    [SerializeField]
    Toggle	Wheel, InvX, InvY, InvZoom, Autoshoot, ClickToSwim,
            CamFallow, TouchCntrl, LockCursorInWindow, Lighting, ShadowsLanding;

    [SerializeField]
    GameObject WheelInGame, waterTitle;

    [SerializeField]
    Toggle[] WaterQ;

    [SerializeField]
    Toggle[] Difficult;

    /// <summary>
    /// Indexed by OnChangedWaterQuality, where levels 0, 1 and 2 read entries 0, 1 and 1, so at
    /// least two names are needed.
    /// </summary>
    public string[] oceanPresetNames;


	public GameObject ResetSaves_btn;

    public static int WaterQualityVariantsCount()
    {
        // if a GameObject hasn't been activated, its MonoBehaviours Awake or Start function will never be executed so in case that menu has never opened
        // this array would still be empty
        if(singletone == null || singletone.oceanPresetNames == null || singletone.oceanPresetNames.Length == 0)
        {
            return 3;
        }
        return singletone.oceanPresetNames.Length;
    }

    public int GetCurrentResolution()
    {
        return currentResolutionNumber;
    }

    public void OnSettingsOpenned() {
        var settings = SavesManager.Instance.Settings;

        //set localization
        for (int i = 0; i < Lang.Length; i++) {
            Lang[i].isOn= (settings.lang == i);
		}


        // Values between the thresholds, such as 0.8 or 1.2, leave all three difficulty toggles
        // off, and the middle one needs exactly 1.
        Difficult[0].isOn = settings.difficulty <= 0.65f;
        Difficult[1].isOn = settings.difficulty == 1f;
        Difficult[2].isOn = settings.difficulty >= 1.35f;

        Wheel.isOn = WheelInGame.activeSelf;

        Cam.value = settings.mainCameraSensitivity;
        CamCinemat.value = settings.cinematicCameraDuration;
        MapSpd.value = settings.mapTimeSpeed;
        Mus.value = settings.musicVolume;
        Snd.value = settings.soundVolume;
        LockCursorInWindow.isOn = settings.lockCursorInWindow;
        Autoshoot.isOn = settings.autoshoot;
        CamFallow.isOn = settings.cameraFollow;
        ClickToSwim.isOn = settings.clickToSwim;

        InvX.isOn = settings.invertedX;
        InvY.isOn = settings.invertedY;
        InvZoom.isOn = settings.invertedZoom;

        TouchCntrl.isOn = settings.touchControls;
        Wheel.isOn = settings.wheelEnabled;
        Lighting.isOn = settings.lightnings;
        ShadowsLanding.isOn = settings.shadowsOnLand;
        TV3D_render.isOn = settings.TV3DRender;
        EyeDst.value = settings.eyeDistance;
        // The eye-distance and depth sliders are usable only while 3D rendering is on, the same
        // rule SetTV3D_render applies when the toggle changes.
        EyeDst.interactable = settings.TV3DRender;
        AddDepth.value = settings.addDepth;
        AddDepth.interactable = settings.TV3DRender;

        for (int i = 0; i < WaterQ.Length; i++)
        {
            WaterQ[i].isOn = (i == settings.GraphicsQuality);
        }

        //GUI SIZE
        UIsize.value = settings.UISize;

        // Only 0, 2 and 4 samples map to a toggle; any other anti-aliasing level leaves the AA
        // toggles as they were.
        switch (QualitySettings.antiAliasing) {
            case 0:
                AA[0].isOn = true;
            break;

            case 2:
                AA[1].isOn = true;
            break;

            case 4:
                AA[2].isOn = true;
            break;
        }

        // The land-shadows option is shown only when either DLC flag is set.
        ShadowsLanding.gameObject.SetActive(H_Core.DLC_LANDING || H_Core.DLC_CHINE);
    }

    public void SetTV3D_render() {
        SavesManager.Instance.Settings.TV3DRender = TV3D_render.isOn;
        // Stereo rendering and the vertical split follow the same toggle, and the current camera,
        // if there is one, is reset so it picks up the new flags.
        H_camera.Stereo3D = TV3D_render.isOn;
        H_camera.Stereo3D_splitVertical = TV3D_render.isOn;
        if(H_camera.CurCamera != null) {
            H_camera.CurCamera.ResetStereo3D();
        }
        EyeDst.interactable = TV3D_render.isOn;
        AddDepth.interactable = TV3D_render.isOn;
    }

    public void OnUIsizeChanged() {
        // The slider's float is truncated to an int, so 2.7 becomes 2, before H_UI_Resizer is
        // called.
        SavesManager.Instance.Settings.UISize = (int)UIsize.value;
        H_UI_Resizer.singletone.CallFixedUpdate();
    }

	public void OnEyeDistanceChanged(float value){
        SavesManager.Instance.Settings.eyeDistance = value;
        H_camera.Stereo3D_eyeDst = value;
        if(H_camera.CurCamera != null) {
            H_camera.CurCamera.Set3Dsettings();
        }
    }

    public void SetLightnings(bool value) {
        SavesManager.Instance.Settings.lightnings = value;
    }

    public void SetShadowsOnLand(bool value) {
        SavesManager.Instance.Settings.shadowsOnLand = value;
    }


	public void OnAddDepthChanged(float value){
        SavesManager.Instance.Settings.addDepth = value;
        H_camera.Stereo3D_depth = value;
        if(H_camera.CurCamera != null) {
            H_camera.CurCamera.Set3Dsettings();
        }
    }


	public void SetCamFallow(bool value){
        SavesManager.Instance.Settings.cameraFollow = value;

    }

    public void SetAutoshoot(bool value)
    {
        SavesManager.Instance.Settings.autoshoot = value;

    }

    public void SetMouseSwim(bool value) {
        SavesManager.Instance.Settings.clickToSwim = value;
    }


    public void SetTouchControl(bool value) {
        SavesManager.Instance.Settings.touchControls = value;
    }

    public void SetAA(int aa) {
        SavesManager.Instance.Settings.antiAliasing = aa;
        // Both the saved value and the live QualitySettings value are written, so the change
        // applies at once.
        QualitySettings.antiAliasing = aa;
    }
	public void SetInvX(bool value){
        SavesManager.Instance.Settings.invertedX = value;

    }
	public void SetInvY(bool value){
        SavesManager.Instance.Settings.invertedY = value;
    }

    public void SetDifficulty(float diff) {
        SavesManager.Instance.Settings.difficulty = diff;
    }

	public void SetWheel(bool value){
        SavesManager.Instance.Settings.wheelEnabled = value;
        WheelInGame.SetActive(value);
    }
    public void SetInvZoom(bool value){
        SavesManager.Instance.Settings.invertedZoom = value;
    }

	public void SetCamSens(float value){
        SavesManager.Instance.Settings.mainCameraSensitivity = value;
    }

	public void SetCamCinemat(float value){
        SavesManager.Instance.Settings.cinematicCameraDuration = value;
    }

	public void SetMapSpeed(float value){
        SavesManager.Instance.Settings.mapTimeSpeed = value;
    }

    public void SetGlobalVolumeGame(float value) {
        SavesManager.Instance.Settings.soundVolume = value;
        // AudioListener.volume scales every source, but H_Sound_Music sets ignoreListenerVolume on
        // the music tracks it starts, so this slider leaves those tracks alone.
        AudioListener.volume = value;
    }

    public float GetGlobalVolumeGame()
    {
        return SavesManager.Instance.Settings.soundVolume;
    }

	public void SetLockCursor(bool value) {
        SavesManager.Instance.Settings.lockCursorInWindow = value;

        // When enabling, only an unlocked cursor is moved to Confined, and a Locked cursor is left
        // alone; when disabling, only a Confined cursor is released to None.
        if (value) {
            if (Cursor.lockState == CursorLockMode.None) {

                Cursor.lockState = CursorLockMode.None;
                Cursor.lockState = CursorLockMode.Confined;

            }
        } else {
            if (Cursor.lockState == CursorLockMode.Confined) {

                Cursor.lockState = CursorLockMode.None;

            }
        }
    }

    public void SetGlobalVolumeMusic(float value) {
        SavesManager.Instance.Settings.musicVolume = value;

        // Only tracks that are playing get the new volume at once; H_Sound_Music.Update also fades
        // the selected track toward musicVolume on later frames.
        if(H_Sound_Music.singletone != null) {
            for(int i = 0; i < H_Sound_Music.singletone.AllTracks.Length; i++) {
                if(H_Sound_Music.singletone.AllTracks[i].isPlaying) {
                    H_Sound_Music.singletone.AllTracks[i].volume = value;
                }
            }
        }
    }

    public float GetGlobalVolumeMusic()
    {
        return SavesManager.Instance.Settings.musicVolume;
    }

    public void CloseSettings() {
        // The setters above only assign to SavesManager.Instance.Settings, plus any live engine
        // value they touch; closing the menu is where H_Core.GLOBAL_SAVE is requested.
        H_Core.GLOBAL_SAVE(true, false, false, false);
    }

    public Toggle[] AA;
	public Toggle[] Lang;
    public Toggle[] Resol;

    public GameObject LangLabel;

    /// <summary>
    /// Index into KeyTitle and Settings.keys of the binding being captured; -1 means no capture is
    /// in progress.
    /// </summary>
    int listenKey = -1;

    public void ListenKey(int index) {
        listenKey = index;
        KeyTitle[listenKey].text = "?";
        // Turning the component on lets Update run and wait for a key; Update turns it off again
        // when the capture ends.
        enabled = true;
    }

    public AudioClip SoundTest;

    public void PlaySoundTest() {
        H_Sound_Music.PlayClipAt(SoundTest, Vector3.zero, 1f, 3f, 25f);
    }

    public Text[] KeyTitle;


    public void ResetSaves() {
        H_Message.ShowMessage("reset_question", "yes", "no", ConfirmReset);
    }

    void ConfirmReset(int button) {
        // Button 0 is the confirm choice; any other button does nothing here.
        switch (button) {
        case 0: //yes


                InGameEventManager.SendEvent(InGameEvents.OnResetProgress);

                // The reset itself runs later as the black-screen callback, not here.
                H_blackScreen.CallBlackScreen(ResetProgress);
                break;
        }
    }

    void ResetProgress()
    {
        SaveLoadUtils.isDisabledSave = false;
        Events.isDisabledEvents = true;

        Analytics.singletone.EventProgressReset();

        GUIWindowsController.Instance.CloseAndPop();
        
        string[] saveFileNames = { "land1.save", "land2.save", "land3.save" };
        // Files that don't exist are skipped, so a reset with no land saves yet never calls
        // Delete.
        foreach (string savedName in saveFileNames)
        {
            string fullPath = SaveLoadUtils.GetPersistentFilePath(savedName, null);
            if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }
        }

        // These calls come after the deletions, so none of the three land files is on disk when
        // they run.
        H_Core.STRICT_LOAD_INSTANT(false, true, false, false);
        H_Core.GLOBAL_SAVE(true, false, false, false);
        H_Core.GLOBAL_LOAD(false, false, false, false);

        // The player's ship is returned to a clean state: combat and debuff flags are cleared,
        // each HP value is set to its maximum, and the damage view is then refreshed to match.
        T_Core.MyShip.DEFEATED = false;
        T_Core.MyShip.ESC_SURREND = false;
        T_Core.MyShip.debuf_P_slow = false;
        T_Core.MyShip.debuf_C_reload = false;
        T_Core.MyShip.debuf_P_freez = false;
        T_Core.MyShip.case_HP.Set(T_Core.MyShip.Max_HP_case.Get());
        T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());
        T_Core.MyShip.parus_HP.Set(T_Core.MyShip.Max_HP_parus.Get());
        T_Core.MyShip.RefreshShipDamageView();

        Explore.Singletone.ResetCharacter();
        mainCam.Pan_As_Align_To_Object = Auto_camera.singletone.transform;

        Escape_key esk = NEW_UI_aditional.singletne.PauseBt.GetComponentInChildren<Escape_key>();

        if (esk != null)
        {
            esk.enabled = true;
        }

        // The tutorial is offered again only if the profile shows it was never asked.
        if (!SavesManager.Profile.tutorialAsked)
        {
            H_Core.RunTutorial();
        }
    }

    public H_camera zoomCam, mainCam;

    public void SetMouseMoveCam() {
            // Mouse-driven rotation is switched off globally and on both the zoom and main
            // cameras, then the cursor is shown and its lock state reapplied.
            H_input.MouseMoveCam_ON = false;
            zoomCam.Rot_By_MouseMove = false;
            zoomCam.Rot_By_MouseMove_lock_cursor = false;
            mainCam.Rot_By_MouseMove = false;
            mainCam.Rot_By_MouseMove_lock_cursor = false;
            H_input.Show_Cursor();
            H_input.SetCursorLockState();
    }

    public H_camera cam_main, cam_zoom, cam_map;

    public void OnChangedWaterQuality(int level)
    {
        SavesManager.Instance.Settings.GraphicsQuality = level;
        // Level 2 shares preset 1: level 0 loads oceanPresetNames[0], and levels 1 and 2 both load
        // oceanPresetNames[1], while Settings.GraphicsQuality still keeps 2.
        var qualityParam = SavesManager.Instance.Settings.GraphicsQuality;
        if (qualityParam == 2)
        {
            qualityParam = 1;
        }

        presetLoader.loadPreset(Ocean.Singleton, oceanPresetNames[qualityParam], true, true);

        InGameEventManager.SendEvent(InGameEvents.OnOceanQualityChanged);

        // vSync is forced to 1 after every water-quality change.
        if(QualitySettings.vSyncCount != 1)
        {
            QualitySettings.vSyncCount = 1;
        }
    }

    /// <summary>
    /// Shared by all instances and filled in Start; slots never filled stay 0, so GetResolution on
    /// them returns (0, 0).
    /// </summary>
    static int Resolution_Count = 0;
    public static int[] Resolution_List_W = new int[8];
    public static int[] Resolution_List_H = new int[8];

    public static int ResoultionCount {
        get {
            return Resolution_Count;
        }
    }

    public static Vector2 GetResolution(int i) {
        return new Vector2(Resolution_List_W[i], Resolution_List_H[i]);
    }

    public void SetLanguage(int langIndex) {
        H_Localization.SetLang((GameLanguage)langIndex);
    }

    public void SetResolution(int number) {

        // Index 8 is the fullscreen toggle, not a resolution: the current size is kept and that
        // toggle's state becomes the fullscreen flag.
        if (number == 8) {
            Screen.SetResolution(Screen.width, Screen.height, Resol[8].isOn);
        } else {
            currentResolutionNumber = number;
            Screen.SetResolution(Resolution_List_W[number], Resolution_List_H[number], Screen.fullScreen);
        }
    }
    public void SetResolution(int number, bool showConfirmation = false) {

        // The index is stored under SelectedResolutionKey only when the change is applied, so
        // revert puts the mobile slider back on the last applied index, or 0 if none was stored.
        Action changeResolution = () => {
            Screen.SetResolution(Resolution_List_W[number], Resolution_List_H[number], Screen.fullScreen);
            PlayerPrefs.SetInt(SelectedResolutionKey, number);
        };

        Action revert = () => {
            Settings_mobile.singletone.Resolution.value = PlayerPrefs.GetInt(SelectedResolutionKey, 0);
        };

        if (showConfirmation) {
            H_Message.ShowMessage("resolution_change", "yes", "no", changeResolution, revert, null);
        } else {
            changeResolution();
        }
    }

    public void ResetSettingsState() {
        // The last toggle, the fullscreen one, is skipped; toggles whose slot has width 0 are
        // disabled, and any whose size matches the current screen is turned on.
        for (int i = 0; i < Resol.Length - 1; i++) {
            if (Resolution_List_W[i] == Screen.width && Resolution_List_H[i] == Screen.height) {
                Resol[i].isOn = true;
            }
            Resol[i].enabled = Resolution_List_W[i] != 0;
        }
    }

    void Start()
    {
        Destroy(agreementButton);

        NewControlling.singletone.LeftBg.gameObject.SetActive(false);
        NewControlling.singletone.RightBg.gameObject.SetActive(false);

        // All toggles start hidden, and only the fullscreen toggle and the ones that receive a
        // resolution below are shown again.
        for(int i = 0; i < Resol.Length; i++) {
            Resol[i].gameObject.SetActive(false);
        }
        Resol[8].gameObject.SetActive(true);
        Resol[8].isOn = Screen.fullScreen;

        Resolution[] res = Screen.resolutions;
        Resolution_Count = 0;
        // Walks Screen.resolutions from the end, keeps sizes of at least 1024x600, skips a size
        // equal to the one just added, and stops at eight. For example, [1280x720, 1920x1080,
        // 1920x1080] gives 1920x1080 and then 1280x720.
        for (int i = res.Length - 1; i >= 0; i--) {
            if (Resolution_Count > 0 && res[i].width == Resolution_List_W[Resolution_Count - 1] && res[i].height == Resolution_List_H[Resolution_Count - 1]) {
                continue;
            }
            if (res[i].width >= 1024 && res[i].height >= 600) {
                Resolution_List_W[Resolution_Count] = res[i].width;
                Resolution_List_H[Resolution_Count] = res[i].height;

                Resol[Resolution_Count].gameObject.SetActive(true);

                Resolution_Count++;
                if (Resolution_Count == 8) {
                    break;
                }
            }
        }

        for (int i = 0; i < Resol.Length - 1; i++) {
            // Labels are written for every slot, so unfilled ones read "0 x 0", but those toggles
            // stay hidden.
            Resol[i].transform.GetChild(1).GetComponent<Text>().text = Resolution_List_W[i].ToString() + " x " + Resolution_List_H[i].ToString();
        }

    }

    public const string SelectedResolutionKey = "resolSelected";

    void Awake()
    {
        // WaterQualityVariantsCount reads this static, which stays null until this object has
        // awakened.
        singletone = this;
    }

    /// <returns>Code of first pressed key.</returns>
    KeyCode FetchKey() {
        // Scans integer codes from 0 up to the number of KeyCode names, then 350 to 428; a key
        // found in the second range replaces one from the first. Returns 0 (KeyCode.None) when
        // nothing is held, and Update treats that as a signal to keep waiting.
        int len = Enum.GetNames(typeof(KeyCode)).Length;
        KeyCode code = 0;

        //Main keyboard keys
        for (int i = 0; i < len; i++) {
            if (Input.GetKey((KeyCode)i)) {
                code = (KeyCode)i;
                break;
            }
        }
        //Joystick buttons
        for (int i = 350; i < 429; i++) {
            if (Input.GetKey((KeyCode)i)) {
                code = (KeyCode)i;
                break;
            }
        }

        return code;
    }

    void Update()
    {
        if (listenKey != -1) {
            // Return and Escape are checked first, so they cancel the capture and restore the old
            // label instead of being bound.
            if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Escape)) {
                KeyTitle[listenKey].text = SavesManager.Instance.Settings.keys[listenKey].ToString();
                listenKey = -1;
                enabled = false;
            }
            else {
                KeyCode key = FetchKey();
                if (key != 0) {
                    // The new key goes straight into Settings.keys, with no other confirmation
                    // step.
                    SavesManager.Instance.Settings.keys[listenKey] = key;
                    KeyTitle[listenKey].text = key.ToString();
                    listenKey = -1;
                    enabled = false;
                }
            }
        }
    }

    public void ShowControlls() {
        KeyCode[] cont = SavesManager.Instance.Settings.keys;

        for (int i = 0; i < cont.Length; i++) {
            // KeyTitle must hold at least as many labels as Settings.keys has entries.
            KeyTitle[i].text = ((KeyCode)cont[i]).ToString();
        }

        H_input.singletone.UpdateGamepadTitles(SavesManager.Instance.Settings.gamepadMap);
    }

    public void SaveControls(bool save) {

        // Only stops any pending capture; bindings that Update has already written stay as they
        // are.
        listenKey = -1;
        enabled = false;
    }

    public void SetVisResetSaves() {
        ResetSaves_btn.SetActive(true);
    }
    public static H_Settings singletone;
}
