/*
 * Runs the main menu screen and its move into gameplay. Awake stores the instance in the static
 * singletone, and Start picks the background objects from the DLC flags and shows the application
 * version. MM_Play and MM_PlayTutorial clear the static UnderMainMenu flag and open the global
 * map, passing it a callback that loads a map, resets the player ship and destroys the menu
 * background. MM_CallMenu reopens the menu during play, pauses through MM_ResumeOrPause and saves.
 * MM_ResumeOrPause(false) resumes play and sets the cursor state.
 */
using UnityEngine;
using UnityEngine.UI;

public class H_Menu : MonoBehaviour
{
    /// <summary>
    /// Background objects, toggled once in Start according to the H_Core DLC flags.
    /// </summary>
    [SerializeField] private GameObject DLC_LANDING_BG;
    [SerializeField] private GameObject DLC_CHINA_BG;
    [SerializeField] private GameObject DEFAULT_TOWN_BG;

    //статика
    public static H_Menu singletone;
    //интерфейс до игры
    public GameObject Menu;
    public GameObject Profile;
    public GameObject Play_btn;
    public GameObject Resume_btn;
    public GameObject exitButton;
    public GameObject exitButtonDecor;

    public GameObject bottomDecor;
    public GameObject bottomDecor2;
    public GameObject UserMainUI;
    public BaseWindow SettingsMobile;
    public UnityEngine.UI.Text versionText;

    //флаги, свидетельствующие обстоянии миров
    private const string standartName = "NoNameCaptain";
    /// <summary>
    /// Starts true, so MM_CallMenu does nothing until MM_Play, MM_PlayTutorial or an unpause clears
    /// it.
    /// </summary>
    public static bool UnderMainMenu = true;
    public static bool WasAskTutor = false;
    public static bool WasAskDifficulty = false;
    private const string wasGCLoginOfferKey = "WasGCLoginOffer";
    private const string LastGCLoginSuccessKey = "LastGCLoginSuccess";

    public bool LastGCLoginSuccess
    {
        // Stored through PlayerPrefsExtra, so the value persists between sessions and reads false
        // when the key has never been written.
        get { return PlayerPrefsExtra.GetBool(LastGCLoginSuccessKey, false); }
        set { PlayerPrefsExtra.SetBool(LastGCLoginSuccessKey, value); }
    }

    //методы открытия-закрытия окон
    public void MM_CallMenu()
    {
        // Guard against reopening while the menu is already up, including before the first game
        // starts.
        if (UnderMainMenu) return;

        NEW_UI_aditional.singletne.UI_main_menu_grey.gameObject.SetActive(true);

        // The cursor is freed only when the camera had it locked for mouse-look; otherwise it is
        // already visible.
        if (H_camera.CurCamera.Rot_By_MouseMove_lock_cursor)
        {
            H_input.SetCursorLockState();
            H_input.Show_Cursor();
        }

        Menu.SetActive(true);

        UnderMainMenu = true;
        MM_ResumeOrPause(true);

        // Every menu opening saves with all four GLOBAL_SAVE flags set.
        H_Core.GLOBAL_SAVE(true, true, true, true);
    }

    public void MM_Play()
    {
        UnderMainMenu = false;
        // Passed to ShowMap and run from there; it loads the profile's current map, puts the ship
        // at the origin facing 122 degrees and sets Ship_RotationCurr360 to the same 122 so the
        // stored heading matches the transform.
        H_Core.H_delegate AFTER = delegate
        {
            MapLoader.singletone.LOAD_MAP(SavesManager.Profile.map.currentMapNumber);
            T_Core.MyShip.transform.position = Vector3.zero;
            Play_btn.SetActive(false);
            H_Core.Main_Gameplay = true;
            
            //показать интерфейс юзера
            H_InterfacePresetup.singletone.StarterUserUI.SetActive(true);

            //перемещаем плоскость
            T_Core.MyShip.transform.rotation = Quaternion.Euler(0,122,0);
            T_Core.MyShip.Ship_RotationCurr360 = 122;

            Destroy(GameObject.Find("_MainMenuBG"));
        };
        System.Action showMap = delegate
        {
            NewGlobalMap.singletone.ShowMap(true, AFTER, false);
        };
        if (!SavesManager.Profile.tutorialAsked)
        {
            // The flag is set before redirecting, so later Play presses skip the tutorial; the
            // return stops a second ShowMap, because MM_PlayTutorial opens the map itself.
            SavesManager.Profile.tutorialAsked = true;
            MM_PlayTutorial();
            return;
        }
        showMap();
    }

    public void MM_PlayTutorial()
    {
        UnderMainMenu = false;
        // If gameplay is already running, the method only clears UnderMainMenu and starts nothing.
        if (!H_Core.Main_Gameplay)
        {
            H_Core.H_delegate AFTER = delegate
            {
                SavesManager.Profile.tutorialAsked = true;
                // The tutorial flag is saved before map 0 loads, so a later session does not offer
                // the tutorial again.
                H_Core.GLOBAL_SAVE(false, true, false, false);
                MapLoader.singletone.LOAD_MAP(0);
                T_Core.MyShip.transform.position = Vector3.zero;
                H_Core.RunTutorial();
                Play_btn.SetActive(false);
                Resume_btn.SetActive(true);
                H_Core.Main_Gameplay = true;

                //показать интерфейс юзера
                H_InterfacePresetup.singletone.StarterUserUI.SetActive(true);

                Destroy(GameObject.Find("_MainMenuBG"));
            };
            NewGlobalMap.singletone.ShowMap(true,AFTER, false);
        }
    }

    public void MM_ResumeOrPause(bool isPause)
    {
        // In a network room, pause stays off unless in explore mode outside AbordageMode; Cloth
        // components are toggled only in the offline branch.
        if (H_Network.InRoom && (!Explore.ExploreMode || Explore.AbordageMode))
        {
            H_Core.Pause = false;
        }
        else
        {
            H_Core.Pause = isPause;
            foreach (Cloth item in FindObjectsOfType(typeof(Cloth))) item.enabled = !isPause;
        }

        if (!isPause)
        {
            UnderMainMenu = false;
            // Mouse-look locking is restored only when none of the four listed windows is open;
            // any open window keeps the cursor usable.
            if (H_camera.CurCamera.Rot_By_MouseMove_lock_cursor && !NewControlling.singletone.BoardingResult.activeSelf && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && !NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && !NEW_UI_aditional.singletne.UI_conf_team.activeSelf)
            {
                H_input.Hide_Cursor();
                Cursor.lockState = CursorLockMode.Locked;
            }
            else
            {
                H_input.SetCursorLockState();
                // The lockCursorInWindow setting chooses Confined, which keeps the cursor inside
                // the window, over a fully free cursor.
                if (SavesManager.Instance.Settings.lockCursorInWindow)
                {
                    Cursor.lockState = CursorLockMode.None;
                    Cursor.lockState = CursorLockMode.Confined;
                }
                else
                {
                    Cursor.lockState = CursorLockMode.None;
                }
                   
            }
        }
    }

    public void MM_Exit()
    {
        Application.Quit();
    }

    private void OnEnable()
    {
        
    }

    private void OnDisable()
    {
    }

    //Кнопка выключения титров/слайт-шоу на телефонадлямообъяснялов
    public void CloseCredits()
    {
        this.gameObject.SetActive(true);
    }

    private void Awake()
    {
        // Set in Awake so that other components can reach the menu from their own Start.
        singletone = this;
    }

    void Start()
    {
        if (H_Core.DLC_LANDING)
        {
            DLC_LANDING_BG.SetActive(true);
        }
        // The China background replaces the default town background, while the landing background
        // is only added on top.
        if (H_Core.DLC_CHINE)
        {
            DLC_CHINA_BG.SetActive(true);
            DEFAULT_TOWN_BG.SetActive(false);
        }
        
        versionText.text = Application.version;
    }
}
