using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class H_Core : MonoBehaviour
{
    public static bool isApplicationQuitting = false;

    [SerializeField]
    private GameObject cheatsPanel;
    [SerializeField]
    private GameObject cheatsPanelDlc;
    [SerializeField]
    private GameObject cheatsBtnDlc;
    [SerializeField]
    private GameObject cheatsBtnArena;

    public Texture TelegraphNormal;
    public Texture TelegraphHide;
    public static bool IsLogoSceneFinished;
    public static H_Core Singletoon;
    public GameObject TutorialGAMEOBJECT;
    public GameObject WheelGAMEOBJECT;
    public static float ScreenAspectRatio
    {
        get
        {
            return Screen.width / (float)Screen.height;
        }
    }

    public static bool IsIphoneX
    {
        get
        {
#if UNITY_IPHONE
            //1125x2436
            Debug.Log("Screen.height " + Screen.height + " s.width " + Screen.width + " aspect " + Screen.width / (float)Screen.height);
            bool w = Screen.width == 1125 && Screen.height == 2436;
            Resolution resol = new Resolution();
            resol = Screen.currentResolution;
            bool w2 = resol.width == 1125 && resol.height == 2436;
            bool w3 = Screen.width / (float)Screen.height > 2.0f;
            return w || w2 || w3;
#else
            return false;
#endif
        }
    }

    public static void GetReplaceChar()
    {
        string test = "12.2455";
        string qwe = "12,2456";

        float f;
        if (float.TryParse(test, out f) && f < 13)
        {
            H_Core.rep_it = ',';
            H_Core.rep_on = '.';
        }

        if (float.TryParse(qwe, out f) && f < 13)
        {
            H_Core.rep_it = '.';
            H_Core.rep_on = ',';
        }

        Log.OutDebug("replace " + H_Core.rep_it + " on " + H_Core.rep_on);
    }

    public static event Action UserSlowMoChanged = delegate { };
    public static  char rep_it = ',';
    public static  char rep_on = '.';

    public static bool DEV_MODE = false;
    public static bool DLC_LANDING = false;
    public static bool DLC_CHINE = false;
    public static bool DLC_TOWN = false;
    public static bool tutorSkiped = false;

    public static bool Main_Gameplay = false;

    public static bool Pause = false;
    public static float TF = 0.017f;
    static float PrevTime = 0f;
    static float sessionTime = 0f; // Время сессии

    public static float SessionTime
    {
        get
        {
            return sessionTime;
        }
    }

    static float SystemSlowMo = 1f;
    public static float UserSlowMo = 1f;
    public static bool WasHack = true;
    public static bool decreaseXPonStart = false;

    public static bool lowMemoryDetected = false;

    public static float save_culldown_1sec = 0f;
    public static float cloudSaveCooldown = 0f;

    public delegate void H_delegate();
    public static void SetSlowMo(float TargetTimeScale)
    {
        UserSlowMo = TargetTimeScale;
        UserSlowMoChanged();
        InGameEventManager.SendEvent(InGameEvents.OnSpeedUpToogle);
    }

    public static void DisableTimeScale()
    {
        SetSlowMo(1f);
        Pause = false;
    }

    public void SetSlowMo_nonstatc(float TargetTimeScale)
    {
        SetSlowMo(TargetTimeScale);
    }

    // ПАУЗА
    public static void ToggleSlowMo()
    {
        Pause = !Pause;
    }

    //--------------------------СБРОС ТУТОРИАЛА-------------------------
    public static void ResetTutor(bool resetAllTutor)
    {

        H_Core.decreaseXPonStart = true; // сброс этого, когда туториал прошел обратно на true
        
        Vector3 v;
        NewGlobalMap.singletone.ShipPointVirtual = v = new Vector3(-0.13f, 0, -0.13f);
        NewGlobalMap.singletone.ShipPoint.position = v;
        NewGlobalMap.singletone.MySelection.position = v;

        if (resetAllTutor)
        {
            SavesManager.Profile.tutorialFinished = false;
        }

        MapLoader.singletone.LOAD_MAP(0);
    }

    public void SaveOnNextFrame()
    {
        StartCoroutine(SaveOnNextFrameCoroutine());
    }

    IEnumerator SaveOnNextFrameCoroutine()
    {
        yield return null;
        GLOBAL_SAVE();
    }

    public static void GLOBAL_SAVE(bool save_settings = true, bool save_base = true, bool save_map = true, bool save_quests = true)
    {
        Log.Out(Log.Lvl.std, "GLOBAL_SAVE(" + save_settings + "," + save_base + "," + save_map + "," + save_quests + ")");
        SaveLoadUtils.Save(save_settings, save_base, save_map, save_quests);
    }

    public static void STRICT_LOAD(bool LoadTutor, bool LoadReset, bool resetAllTutor = true)
    {
        H_blackScreen.CallBlackScreen(() => STRICT_LOAD_INSTANT(LoadTutor, LoadReset, resetAllTutor));
    }
    
    //----------------------------ЗАГРУЖАЕМ ПРОГРЕСС ТУТОРИАЛА------------------------
    public static void STRICT_LOAD_INSTANT(bool LoadTutor, bool LoadReset, bool resetAllTutor = true, bool callFromCloudLoad = false)
    {
        Log.Out(Log.Lvl.std, "STRICT_LOAD_INSTANT(" + LoadTutor + ", " + LoadReset + ", " + resetAllTutor + ", " + callFromCloudLoad + ")");

        // Сбрасываем все возможные баги
        try
        {
            Events.Singletone.DisableAllFightBars();

            Events.Singletone.FightBAR_Delegate[0] = delegate { };
            Events.Singletone.FightBAR_Delegate[1] = delegate { };
            Events.Singletone.FightBAR_Delegate[2] = delegate { };
            Events.Singletone.FightBAR_DelegateAuto[0] = delegate { };
            Events.Singletone.FightBAR_DelegateAuto[1] = delegate { };
            Events.Singletone.FightBAR_DelegateAuto[2] = delegate { };

            NewGlobalMap.singletone.ClearOpenWorld();

            if (Main_Gameplay)
            {
                Pause = false;
                foreach (Cloth c_s in FindObjectsOfType(typeof(Cloth)))
                {
                    c_s.enabled = true;
                }
            }


            if (LoadReset)
            {
                int[] backup = SavesManager.Profile.achievements.MakeBackup();

                SaveDataProfile oldProfile = SavesManager.Profile;

                SavesManager.Instance.ResetEvents();
                SaveDataProfile profile = SavesManager.Instance.CreateProfile();
                profile.playerName = oldProfile.playerName;

                profile.achievements.RestoreBackup(backup);

                profile.purchases = oldProfile.purchases;
                profile.purchases.OnResetProgress();

                profile.analitics = oldProfile.analitics;

                profile.dlcLanding = H_Core.DLC_LANDING = oldProfile.dlcLanding || H_Core.DLC_LANDING;
                profile.dlcChine = H_Core.DLC_CHINE = oldProfile.dlcChine || H_Core.DLC_CHINE;
                profile.dlcTown = H_Core.DLC_TOWN = oldProfile.dlcTown || H_Core.DLC_TOWN;

                SavesManager.Instance.SetProfile(profile);

                GLOBAL_SAVE();
                SaveLoadUtils.DeleteMapFiles();
            }

            if (!callFromCloudLoad)
            {
                GLOBAL_LOAD(true, true, true, true);
            }

            if (Main_Gameplay)
            {
                MapLoader.singletone.LOAD_MAP(SavesManager.Profile.map.currentMapNumber);
            }

            if (LoadReset)
            {

                H_Settings.singletone.SettingsWindow.SetActive(false);
                H_Menu.singletone.Menu.SetActive(true);
                H_Menu.singletone.MM_ResumeOrPause(false);
                if (Main_Gameplay)
                {
                    H_Menu.singletone.Menu.SetActive(false);
                }
            }

            if (Main_Gameplay)
            {
                NEW_UI_aditional.singletne.UI_InfoBar.SetActive(true);
            }
            NewGlobalMap.AllowSpounLoot = true; // разрешаем дроп трюма
            NewGlobalMap.ClearMapTrack();
            NewGlobalMap.singletone.RefreshDate();
            NewGlobalMap.FallowShip = true; // НАСТАВЛЮ КАМЕРУ НА КОРАБЛЬ
            Events.LockFightInOpenWorld = 0f; // Блокирую бой в режиме карты

            PointOnMap.ClickedTown = false; // Кликнули по тауну, для настройки ui
            NewGlobalMap.AnyMapMovement = false; // Тип любое движение на карте, чтоб блочить управление

            Events.InTown = false;
            Events.InTown_serv_repair = false;
            Events.InTown_serv_reconfig = false;
            Events.InTown_serv_storage = false;
            Events.InTown_serv_market = false;
            Events.InTown_serv_OFFER = 1f;
            Events.InTown_SAVEINDEX = -1;
            Events.InTown_serv_tabern = false;

            if (Main_Gameplay && !NewGlobalMap.MapShowed)
            {

                if (H_input.MouseMoveCam_ON) // перевод из точки прохождения квеста в сам квест, из авторежима в ручное управление
                {
                    H_input.MouseMoveCam_ON = false;
                    H_Settings.singletone.zoomCam.Rot_By_MouseMove = false;
                    H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = false;
                    H_Settings.singletone.mainCam.Rot_By_MouseMove = false;
                    H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = false;
                    H_input.Show_Cursor();
                    H_input.SetCursorLockState();
                }

                NewControlling.SetZoom(false);
                H_camera.ChangeCamera("H_Camera_Map"); // запускаем режим карты

                NewGlobalMap.MapShowed = true;
                NewGlobalMap.MapTargetShowed = true;

                if (UnityEngine.Random.Range(0, 100) > 50)
                {
                    H_Sound_Music.playTrack(2);
                }
                else
                {
                    H_Sound_Music.playTrack(11);
                }

                T_Core.MyShip.GetComponent<Collider>().enabled = false;
                T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;

                NewGlobalMap.singletone.gameObject.SetActive(true);
                Explore.DestroySeaContent();                
            }
            
            if (Main_Gameplay)
            {
                ConfigPanel.Singleton.AvailableQwestsCounter.gameObject.SetActive(false);
                ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);

                Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false, "", "");
                NewGlobalMap.singletone.MySelection.position = NewGlobalMap.singletone.ShipPoint.position = new Vector3(NewGlobalMap.singletone.ShipPointVirtual.x, 0, NewGlobalMap.singletone.ShipPointVirtual.z);
                NewGlobalMap.OpenWrldLastCrd = NewGlobalMap.singletone.ShipPoint.position * NewGlobalMap.SCALE_COORD;

                T_Core.MyShip.transform.position = NewGlobalMap.OpenWrldLastCrd;
                Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false, "", "");
                Events.Singletone.Refresh_small_icons(null);
            }

            if(LoadReset)
            {
                //запишем, что всё сбросили
                GLOBAL_SAVE(false, true, false, false); // setting base map quests
            }
        }
        catch (Exception e)
        {
            Log.OutError("STRICT_LOAD_INSTANT failed: " + e);
        }
    }

    public static void GLOBAL_LOAD(bool load_settings = true, bool load_base = true, bool load_map = true, bool load_quests = true)
    {
        if (!IsLogoSceneFinished)
        {
            return;
        }
        SaveLoadUtils.Load(load_settings, load_base, load_map, load_quests);
    }

    private void Awake()
    {
        UnityRemoteSettings.CheckInited();

        Singletoon = this; // Для двух обращений в H_Input, пока что в рамках туториала

        // Разрешаю перки у всех слотов изначально
        for (int i = 0; i < ConfigPanel.Singleton.AllSlots_New.Length; i++)
        {
            ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot = true;
            for (int k = 0; k < ConfigPanel.Singleton.AllSlots_New.Length; k++)
            {
                if (ConfigPanel.Singleton.AllSlots_New[k].MyPerkLink_1 == ConfigPanel.Singleton.AllSlots_New[i].Auto_InedxNumber ||
                    ConfigPanel.Singleton.AllSlots_New[k].MyPerkLink_2 == ConfigPanel.Singleton.AllSlots_New[i].Auto_InedxNumber)
                {

                    if (ConfigPanel.Singleton.AllSlots_New[k].EquipType != AWE_global.SlotType.Officer_Abordage &&
                        ConfigPanel.Singleton.AllSlots_New[k].EquipType != AWE_global.SlotType.Officer_Canon &&
                        ConfigPanel.Singleton.AllSlots_New[k].EquipType != AWE_global.SlotType.Officer_Parus)
                    {
                        ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot = false;
                    }
                }
            }
        }

        
    }

    void Start()
    {
        Destroy(cheatsPanel);
        Destroy(cheatsBtnDlc);
        Destroy(cheatsPanelDlc);

        PrevTime = Time.realtimeSinceStartup;
        TF = 0.016f;
        IsLogoSceneFinished = true;

        // LOAD GLOBAL DATA
        GLOBAL_LOAD(true, true, false, true);

        H_Settings.singletone.OnChangedWaterQuality(SingletonMonoBehaviour<SavesManager>.Instance.Settings.GraphicsQuality);

        SavesManager.Profile.analitics.sessionNumber++;
        Log.Out(Log.Lvl.std, "session_num: " + SavesManager.Profile.analitics.sessionNumber);
        SavesManager.Profile.analitics.SetFullVerActionStartTime();
    }

    private void LateUpdate()
    {
        sessionTime += Time.unscaledDeltaTime;
        cloudSaveCooldown -= Time.unscaledDeltaTime;

        if (save_culldown_1sec > 0f)
        {
            save_culldown_1sec -= TF;

            if (save_culldown_1sec <= 0f)
            {
                H_InterfacePresetup.singletone.Loader.SetActive(false);
            }
        }

        TF = Time.realtimeSinceStartup - PrevTime;
        PrevTime = Time.realtimeSinceStartup;

        if (TF > 0.05f)
        {
            TF = 0.05f;
        }

        if (TF < 0.001f)
        {
            TF = 0.001f;
        }

        float PrevSlowMo = SystemSlowMo;

        SavesManager.Instance.Settings.timeInGame += TimeSpan.FromSeconds(Time.deltaTime);

        if (Pause)
        {
            SystemSlowMo = 0f;
            Time.timeScale = 0f; // Остановка слоумо
        }
        else
        {
            if (SystemSlowMo != UserSlowMo)
            {
                H_math.FadeTF(ref SystemSlowMo, UserSlowMo, 45f * Time.unscaledDeltaTime);
                Time.timeScale = SystemSlowMo;
            }


            if (SystemSlowMo != 1f) // Если в слоумо
            {
                if (PrevSlowMo != SystemSlowMo)
                {
                    foreach (AudioSource ms in FindObjectsOfType(typeof (AudioSource)))
                    {
                        if (ms != null && ms.transform.position != Vector3.zero)
                        {
                            ms.pitch = SystemSlowMo;
                        }
                    }
                }
            }

        }
    }

    // ОЛД
    void OnApplicationPause(bool pause)
    {
    }

    void OnApplicationFocus(bool focus)
    {
        AudioListener.pause = !focus;
    }


    bool wasPausedOnFocusLost = false;

    private void PauseOnFocusLost(bool focus)
    {
        if (!focus && H_Core.Pause)
        {
            wasPausedOnFocusLost = true;
            return;
        }

        if (focus && wasPausedOnFocusLost)
        {
            return;
        }

        wasPausedOnFocusLost = false;
        H_Menu.singletone.MM_ResumeOrPause(!focus);
    }

    public static Vector2 GetDefaultShipPosition(int mapNumber)
    {
        switch (mapNumber)
        {
            case -1:
                return new Vector2(0.13f, -0.26f);
            case 0:
                return new Vector2(-0.09529f, -0.3725f);
            case 1:
                return new Vector2(-2.07f, -0.36f);
            case 2:
                return new Vector2(0.6837712f, -1.041618f);
            case 3:
                return new Vector2(2.1f, -0.08f);
            default:
                return Vector2.zero;
        }
    }

    /// <summary>
    /// Включаем квесты после отмены туториала
    /// </summary>
    public static void CheckQuestsActivation()
    {
        List<string> enabled_on_skip = new List<string>();
        List<string> disabled_on_skip = new List<string>();

        if (H_Core.DLC_LANDING)
        {
            enabled_on_skip.AddRange(
                new string[]
                {
                    "DLC_Land_INTO",
                    "DLC_Land_1",
                    "DLC_Land_2",
                    "DLC_Land_3",
                    "DLC_Land_4",
                    "DLC_Land_5",
                    "DLC_Land_6",
                    "DLC_Land_7",
                    "DLC_Land_8",
                    "DLC_Land_9",
                    "DLC_Land_10",
                    "DLC_Land_11",
                    "DLC_Land_12"
                }
            );
        }

        if (H_Core.DLC_CHINE)
        {
            enabled_on_skip.AddRange(new string[] {"LegPrinc"});
        }

        if (DLC_TOWN)
        {
            enabled_on_skip.AddRange(new string[] { "OurTown", "DLC_Town_VisitTown" });
            enabled_on_skip.AddRange(new string[] {"DLC_Town_Arena", "DLC_Town_Arena_battle"});
        }

        foreach (NewEvent ne in Events.Singletone.NewEventsList)
        {
            if (ne.ID == "DLC_Town_Arena_battle" && ne.ENABLE == 0)
            {
                enabled_on_skip.Add("DLC_Town_Arena");
            }
            break;
        }

        // Всегда считались независимо от event_index
        enabled_on_skip.Add("Grim_Reaper");

        disabled_on_skip.AddRange(
            new string[]
            {
                "t_quest_1_rail",
                "t_quest_1",
                "t_quest_2",
                "t_quest_3",
                "t_quest_4",
                "t_quest_5",
                "t_quest_6",
                "t_quest_7",
                "t_quest_8",
                "t_quest_9",
                "t_quest_10"
            }
        );

        try
        {
            var evs = Events.Singletone.NewEventsList;
        }
        catch (Exception)
        {
            Log.OutError("[Events] Events.Singletone.NewEventsList is not ready");
            return;
        }

        foreach (var ne in Events.Singletone.NewEventsList)
        {
            if (enabled_on_skip.Contains(ne.ID))
            {
                
                if (Events.isDisabledEvents)
                {
                    Log.OutDebug(Log.Lvl.CheckQuestsActivation, "quest " + ne.ID + " disabled in tutorial.");
                    ne.ENABLE.Set(0);
                }
                else
                {
                    if (ne.ID == "DLC_Town_Arena" && ne.ENABLE.Get() == 0)
                    {
                        Log.OutDebug(Log.Lvl.CheckQuestsActivation, "need enable quest DLC_Town_Arena... exe: " + ne.EXE);
                        ne.EXE = 0;
                    }

                    if (ne.EXE >= 0 && ne.EXE < ne.SCR.Count - 1)
                    {
                        Log.OutDebug(Log.Lvl.CheckQuestsActivation, "quest " + ne.ID + " enabled.");
                        ne.ENABLE.Set(1);
                    }
                    else
                    {
                        Log.OutDebug(Log.Lvl.CheckQuestsActivation, "quest " + ne.ID + " is not enabled. exe: " + ne.EXE);
                    }
                }
            }
            else if (disabled_on_skip.Contains(ne.ID))
            {
                Log.OutDebug(Log.Lvl.CheckQuestsActivation, "quest " + ne.ID + " disabled.");
                ne.ENABLE.Set(0);
                ne.EXE.Set(0);     // restart quest after WaitForNextScriptStep (course6)
            }
        }
        
        // Analitics tutorial report 
        string help = PlayerPrefs.GetString("_current_academy_quest");
        if (!string.IsNullOrEmpty(help))
        {
            string help_2 = PlayerPrefs.GetString("_current_academy_quest_step");
            if (!Analytics.isDisabledAnalytics)
            {
                Analytics.singletone.EventQuestInterrupted(help, help_2);
            }
            PlayerPrefs.SetString("_current_academy_quest", "");
            PlayerPrefs.SetString("_current_academy_quest_step", "");
            PlayerPrefs.Save();
        }

        Log.Out("---------------------------------------");

        foreach (NewEvent ev in Events.Singletone.NewEventsList)
        {
            var exe = ev.EXE.Get();
            var enable = ev.ENABLE.Get();
            if (exe >= 0 && exe < ev.SCR.Count && ev.SCR[exe].type == CommandTypes.WaitForNextScriptStep)
            {
                Log.Out(Log.Lvl.std, "reactivation " + ev.NAME + ":" + exe + ":" + enable + "   -2");
                ev.EXE.Set(exe - 2);
            }

        }
    }

    public static void RunTutorial()
    {
        GameObject questFac = RecourcesFactoriesManager.GetTutorialQuestsFactory().GetAsset("TutorialQuest0", true);
        GameObject quest = UnityEngine.Object.Instantiate(questFac);
        quest.SetActive(true);
        quest.GetComponent<AbstractQuest>().Launch();
    }

    void OnApplicationQuit()
    {
        isApplicationQuitting = true;
    }
}
