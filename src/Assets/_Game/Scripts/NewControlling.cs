using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class NewControlling : MonoBehaviour
{
    /// <summary>
    /// Cached settings object whose keys and gamepadMap arrays turn every action into a KeyCode or
    /// gamepad index; Start fills it and OnSettingsLoaded replaces it when settings are reloaded,
    /// so input reads never go back to SavesManager.
    /// </summary>
    private SaveDataSettings settings;
    // Определяют доступность функции.
    public static int LinkIt = -1; // связка
    /// <summary>
    /// When true, ProcessControlls calls Rot_STOP instead of reading left and right input, and
    /// ProcessPointToSwim no longer treats turn keys as a reason to drop the click target.
    /// </summary>
    public static bool isDisabledShipRotation = false;
    /// <summary>
    /// When true, Toggle_Speed returns at once and the sail hotkeys in ProcessControlls and
    /// ProcessPointToSwim are skipped.
    /// </summary>
    public static bool isDisabledShipSails = false;
    /// <summary>
    /// Checked by Zoom_Btn_Act, so the zoom button and zoom hotkey cannot enter zoom while it is
    /// set; leaving zoom still works.
    /// </summary>
    public static bool isDisabledSpyGlass = false;
    /// <summary>
    /// Blocks only the journal hotkey in ProcessControlls; the journal button itself is not checked
    /// here.
    /// </summary>
    public static bool isDisabledJournalCall = false;
    /// <summary>
    /// Turns off click-to-swim in ProcessPointToSwim even when the clickToSwim setting is on.
    /// </summary>
    public static bool isDisabledPointToSwim = false;
    /// <summary>
    /// Makes DownArtefacet return at once, keeps every artefact button non-interactable in
    /// CheckArtefactEnabing and skips the artefact hotkeys.
    /// </summary>
    public static bool isDisabledArtefact = false;
    /// <summary>
    /// Stops both the keyboard cannon-angle keys and the UI handlers RotateTelegraph_INCREASE and
    /// RotateTelegraph_DECREASE from changing the angle flags.
    /// </summary>
    public static bool isDisabledCannonRotation = false;
    /// <summary>
    /// Makes Manual_Shoot return before any reload or target check, so neither side fires.
    /// </summary>
    public static bool isDisabledShooting = false;
    /// <summary>
    /// Skips the ammunition cycling hotkey; SetAmunition can still be called from the ammunition
    /// list.
    /// </summary>
    public static bool isDisabledAmmmunitionSwitch = false;
    /// <summary>
    /// HintHP returns without showing a message while this is set.
    /// </summary>
    public static bool isDisabledHintHP = false;
    /// <summary>
    /// HintMorale returns without showing a message while this is set.
    /// </summary>
    public static bool isDisabledHintMorale = false;
    /// <summary>
    /// When set, Update2PerSec does not spawn scripted event ships, but it still lowers
    /// Events.init_count, so the pending entry is consumed without a ship appearing.
    /// </summary>
    public static bool isDisabledEnemyShipSpawning = false;
    public static bool isIgnoreDisableSpeedUpInRoom = false;
    public static bool isDisabledLiteVersionVerification = false;
    /// <summary>
    /// Recomputed by CheckRumAvailable: true only when the morale slider is under 66 and the hold
    /// has at least the rum that DringRum would take.
    /// </summary>
    public static bool AllowDrinkRum = false;
    /// <summary>
    /// Recomputed in ChangeMorale: needs the town DLC, morale under 66, at least one violin item
    /// and a violin cooldown of exactly 0.
    /// </summary>
    public static bool AllowPlayViolin = false;

    /// <summary>
    /// Nearest enemy from FindNearesShip with true as first argument inside Ship.searchRadius;
    /// refreshed twice a second in Update2PerSec and after every artefact use, and a non-null value
    /// closes the journal.
    /// </summary>
    public static Ship EnemyInAGR = null;
    /// <summary>
    /// Nearest enemy within 1800 units, set twice a second; ProcessSeaMovement passes whether it is
    /// null to NewGlobalMap.DayProcAdd.
    /// </summary>
    public static Ship EnemyInVISION = null;

    /// <summary>
    /// Set in Awake; if several instances wake, the last one to do so is what static callers reach.
    /// </summary>
    public static NewControlling singletone;

    /// <summary>
    /// Captured on the frame the primary pointer goes down: true if a menu, reward window, message,
    /// back button or black screen is up, or the black screen singleton is missing, and while true
    /// the click cannot set a swim target.
    /// </summary>
    private static bool LockPointSea = false;

    /// <summary>
    /// True while the ship steers itself toward Patch; ProcessControlls then skips manual steering
    /// and sail keys, and the state ends on arrival, on a manual turn or sail key, on boarding or
    /// through Toggle_Speed_Stop.
    /// </summary>
    public static bool PointTarget = false;
    /// <summary>
    /// Wind multiplier shown as a percentage in UpdateMyShip: 1.15 gives "+15%" in the light
    /// colour, 0.9 gives "-10%" in the red colour.
    /// </summary>
    public static float Player_Wind_Affect_keeper = 0;
    /// <summary>
    /// Seconds left before SetParusSpeed may play the sail and crew sounds again; SetParusSpeed
    /// sets it to 10 and UpdateMyShip counts it down.
    /// </summary>
    private static float SoundScreamBlock = 0; // чтобы резких звуков было меньше.

    /// <summary>
    /// Seconds before another shot may start a cinematic camera; UpdateMyShip counts it down and
    /// each cinematic shot resets it to cinematic_culldown_set, which is 0, so consecutive shots
    /// are not held back by it.
    /// </summary>
    public static float cinematic_culldown = 0;

    #region Cinematic
    /// <summary>
    /// Seconds left of the cinematic camera angle; UpdateMyShip lowers it, turns on follow rotation
    /// once it falls below 1.95 and a follow object exists, and calls Auto_camera.OffRakurs when it
    /// reaches zero.
    /// </summary>
    public static float cinematic = 0;
    public static bool ShowSecondaryRakurs = false;
    /// <summary>
    /// Duration in seconds handed to Auto_camera.SetRakurs for every cinematic shot camera.
    /// </summary>
    public const float CinematicSeconds = 3;
    public const float cinematic_culldown_set = 0;
    #endregion

    /// <summary>
    /// Maps each visible ammunition list button to a profile item index; OpenList fills it and
    /// SelectAmunitionSlot reads it, so AmunList must not have more than ten entries or OpenList
    /// would write past this array.
    /// </summary>
    public int[] Potencial_Amun_Index = new int[10];
    /// <summary>
    /// Width passed to both side telegraph lines whenever their range or precision is reset.
    /// </summary>
    public static float WIDE = 29;
    /// <summary>
    /// Seconds of aiming needed to reach full precision, recomputed by SetPrecission; the factor
    /// 0.3 + 0.7 / PrecissionShootTime * aimTime gives 0.3 at no aim time and 1.0 when aimTime
    /// equals this value.
    /// </summary>
    public static float PrecissionShootTime = 2.3f;

    #region PickUP Parameters
    /// <summary>
    /// Cleared at the start of every ProcessPickup pass and set again when some loot that did not
    /// come from the location is still out of reach.
    /// </summary>
    public static bool AnyLootAround = false;
    /// <summary>
    /// Countdown to the next loot scan in UpdateMyShip, reset to 0.5 s after each scan; PickUP sets
    /// it to -1 so the next UpdateMyShip scans at once.
    /// </summary>
    private float CheckPickUp;
    /// <summary>
    /// One-shot sweep flag: the next ProcessPickup collects all visible loot that did not come from
    /// the location, at any distance and at 70 percent, then clears it.
    /// </summary>
    private bool PickUpAllWithPercent;
    #endregion

    #region Timers
    /// <summary>
    /// Accumulates time in UpdateMyShip and runs Update2PerSec once it passes 0.5 s; ResetTimers
    /// sets it to 1 so the next UpdateMyShip runs it at once.
    /// </summary>
    private static float timer05;
    /// <summary>
    /// Same as timer05 for the tenth-second boarding check; ResetTimers also sets it to 1.
    /// </summary>
    private static float timer01;
    /// <summary>
    /// Seconds spent in stereo 3D, counted in FixedUpdate and reset to 0 whenever stereo is off.
    /// </summary>
    public float timer3D;
    #endregion

    #region Camera zoom
    /// <summary>
    /// True while the zoom camera is active; SetZoom writes it and both ProcessControlls and
    /// UpdateMyShip read it to decide whether a zoom key or click should leave zoom.
    /// </summary>
    public static bool zoom = false;
    /// <summary>
    /// Frames during which a click or zoom key may not leave zoom; Zoom_Btn_Act sets it to 10 and
    /// UpdateMyShip lowers it by one each frame, so the input that entered zoom cannot also close
    /// it.
    /// </summary>
    private static int BlockUnzoomOneFrame = 0;
    /// <summary>
    /// Set when the camera zoom value changes while the primary pointer is held, so a pinch or drag
    /// zoom is not read as a click-to-swim when released.
    /// </summary>
    private bool wasCameraZoom;
    /// <summary>
    /// Set to 0.2 on press, counted down while the ship input block runs, and set to -0.1 on
    /// release.
    /// </summary>
    private float ZoomAwait;
    /// <summary>
    /// Camera zoom recorded on press; compared each held frame to detect a zoom gesture.
    /// </summary>
    private float wasZoom_targ;
    /// <summary>
    /// While this window is active, a click or zoom key in UpdateMyShip does not leave zoom.
    /// </summary>
    public GameObject settingsWindows;
    #endregion

    #region Amunition props
    /// <summary>
    /// Chosen ammunition Tovar, paired with SavesManager.Profile.selectedAmunition_index, which is
    /// the item slot it is taken from; UpdatemainPanel clears both once that slot's count reaches
    /// 0.
    /// </summary>
    public static Tovar SelectedAmunition = null;
    public static int SelectedAmunition_indexDEC = -1;
    #endregion

    #region Keys
    /// <summary>
    /// Touch button state for turning left; ProcessControlls treats it like a held key, and while
    /// true ProcessPointToSwim cancels the swim target.
    /// </summary>
    public static bool Pressed_Left = false;
    /// <summary>
    /// Touch button state for turning right, handled like Pressed_Left.
    /// </summary>
    public static bool Pressed_Right = false;
    /// <summary>
    /// While true, SetAmunition neither resets the reload counters nor hides the telegraphs when
    /// ammunition changes.
    /// </summary>
    public static bool NoShootsYet = true;
    /// <summary>
    /// Cannon angle in degrees for the left side, changed in ProcessControlls by the angle flags
    /// and clamped to plus or minus ConfigPanel.__Rotate_limit.
    /// </summary>
    public static float ShootRotationL = 0;
    /// <summary>
    /// Cannon angle in degrees for the right side; which side is adjusted depends on where the
    /// camera looks relative to the bow.
    /// </summary>
    public static float ShootRotationR = 0;
    /// <summary>
    /// Set by RotateTelegraph_DECREASE; while true the cannon angle of the side the camera looks at
    /// is lowered.
    /// </summary>
    public static bool PressedINC = false;
    /// <summary>
    /// Set by RotateTelegraph_INCREASE; while true the cannon angle of the side the camera looks at
    /// is raised.
    /// </summary>
    public static bool PressedDEC = false;
    /// <summary>
    /// Keyboard and gamepad counterpart of PressedINC; ProcessControlls clears it and sets it again
    /// every frame, and the angle code reads it on the following frame.
    /// </summary>
    public static bool PressedINC_keyb = false;
    /// <summary>
    /// Keyboard and gamepad counterpart of PressedDEC, refreshed the same way as PressedINC_keyb.
    /// </summary>
    public static bool PressedDEC_keyb = false;

    // Индексы в раскладке геймпада
    private const int GP_ART_3 = 2;
    /// <summary>
    /// Each constant is a position in settings.gamepadMap, whose value is the index into
    /// H_input.Gamepad_Down or H_input.Gamepad_Downed.
    /// </summary>
    private const int GP_ART_1 = 3;
    private const int GP_ART_4 = 4;
    private const int GP_ART_2 = 5;
    private const int GP_ANGLE_DEC = 8;
    private const int GP_ANGLE_INC = 9;
    private const int GP_AMMUNITION = 12;
    /// <summary>
    /// Read both by the map, exit and pickup handler and by the shoot handler in ProcessControlls,
    /// so one press can trigger both in the same frame.
    /// </summary>
    private const int GP_ACTION = 13;
    private const int GP_LOOK = 14;
    private const int GP_SAILS = 15;
    private const int GP_OBSERVER_FORWARD = 16;
    private const int GP_OBSERVER_BACK = 17;
    private const int GP_LEFT = 18;
    private const int GP_RIGHT = 19;
    #endregion

    #region PC boarding
    /// <summary>
    /// Shown while the ship sits inside a boarding range; its PCBoardingTimer fill grows by 0.33
    /// per second, so boarding begins after about 3 seconds in range.
    /// </summary>
    [SerializeField] private GameObject PCBoardingWaiter;
    [SerializeField] private Image PCBoardingTimer;
    #endregion

    #region Alignnment with the CAMERA
    public GameObject[] CamAlign; // Стрелки у монитора, указывают на цель к которой выставляется камера
    public Image[] CamAlignHP; // Показывание здаровей 
    public GameObject[] CamAlignEye; // Иконка отображаемая когда игрок следит за кем-то.
    /// <summary>
    /// Filled by SetCamAligns at the same index as the arrow, and read twice a second by
    /// Update2PerSec to set CamAlignHP fills.
    /// </summary>
    public Ship[] CamShipLink; // Связка стрелок с кораблями
    public Image[] CamAlignIcon; // Иконка цели
    [SerializeField] private AutoFocusIcons AutoFocusIcons; // Иконки для CamAlignIcon
    /// <summary>
    /// Ship count from the previous SetCamAligns; when the new count differs, every active arrow is
    /// hidden before the arrows are reassigned.
    /// </summary>
    private int enemiesCount;
    #endregion
    /// <summary>
    /// Rebuilds the target arrows from Ship.ShipsArray: filters live ships, hides arrows if the
    /// count changed, orders the list, then gives each arrow an icon and a ship and, for a fresh
    /// list, presses the first arrow.
    /// </summary>
    void SetCamAligns()
    {
        int Legth = CamAlign.Length;
        List<Ship> AllShips = new List<Ship>();
        int TravJ = 0;
        // Taken before any arrow is hidden, so it is true only when no arrow was visible on entry;
        // it then enables sorting by distance and the automatic press.
        bool FreshList = !System.Array.Exists(CamAlign, c => c.activeSelf);

        // The scan stops once as many countable ships as arrows are found, so surrendered ships
        // and towers still enter AllShips without using up arrow capacity.
        for (int I = 0; I < Ship.ShipsArray.Length && TravJ < Legth; I++)
        {
            Ship ShipTarg = Ship.ShipsArray[I];

            // Keeps active, undefeated ships whose CaseIndex is at most 13 and whose FracIndex is
            // at least 100.
            if (ShipTarg.gameObject.activeSelf && !ShipTarg.DEFEATED && ShipTarg.CaseIndex <= 13 && ShipTarg.FracIndex >= 100)
            {
                AllShips.Add(ShipTarg);
                if (!ShipTarg.ESC_SURREND && !ShipTarg.IsTower)
                {
                    TravJ++;
                }
            }
        }

        for (int I = 0; I < Legth; I++)
        {
            // Arrows are hidden only when the number of matching ships changed since the last
            // call, so a steady list keeps its arrows on screen.
            if (CamAlign[I].activeSelf && enemiesCount != AllShips.Count && CamAlign[I].activeSelf)
            {
                CamAlign[I].SetActive(false);
            }
        }

        //сортируем, чтоб формы были
        AllShips.Sort(delegate (Ship e1, Ship e2) {
            // Adds the two flag comparisons, false sorting before true: a plain ship against a
            // tower gives 0 + -1 = -1 and comes first, while a surrendered ship against a tower
            // gives 1 + -1 = 0 and counts as equal.
            return (e1.ESC_SURREND.CompareTo(e2.ESC_SURREND) + e1.IsTower.CompareTo(e2.IsTower));
        });
        if (FreshList)
        {
            // On a fresh list this second sort orders by squared distance to the player's ship and
            // replaces the flag order; List.Sort is not stable, so ships at equal distance may
            // swap.
            AllShips.Sort(delegate (Ship e1, Ship e2) {
                Vector3 a = e1.transform.position - T_Core.MyShip.transform.position;
                float Val1 = a.sqrMagnitude;
                return (Val1.CompareTo((e2.transform.position - T_Core.MyShip.transform.position).sqrMagnitude));
            });
        }

        // Only the first Legth ships get an arrow; further ships stay in AllShips but count toward
        // enemiesCount.
        for (int I = 0; I < AllShips.Count && I < Legth; I++)
        {
            Ship ShipTarg = AllShips[I];
            Sprite ShipSpriteIcon = null;
            // Monster configurations take the monster icon, towers the fort icon and every other
            // ship the icon at its CaseIndex, so ShipIcons needs an entry for each CaseIndex the
            // filter lets through.
            if (ShipTarg.Sys_config == "SYS_kraken" || ShipTarg.Sys_config == "SYS_crab" || ShipTarg.Sys_config == "SYS_unicorn" || ShipTarg.Sys_config == "SYS_dragon" || ShipTarg.Sys_config == "SYS_crab_small" || ShipTarg.Sys_config == "SYS_kraken_small" || ShipTarg.Sys_config == "SYS_kraken_qween" || ShipTarg.Sys_config == "SYS_kraken_child")
            {
                ShipSpriteIcon = AutoFocusIcons.MonsterIcon;
            }
            else if (ShipTarg.IsTower)
            {
                ShipSpriteIcon = AutoFocusIcons.FortIcon;
            }
            else
            {
                ShipSpriteIcon = AutoFocusIcons.ShipIcons[ShipTarg.CaseIndex];
            }
            CamAlignIcon[I].sprite = ShipSpriteIcon;
            CamShipLink[I] = ShipTarg;
            if (!CamAlign[I].activeSelf)
            {
                CamAlign[I].SetActive(true);
            }
        }
        //авто отправка камеры на врага, если возможно
        if (FreshList && CamAlign[0].activeSelf)
        {
            CamAlign[0].GetComponent<Button>().onClick.Invoke();
        }
        // Stored so the next call can tell whether the ship count changed.
        enemiesCount = AllShips.Count;
    }
    public void LinkToIt(int id)
    {
    }
    public void HideCamPanel()
    {
    }
    public void RefreshCamPanel()
    {
    }
    #region Morale
    #region morale fields
    [Header("Параметры для морали")]
    public Slider Morale;
    [SerializeField] private Text moraleTitlePC, moraleTitleMobile;
    public Color MoraleMax;
    public Color MoraleMid;
    public Color MoraleMin;
    [SerializeField] private GameObject moraleDrinkPC, moraleDrinkMobile;
    [SerializeField] private GameObject moraleViolinPC, moraleViolinMobile;
    [SerializeField] private Image moraleViolinPCFiller, moraleViolinMobileFiller;
    private float violinCooldown = 0f;
    [SerializeField] private float violinCooldownPerUse;
    public RectTransform MORALE_BAR_speed;
    #endregion

    /// <summary>
    /// Morale stored in the profile; with maximumMorale the getter returns 100 and writes are
    /// ignored, and the setter applies no range of its own, only ChangeMorale raises values below
    /// 5.
    /// </summary>
    public float CurrentMorale
    {
        get
        {
            if (T_Core.MyShip.maximumMorale)
            {
                return 100.0f;
            }
            return SavesManager.Profile.morale;
        }
        set
        {
            if (!T_Core.MyShip.maximumMorale)
            {
                SavesManager.Profile.morale = value;
            }
            // Runs even when the write was ignored, so the slider keeps showing 100 for a ship
            // with maximum morale.
            UpdateMoraleBar();
        }
    }

    /// <summary>
    /// Refreshes the slider and the PC title; the title step also runs ChangeMorale(0, 0, 0), which
    /// updates colours and availability flags.
    /// </summary>
    public void UpdateMoraleUI()
    {
        UpdateMoraleBar();
        UpdateMoraleTitle();
    }

    private void UpdateMoraleTitle()
    {
        // Chooses the localization key by whether the ship has unlimited morale.
        var titlePCHolder = T_Core.MyShip.maximumMorale ? "unlimitedMorale" : "FightSpirit";
        H_Localization.ChangeLocaHolder(moraleTitlePC, titlePCHolder);
        // A zero change is used throughout as a refresh: it applies the floor of 5, recolours the
        // bar and recomputes the violin, rum and daily payment display.
        ChangeMorale(0, 0, 0);
    }

    private void UpdateMoraleBar()
    {
        Morale.value = CurrentMorale;
    }

    /// <summary>
    /// Exposes the PC rum button only; the mobile object is not returned.
    /// </summary>
    public GameObject MoraleDrink => moraleDrinkPC;

    public GameObject MoraleViolin => moraleViolinPC;

    public void HintMorale()
    {
        if (NewControlling.isDisabledHintMorale)
        {
            return;
        }
        // Shows the morale hint with a single button and no callback.
        H_Message.ShowMessage(
            "HintMorale2",
            "ok",
            (System.Action)null);
    }

    public void HintHP()
    {
        if (NewControlling.isDisabledHintHP)
        {
            return;
        }
        H_Message.ShowMessage(
            "HP_desc",
            "ok",
            (System.Action)null);
        // хак, на случай незнания какой перевод был сделан.
        H_Message.singletone.MessageText.text = H_Message.singletone.MessageText.text.Replace("olor=\n", "olor=#");
    }

    /// <summary>
    /// Asks to spend 1 + crew / 6 rum, using integer division: 5 crew cost 1, 11 cost 2 and 12 cost
    /// 3; rum leaves the hold only if the player confirms.
    /// </summary>
    public void DringRum()
    {
        // cnt_summ is refreshed when it reads 0 so the rum cost uses the current crew size.
        if (Team_managment_new.cnt_summ == 0)
        {
            Team_managment_new.singletone.Refresh();
        }

        int RomReq = 1 + Team_managment_new.cnt_summ / 6;
        // The floor of 1 only matters if cnt_summ is ever negative; for zero or more crew the
        // formula already gives at least 1.
        if (RomReq < 1)
        {
            RomReq = 1;
        }
        // With too little rum the dialog is never shown; only an error is logged.
        if (RomReq > SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Rum._SysIndex))
        {
            Debug.LogError("Not enough rum!");
            return;
        }

        // The "$" in the localized text is replaced by the required amount.
        H_Message.ShowMessage(
            H_Localization.GetTextLang("rum_party").Replace("$", RomReq.ToString()),
            "yes", "no", () =>
            {
                SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.Rum._SysIndex, RomReq);
                H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.Rum), 5f, false, "-" + RomReq.ToString() + " ", false, true, false, -1, false);
                // Rum raises morale by 50 on easy, 45 on normal and 40 on hard difficulty.
                ChangeMorale(50, 45, 40);
            }, null);
    }

    /// <summary>
    /// Lifts morale to 100 if it is at least 33, otherwise to 66: 40 becomes 100, 20 becomes 66; it
    /// does nothing while the cooldown is above 0.
    /// </summary>
    public void PlayViolin()
    {
        if (violinCooldown > 0)
        {
            return;
        }

        if (CurrentMorale >= 33f)
        {
            CurrentMorale = 100f;
        }
        else
        {
            CurrentMorale = 66f;
        }
        // Refreshes colour, availability and payment text for the new morale value.
        ChangeMorale(0, 0, 0);
        violinCooldown = violinCooldownPerUse;
        // Runs right after the cooldown is set, so the stored cooldown ends one lower than
        // violinCooldownPerUse: a value of 3 leaves 2.
        UpdateViolinUseFiller();
    }

    /// <summary>
    /// Lowers the cooldown by one per call, counting calls rather than time; PlayViolin only needs
    /// it at 0 or below, while AllowPlayViolin needs exactly 0.
    /// </summary>
    public void UpdateViolinUseFiller()
    {
        if (violinCooldown > 0)
        {
            violinCooldown--;
        }
    }

    /// <summary>
    /// Chooses the change by difficulty: above 1.35 takes valHard, above 0.65 valNorm, otherwise
    /// valEasy, so difficulty 1.0 uses valNorm; then floors morale at 5 and refreshes the bar
    /// colour, violin and rum flags and daily payment text.
    /// </summary>
    public void ChangeMorale(int valEasy, int valNorm, int valHard)
    {
        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty > 1.35f)
        {
            CurrentMorale += valHard;
        }
        else if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty > 0.65f)
        {
            CurrentMorale += valNorm;
        }
        else
        {
            CurrentMorale += valEasy;
        }

        // Floors morale at 5; with maximumMorale the write is ignored and the getter keeps
        // returning 100.
        if (CurrentMorale < 5.0f)
        {
            CurrentMorale = 5.0f;
        }

        // Colour bands: 66 and above use MoraleMax, 33 up to 66 MoraleMid, below 33 MoraleMin.
        if (CurrentMorale >= 66)
        {
            // The fill image is expected as the first child of the slider's first child; a
            // different slider hierarchy breaks this lookup.
            Morale.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = MoraleMax;
        }
        else if (CurrentMorale >= 33)
        {
            Morale.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = MoraleMid;
        }
        else
        {
            Morale.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = MoraleMin;
        }
        // The crew count must be current before CheckRumAvailable and the payment text read it.
        if (Team_managment_new.cnt_summ == 0)
        {
            Team_managment_new.singletone.Refresh();
        }

        // Requires the town DLC, morale under 66, at least one violin item and a cooldown of
        // exactly 0.
        AllowPlayViolin = H_Core.DLC_TOWN && (CurrentMorale < 66) &&
                          SavesManager.Profile.GetTowarCountUNIVERSAL("Artefact_violin") > 0 && violinCooldown == 0;
        CheckRumAvailable();

        if (Team_managment_new.cnt_summ == 0)
        {
            Team_managment_new.singletone.Refresh();
        }
        // Daily pay grows as morale falls, using crew / 2 with integer division: 11 crew shows
        // "(+5)" at 66 or more, "(+10)" from 33 and "(+15)" below 33.
        if (CurrentMorale >= 66)
        {
            TeamPaymentDaily.text = "(+" + (Team_managment_new.cnt_summ / 2) + ")";
        }
        else if (CurrentMorale >= 33)
        {
            TeamPaymentDaily.text = "(+" + ((Team_managment_new.cnt_summ / 2) + (Team_managment_new.cnt_summ / 2)) + ")";
        }
        else
        {
            TeamPaymentDaily.text = "(+" + ((Team_managment_new.cnt_summ / 2) + (Team_managment_new.cnt_summ / 2) + (Team_managment_new.cnt_summ / 2)) + ")";
        }
    }

    /// <summary>
    /// Event handler for item count changes; the payload is unboxed as int, so a payload of any
    /// other type throws, and only rum changes trigger a recheck.
    /// </summary>
    private void OnRumCountChanged(object Type)
    {
        if ((int)Type == TowarListLoad.Rum._SysIndex)
        {
            CheckRumAvailable();
        }
    }

    /// <summary>
    /// Uses the same cost formula as DringRum; morale is read from the slider value, which shows
    /// 100 for ships with maximum morale, so rum is then unavailable.
    /// </summary>
    private void CheckRumAvailable()
    {
        int RomReq = 1 + Team_managment_new.cnt_summ / 6;
        if (RomReq < 1)
        {
            RomReq = 1;
        }
        NewControlling.AllowDrinkRum = Morale.value < 66.0f &&
                                       SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Rum._SysIndex) >= RomReq;
    }

    #endregion

    #region Economics
    [Space(10)]
    public Text TeamPayment;
    /// <summary>
    /// Written by ChangeMorale with the daily crew payment for the current morale band.
    /// </summary>
    public Text TeamPaymentDaily;
    #endregion

    #region AutoFocus
    public GameObject ArefactBlock;
    #endregion
    #region Abordage

    public GameObject BoardingResult; // Результат абордажа
    public GameObject BRcannotRepair; // Вне возможности ремонтировать!
    public GameObject BRcannotDobor; // Вне возможности добирать Экипаж!

    public Image TrophyShipIcon; // Иконка корабля, что можно захватить в случае победы.

    /// <summary>
    /// Ship whose boarding result dialog is open; the reward handlers below read it, and all but
    /// AfterBoarTrophyShip check it for null.
    /// </summary>
    public Ship WasUnderBoarding;

    /// <summary>
    /// Grants 100 to 299 piastres, as the int overload of Random.Range excludes its upper bound,
    /// and if a boarded ship is known adds 30 to 39 of its Amunition_case and 20 to 29 of its
    /// Amunition_paru.
    /// </summary>
    public void AditionalReward() // случайная награда за успешный абордаж.
    {
        int item = UnityEngine.Random.Range(100, 300);
        SavesManager.Profile.ChangePiastres(item, true, false);
        Analytics.singletone.EventPiastrIn("AditionalReward", item.ToString());

        if (WasUnderBoarding != null)
        {
            item = UnityEngine.Random.Range(30, 40);
            SavesManager.Profile.AddTovarUNIVERSAL(WasUnderBoarding.ParamsLink.Amunition_case._SysIndex, item, 0, false, false);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(WasUnderBoarding.ParamsLink.Amunition_case), 3f, false, "+" + item.ToString() + " ");

            item = UnityEngine.Random.Range(20, 30);
            SavesManager.Profile.AddTovarUNIVERSAL(WasUnderBoarding.ParamsLink.Amunition_paru._SysIndex, item, 0, false, true);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(WasUnderBoarding.ParamsLink.Amunition_paru), 3f, false, "+" + item.ToString() + " ");
        }
    }

    /// <summary>
    /// Only works while the "cannot repair" marker is hidden; adds 300 to 499 to hull and 300 to
    /// 499 to sails, clamps each to its maximum, saves both, heals and then ends the boarding with
    /// the enemy destroyed.
    /// </summary>
    public void AfterBoardRepair() // мелкий ремонт.
    {
        if (!BRcannotRepair.activeSelf)
        {
            T_Core.MyShip.case_HP += UnityEngine.Random.Range(300, 500);
            T_Core.MyShip.parus_HP += UnityEngine.Random.Range(300, 500);
            // Clamping after the random add: hull 900 of 1000 plus 400 gives 1300, which is set
            // back to 1000.
            if (T_Core.MyShip.case_HP.Get() > T_Core.MyShip.Max_HP_case.Get())
            {
                T_Core.MyShip.case_HP.Set(T_Core.MyShip.Max_HP_case.Get());
            }
            if (T_Core.MyShip.parus_HP.Get() > T_Core.MyShip.Max_HP_parus.Get())
            {
                T_Core.MyShip.parus_HP.Set(T_Core.MyShip.Max_HP_parus.Get());
            }
            // The profile arrays use CaseIndex - 1, so a ship with CaseIndex 1 is stored at
            // position 0.
            SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1].Set(T_Core.MyShip.case_HP.Get());
            SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1].Set(T_Core.MyShip.parus_HP.Get());
            T_Core.HEAL_SHIP(true);

            EndBoardingWithDestroy();
        }
    }

    /// <summary>
    /// Only works while the "cannot recruit" marker is hidden; fills free crew places up to
    /// ConfigPanel.__TeamMAX with random sailors, one per free place, then refreshes crew
    /// management and ends the boarding.
    /// </summary>
    public void AfterBoardTeam() // покупка случайных матросов.
    {
        if (!BRcannotDobor.activeSelf)
        {
            // Подсчёт всего экипажа
            int SailorOnBoard = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage);
            SailorOnBoard += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon);
            SailorOnBoard += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus);
            SailorOnBoard += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded);

            // The bound uses the count taken before the loop, so exactly __TeamMAX minus current
            // crew sailors are added: a maximum of 40 with 34 aboard adds 6, and a full or
            // overfull crew adds none.
            for (int I = 0; I < ConfigPanel.__TeamMAX - SailorOnBoard; I++)
            {
                Tovar POPA = null;
                // The roll is 0 to 89, so the nine ten-wide bands below give each of the nine
                // ranks one chance in nine; the last branch takes 80 to 89.
                var chance = UnityEngine.Random.Range(0, 90);
                if (chance < 10)
                {
                    POPA = TowarListLoad.TEAM_rank_A2;
                    SavesManager.Profile.AddTovarUNIVERSAL(POPA._SysIndex, 1, 0, false, true);
                }
                else if (chance < 20)
                {
                    POPA = TowarListLoad.TEAM_rank_A3;
                    SavesManager.Profile.AddTovarUNIVERSAL(POPA._SysIndex, 1, 0, false, true);
                }
                else if (chance < 30)
                {
                    POPA = TowarListLoad.TEAM_rank_A4;
                    SavesManager.Profile.AddTovarUNIVERSAL(POPA._SysIndex, 1, 0, false, true);
                }
                else if (chance < 40)
                {
                    POPA = TowarListLoad.TEAM_rank_C2;
                    SavesManager.Profile.AddTovarUNIVERSAL(POPA._SysIndex, 1, 0, false, true);
                }
                else if (chance < 50)
                {
                    POPA = TowarListLoad.TEAM_rank_C3;
                    SavesManager.Profile.AddTovarUNIVERSAL(POPA._SysIndex, 1, 0, false, true);
                }
                else if (chance < 60)
                {
                    POPA = TowarListLoad.TEAM_rank_C4;
                    SavesManager.Profile.AddTovarUNIVERSAL(POPA._SysIndex, 1, 0, false, true);
                }
                else if (chance < 70)
                {
                    POPA = TowarListLoad.TEAM_rank_P2;
                    SavesManager.Profile.AddTovarUNIVERSAL(POPA._SysIndex, 1, 0, false, true);
                }
                else if (chance < 80)
                {
                    POPA = TowarListLoad.TEAM_rank_P3;
                    SavesManager.Profile.AddTovarUNIVERSAL(POPA._SysIndex, 1, 0, false, true);
                }
                else if (chance <= 100)
                {
                    POPA = TowarListLoad.TEAM_rank_P4;
                    SavesManager.Profile.AddTovarUNIVERSAL(POPA._SysIndex, 1, 0, false, true);
                }

                if (POPA != null)
                {
                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(POPA), 3f, false, "+1");
                }
            }
            Team_managment_new.singletone.Refresh();
            EndBoardingWithDestroy();
        }
    }
    /// <summary>
    /// Pays AditionalReward before the enemy is changed, since the reward reads the boarded ship's
    /// ammunition types, then leaves that ship with 1 crew and 0 hull before closing.
    /// </summary>
    public void EndBoardingWithDestroy() // закрыть диалог с зачисткой на прикл достроек.
    {
        AditionalReward();
        if (WasUnderBoarding != null)
        {
            WasUnderBoarding.team_HP.Set(1);
            WasUnderBoarding.case_HP.Set(0);
        }
        CloseBoardingDialog();
    }
    /// <summary>
    /// Leaves the boarded ship with 0 crew and its hull untouched, gives no AditionalReward, then
    /// closes the dialog.
    /// </summary>
    public void EndBoardingWithTrophy() // взять победу корабля и закрыть диалог.
    {
        if (WasUnderBoarding != null)
        {
            WasUnderBoarding.team_HP.Set(0);
        }
        CloseBoardingDialog();
    }

    /// <summary>
    /// Marks the boarded ship as not defeated and sends its hull value over H_Network, hides the
    /// result dialog, hides and locks the cursor, and spawns a fresh exit area at the first-person
    /// camera position with the exit timer reset.
    /// </summary>
    private void CloseBoardingDialog()
    {
        if (WasUnderBoarding != null)
        {
            WasUnderBoarding.DEFEATED = false;
            H_Network.ShpFrmClnt(WasUnderBoarding.UniqueID, WasUnderBoarding.case_HP.Get(), 0, false);
        }

        BoardingResult.SetActive(false);
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
        Explore.Singletone.ExitAreaInited = Instantiate(Explore.Singletone.ExitAreaPref, T_Core.MyShip.FirstPersonCampos.position, H_math.ZeroAngle);
        Explore.ExitTimer = 0f;
    }

    /// <summary>
    /// Gives the player the boarded ship as an item: with the landing DLC a CaseIndex of 10 maps to
    /// the fixed Tovars entry 350, otherwise the first SHIP Tovar from index 30 on whose
    /// _UnvrsalSysIndex matches the ship's CaseIndex; WasUnderBoarding must be set here.
    /// </summary>
    public void AfterBoarTrophyShip() // Получить и оставить себе кораблик. В пределах разумного count=1.
    {
        Tovar ship = null;
        if (H_Core.DLC_LANDING && WasUnderBoarding.CaseIndex == 10)
        {
            // special case for boarded heavy dutchman
            ship = ConfigPanel.Singleton.TowarListLoad.Tovars[350];
        }
        else
        {
            for (int i = 30; i < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; i++)
            {
                var tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[i];
                if (tovar._Type == AWE_global.SlotType.SHIP && tovar._UnvrsalSysIndex == WasUnderBoarding.ParamsLink.CaseIndex)
                {
                    ship = tovar;
                    break;
                }
            }
        }

        // With no matching Tovar nothing is added, but the boarding still ends through
        // EndBoardingWithTrophy.
        if (ship != null)
        {
            SavesManager.Profile.AddTovarUNIVERSAL(ship._SysIndex, 1, 0, false, false);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(ship), 5f, false, "+1");
        }

        EndBoardingWithTrophy();
    }
    #endregion
    /// <summary>
    /// Registers the singleton and subscribes to settings and item count events; OnDestroy removes
    /// the same two handlers, so the pairs must stay in step.
    /// </summary>
    private void Awake()
    {
        singletone = this;

        InGameEventManager.Subsribe(InGameEvents.OnSettingsLoaded, OnSettingsLoaded);
        InGameEventManager.Subsribe(InGameEvents.OnItemsCountChanged, OnRumCountChanged);
    }

    /// <summary>
    /// Setting both timers past their thresholds makes the next UpdateMyShip run both the
    /// half-second and the tenth-second work at once.
    /// </summary>
    public static void ResetTimers()
    {
        timer05 = 1;
        timer01 = 1;
    }

    private void OnDestroy()
    {
        InGameEventManager.Unsubsribe(InGameEvents.OnSettingsLoaded, OnSettingsLoaded);
        InGameEventManager.Unsubsribe(InGameEvents.OnItemsCountChanged, OnRumCountChanged);
    }

    //------------------------------------------------

    public static void SetZoom(bool IsZoom)
    {
        // Switches between the zoom camera and the main camera, keeping the horizontal camera
        // angle; it returns without change in free camera mode and does nothing outside main
        // gameplay.
        if (H_camera.FreeCameraMode)
        {
            return;
        }
        if (H_Core.Main_Gameplay)
        {
            zoom = IsZoom;
            if (IsZoom)
            {
                // Entering zoom shows the extra UI and every notification slot if they were
                // hidden.
                if (!NEW_UI_aditional.singletne.gameObject.activeSelf)
                {
                    NEW_UI_aditional.singletne.gameObject.SetActive(true);
                    for (int I = 0; I < H_Notify.singletone.Notify.Length; I++)
                    {
                        H_Notify.singletone.Notify[I].gameObject.SetActive(true);
                    }
                }
                // Rot_Z is saved before ChangeCamera and copied into the new camera, so the view
                // direction survives the switch; Rot_X and its target are set together to 720 so
                // the pitch does not ease.
                float ep = H_camera.CurCamera.Rot_Z;
                H_camera.ChangeCamera("H_Camera_Zoom");
                H_camera.CurCamera.Rot_X = H_camera.CurCamera.Targ_Rot_X = 720;
                H_camera.CurCamera.Rot_Z = H_camera.CurCamera.Targ_Rot_Z = ep;
                T_Core.MyShip.SetShipView(Ship.ViewType.Zoom);
                ConfigPanel.Singleton.CurrentHelpDataMobile = null;
            }
            else
            {
                // Leaving zoom hides only the zoom UI; the other UI shown on entry stays visible.
                NEW_UI_aditional.singletne.UI_Zoom.SetActive(false);
                float ep = H_camera.CurCamera.Rot_Z;
                H_camera.ChangeCamera("H_Camera_Main");
                H_camera.CurCamera.Rot_Z = ep;
                H_camera.CurCamera.Targ_Rot_Z = ep;
                // Restores the first-person or default ship view to match the camera mode.
                if (Auto_camera.FirstPerson)
                {
                    T_Core.MyShip.SetShipView(Ship.ViewType.FirstPerson);
                }
                else
                {
                    T_Core.MyShip.SetShipView(Ship.ViewType.Default);
                }
                ConfigPanel.Singleton.Call_BACK();
            }
        }
    }
    #region MAIN PANEL
    #region Icons Links

    /// <summary>
    /// Set by UpdatemainPanel from the item in equipment slot 9, or to null when that slot is
    /// empty; a null sprite makes the zoom hotkey do nothing.
    /// </summary>
    public Image ICON_ZOOM;// Иконка в кнопке Zoom
    public GameObject BTTN_ZOOM;
    #endregion
    #region Выбор боезапаса

    public Image SelectedAmunIcon; // иконка выбранного застовки в главном окне.
    public Text SelectedAmunText;
    public GameObject AmunList_group;
    public GameObject[] AmunList;
    public Image[] AmunList_icon;
    public Text[] AmunList_text;
    //
    public void UpdatemainPanel() //обновляет информацию в главном окне
    {
        //Иконка, перед установкой обновится в ShootSlotCanon всегда
        if (SavesManager.Profile.allSlotsEqIndx[36] >= 0)
        {
            // allSlotsEqIndx gives an item index in the profile arrays and itemProduct turns that
            // into a Tovars index; a negative slot entry means nothing equipped and the default
            // cannon sprite is used.
            Tovar targ = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[SavesManager.Profile.allSlotsEqIndx[36]]];
            CANON_SHOOT_BUTTON_ICON.sprite = ConfigPanel.GetIconTovar(targ);
        }
        else
        {
            CANON_SHOOT_BUTTON_ICON.sprite = DefaultCanon;
        }
        //Передача иконки в зум
        if (SavesManager.Profile.allSlotsEqIndx[9] >= 0)
        {
            // The zoom button icon comes from equipment slot 9 the same way; null marks zoom as
            // unavailable for the hotkey.
            Tovar side = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[SavesManager.Profile.allSlotsEqIndx[9]]];
            ICON_ZOOM.sprite = ConfigPanel.GetIconTovar(side);
        }
        else
        {
            ICON_ZOOM.sprite = null;
        }
        // Выбор типа боеприпаса
        if (SavesManager.Profile.selectedAmunition_index != -1 && SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index] == 0)
        {
            // A selected stack that has run out clears the selection so the HUD stops showing it.
            SelectedAmunition = null;
            SavesManager.Profile.selectedAmunition_index = -1;
        }


        // The icon and count show only when both the Tovar and the profile slot are set; otherwise
        // both are cleared and the count text becomes a single space.
        if (SelectedAmunition != null && SavesManager.Profile.selectedAmunition_index != -1)
        {
            SelectedAmunIcon.gameObject.SetActive(true);
            SelectedAmunIcon.sprite = ConfigPanel.GetIconTovar(SelectedAmunition);
            SelectedAmunText.text = SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index].Get().ToString();
        }
        else
        {
            SelectedAmunIcon.gameObject.SetActive(false);
            SelectedAmunText.text = " ";
            SelectedAmunition = null;
            SavesManager.Profile.selectedAmunition_index = -1;
        }
    }
    /// <summary>
    /// slot is the button position; the item index comes from the last OpenList call and
    /// SetAmunition still validates it and falls back to the first cannonball stack.
    /// </summary>
    public void SelectAmunitionSlot(int slot)
    {
        SetAmunition(Potencial_Amun_Index[slot], false);
        AmunList_group.SetActive(false);
    }

    /// <summary>
    /// Toggles the ammunition list; when opening, it shows up to AmunList.Length cannonball stacks
    /// held in itemWhere 0 with a positive count, skipping stacks whose Tovar equals the current
    /// selection.
    /// </summary>
    public void OpenList()
    {
        if (AmunList_group.activeSelf)
        {
            AmunList_group.SetActive(false);
            return;
        }

        for (int I = 0; I < AmunList.Length; I++)
        {
            AmunList[I].SetActive(false);
        }

        int Shown = 0;
        for (int I = 0; I < SavesManager.Profile.itemCount.Length; I++)
        {
            if (SavesManager.Profile.itemCount[I] > 0 && SavesManager.Profile.itemWhere[I] == 0 && SavesManager.Profile.itemProduct[I] >= 0)
            {
                Tovar target = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[I]];
                if (target._Type == AWE_global.SlotType.Canonballs && target != SelectedAmunition)
                {
                    Potencial_Amun_Index[Shown] = I;
                    AmunList[Shown].SetActive(true);
                    AmunList_icon[Shown].sprite = ConfigPanel.GetIconTovar(target);
                    AmunList_text[Shown].text = SavesManager.Profile.itemCount[I].Get().ToString();
                    Shown++;
                    if (Shown == AmunList.Length)
                    {
                        break;
                    }
                }
            }
        }
        AmunList_group.SetActive(true);
    }

    /// <summary>
    /// Passing slot 0 with Auto true makes SetAmunition pick the first available cannonball stack.
    /// </summary>
    public void SetAmunitionIfEmpty()
    {
        if (SelectedAmunition == null)
        {
            SetAmunition(0, true);
        }
    }

    /// <summary>
    /// Selects ammunition from a profile item slot: a negative slot, an empty or non-hold slot, or
    /// a non-cannonball item switches to automatic choice of the first cannonball stack in
    /// inventory order; then reloads, telegraph range and precision are reset and the panel
    /// refreshed.
    /// </summary>
    public void SetAmunition(int Int_Slot_link, bool Auto)
    {
        if (Int_Slot_link < 0)
        {
            Auto = true;
        }
        else if (SavesManager.Profile.itemCount[Int_Slot_link] <= 0 || SavesManager.Profile.itemWhere[Int_Slot_link] != 0 || SavesManager.Profile.itemProduct[Int_Slot_link] < 0)
        {
            Auto = true;
        }
        else if (ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[Int_Slot_link]]._Type != AWE_global.SlotType.Canonballs)
        {
            Auto = true;
        }

        // If the automatic search finds nothing, the previous selection is kept and
        // UpdatemainPanel clears it when its stack is empty.
        if (Auto)
        {
            // Первый подходящий боеприпас
            for (int I = 0; I < SavesManager.Profile.itemCount.Length; I++)
            {
                if (SavesManager.Profile.itemCount[I] > 0 && SavesManager.Profile.itemWhere[I] == 0 && SavesManager.Profile.itemProduct[I] >= 0)
                {
                    Tovar target = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[I]];
                    if (target._Type == AWE_global.SlotType.Canonballs)
                    {
                        SelectedAmunition = target;
                        SavesManager.Profile.selectedAmunition_index = I;
                        break;
                    }
                }
            }
        }
        else
        {
            SelectedAmunition = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[Int_Slot_link]];
            SavesManager.Profile.selectedAmunition_index = Int_Slot_link;
        }

        if (SelectedAmunition != null)
        {
            // After the first shot, changing ammunition restarts both reload counters: 0 normally,
            // -5 with the reload debuff, plus 2 with the totem buff, so debuff and buff together
            // give -3.
            if (!NoShootsYet)
            {
                if (T_Core.MyShip.debuf_C_reload)
                {
                    T_Core.MyShip.AUTO_reload_left = -5;
                    T_Core.MyShip.AUTO_reload_right = -5;
                }
                else
                {
                    T_Core.MyShip.AUTO_reload_left = 0;
                    T_Core.MyShip.AUTO_reload_right = 0;
                }

                if (SavesManager.Profile.totemBuffs[1] > 0)
                {
                    T_Core.MyShip.AUTO_reload_left += 2;
                    T_Core.MyShip.AUTO_reload_right += 2;
                }
            }
            // Range is (__distance_addon + ammunition _distance) * DistanceEtalon: an addon of 2,
            // distance 10 and etalon 5 give 60.
            T_Core.MyShip.Telegraph_LEFT.SetParams_Line(ConfigPanel.__distance_addon * AdvCnfg.DistanceEtalon + SelectedAmunition._distance * AdvCnfg.DistanceEtalon, WIDE);
            T_Core.MyShip.Telegraph_RIGHT.SetParams_Line(ConfigPanel.__distance_addon * AdvCnfg.DistanceEtalon + SelectedAmunition._distance * AdvCnfg.DistanceEtalon, WIDE);
            if (!NoShootsYet)
            {
                T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
                T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
            }
        }
        else
        {
            T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
            T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
        }
        // Resets aim times and recomputes PrecissionShootTime, then redraws the panel for the new
        // selection.
        SetPrecission();
        UpdatemainPanel();
    }
    #region Стрельба
    public Image CANON_SHOOT_BUTTON_ICON;
    public Sprite DefaultCanon;
    /// <summary>
    /// Fires each side whose reload counter is past the threshold and whose telegraph has a target,
    /// with precision based on aim time; each fired side may start a cinematic camera and gets its
    /// aim time, reload counter and telegraph reset.
    /// </summary>
    public void Manual_Shoot()
    {
        if (NewControlling.isDisabledShooting)
        {
            return;
        }

        #region Перезарядка и точность
        // Precision factor per side: with PrecissionShootTime 2.3 and 1.15 s of aim it is 0.3 +
        // 0.7 / 2.3 * 1.15 = 0.65.
        float ShootPrecission_z_driven_Right = 0.3f + 0.7f / PrecissionShootTime * T_Core.MyShip.PrecissionTime_RIGHT;
        float ShootPrecission_z_driven_Left = 0.3f + 0.7f / PrecissionShootTime * T_Core.MyShip.PrecissionTime_LEFT;

        int result = 0;
        int indicate = 0;

        // Reload threshold is __ReloadSpeed / (0.1 + Efective_Case * 0.9): a speed of 10 and
        // Efective_Case 0.5 give 10 / 0.55, about 18.2, and the counter must be above it.
        if (T_Core.MyShip.AUTO_reload_left > ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f) && T_Core.MyShip.Telegraph_LEFT.MyTargets[0] != null)
        {
            // The selected profile slot must still hold ammunition; otherwise result stays 0 and
            // nothing on that side is reset.
            if (SavesManager.Profile.selectedAmunition_index >= 0 && SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index] > 0)
            {
                result = T_Core.MyShip.CTRL_Shoot(SelectedAmunition, true, false, ShootPrecission_z_driven_Left);
            }

            if (result != 0)
            {
                indicate++;
                // The setting is compared against a roll of 0 to 99, so a value of 30 starts a
                // cinematic on about 30 percent of shots, and only while the cooldown is over and
                // no pointer is held.
                if (UnityEngine.Random.Range(0, 100) < SingletonMonoBehaviour<SavesManager>.Instance.Settings.cinematicCameraDuration && cinematic_culldown <= 0 && !H_input.Down[0] && !H_input.Downed[0] && !H_input.Downed[1])
                {
                    if (T_Core.MyShip.Telegraph_LEFT.MyTargets[0].CameraOffsetGO != null)
                    {
                        // Left shots pick LeftRightDamageCamera entries 0 to 3 and right shots 4
                        // to 7, so that array needs at least eight entries.
                        Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(0, 4)], CinematicSeconds, T_Core.MyShip.Telegraph_LEFT.MyTargets[0].CameraOffsetGO.transform);
                    }
                    else
                    {
                        Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(0, 4)], CinematicSeconds);
                    }
                    cinematic_culldown = cinematic_culldown_set;
                }

                T_Core.MyShip.PrecissionTime_LEFT = 0;

                if (T_Core.MyShip.debuf_C_reload)
                {
                    T_Core.MyShip.AUTO_reload_left = -5;
                }
                else
                {
                    T_Core.MyShip.AUTO_reload_left = 0;
                }

                if (SavesManager.Profile.totemBuffs[1] > 0)
                {
                    T_Core.MyShip.AUTO_reload_left += 2;
                }
                T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
                // TargetLeft must carry a Ship component, as its aim marker is turned off after
                // the shot.
                T_Core.MyShip.TargetLeft.GetComponent<Ship>().ChangeMyAimState(false);
            }
        }

        // result is cleared so the left side's outcome cannot count as a right shot.
        result = 0;

        if (T_Core.MyShip.AUTO_reload_right > ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f) && T_Core.MyShip.Telegraph_RIGHT.MyTargets[0] != null)
        {
            if (SavesManager.Profile.selectedAmunition_index >= 0 && SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index] > 0)
            {
                result = T_Core.MyShip.CTRL_Shoot(SelectedAmunition, false, true, ShootPrecission_z_driven_Right);
            }

            if (result != 0)
            {
                indicate++;
                if (UnityEngine.Random.Range(0, 100) < SingletonMonoBehaviour<SavesManager>.Instance.Settings.cinematicCameraDuration && cinematic_culldown <= 0 && !H_input.Down[0] && !H_input.Downed[0] && !H_input.Downed[1])
                {
                    if (T_Core.MyShip.Telegraph_RIGHT.MyTargets[0].CameraOffsetGO != null)
                    {
                        Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(4, 8)], CinematicSeconds, T_Core.MyShip.Telegraph_RIGHT.MyTargets[0].CameraOffsetGO.transform);
                    }
                    else
                    {
                        Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(4, 8)], CinematicSeconds);
                    }
                    cinematic_culldown = cinematic_culldown_set;
                }

                T_Core.MyShip.PrecissionTime_RIGHT = 0;

                if (T_Core.MyShip.debuf_C_reload)
                {
                    T_Core.MyShip.AUTO_reload_right = -5;
                }
                else
                {
                    T_Core.MyShip.AUTO_reload_right = 0;
                }

                if (SavesManager.Profile.totemBuffs[1] > 0)
                {
                    T_Core.MyShip.AUTO_reload_right += 2;
                }
                T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
                // TargetRight must carry a Ship component for the same reason as the left side.
                T_Core.MyShip.TargetRight.GetComponent<Ship>().ChangeMyAimState(false);
            }
        }
        #endregion
        // Firing both broadsides from one call counts toward the manoeuvre achievement.
        if (indicate == 2)
        {
            SavesManager.Profile.achievements.UpdateAchievement(Achievement.Manuevers);
        }
        #endregion
    }
    #endregion
    #region Угол телеграфа

    public Text Speed_Percent_text;
    public Text CanonRotation_text;
    #endregion
    #region Ход корабля

    public Image SpeedToggle_Icon;
    public Sprite ParusIcon_0;
    public Sprite ParusIcon_50;
    public Sprite ParusIcon_100;
    //
    public void Toggle_Speed_Stop()
    {
        // Drops the click target and trail, furls the sails and sets the steering value to 0
        // immediately rather than easing it.
        PointTarget = false;
        TrackHlight.Stop();
        SetParusSpeed(0);
        Set_spd_Icon(0);
        T_Core.MyShip.Ship_RotationChange = 0;
    }
    /// <summary>
    /// Cycles sail speed 0 to 0.5 to 1 to stop; the comparisons are exact, so any other target
    /// speed such as 0.3 goes straight to stop.
    /// </summary>
    public void Toggle_Speed()
    {
        if (NewControlling.isDisabledShipSails)
        {
            return;
        }
        if (T_Core.MyShip.Ship_TargetSpeed == 0)
        {
            SetParusSpeed(0.5f);
            Set_spd_Icon(50);
        }
        else if (T_Core.MyShip.Ship_TargetSpeed == 0.5f)
        {
            SetParusSpeed(1);
            Set_spd_Icon(100);
        }
        else
        {
            Toggle_Speed_Stop();
        }
    }
    /// <summary>
    /// 0 and 50 have their own sprite; every other value shows the full sail sprite.
    /// </summary>
    public void Set_spd_Icon(int parus)
    {
        if (parus == 0)
        {
            SpeedToggle_Icon.sprite = ParusIcon_0;
        }
        else if (parus == 50)
        {
            SpeedToggle_Icon.sprite = ParusIcon_50;
        }
        else
        {
            SpeedToggle_Icon.sprite = ParusIcon_100;
        }
    }
    #endregion
    #region Движение корабля
    public Transform shturwal;
    public Image shturwal_img; // Иконка штурвала
    /// <summary>
    /// Tracks which wheel sprite is shown so it is swapped only when steering crosses 0.9 in
    /// magnitude.
    /// </summary>
    private bool SpriteBlured = false;
    public Sprite whell_normal;
    public Sprite whell_blured;
    /// <summary>
    /// Wheel angle in degrees, lowered by steering * 380 per second; it rotates the HUD wheel
    /// around Z and, in first person, the ship's wheel around Y with the opposite sign.
    /// </summary>
    public float Roter;

    //Flags
    public void setLeft_touch(bool set)
    {
        // Bound to a touch button; the flag acts as a held turn key until released.
        Pressed_Left = set;
    }
    public void setRight_touch(bool set)
    {
        Pressed_Right = set;
    }
    /// <summary>
    /// Turns off mouse-driven camera rotation and cursor locking on both zoom and main cameras and
    /// shows the cursor, only if mouse look was on.
    /// </summary>
    public void ExitMouseLook()
    {
        if (H_input.MouseMoveCam_ON)
        {
            H_input.MouseMoveCam_ON = false;
            H_Settings.singletone.zoomCam.Rot_By_MouseMove = false;
            H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = false;
            H_Settings.singletone.mainCam.Rot_By_MouseMove = false;
            H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = false;
            H_input.Show_Cursor();
            H_input.SetCursorLockState();
        }
    }
    //
    public GameObject Arrow1_area;
    public GameObject Arrow2_area;
    public Image RightBg;
    public Image LeftBg;

    /// <summary>
    /// Ship heading from the previous frame, used to turn the camera with the ship when camera
    /// follow is on.
    /// </summary>
    private float WasShip_Rot;

    public void Rot_LEFT()
    {
        // Called every frame while a left input is held; moves Ship_RotationChange toward -1
        // through H_math.Fade.
        H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -1, 2);
    }
    public void Rot_RIGHT()
    {
        // Right counterpart of Rot_LEFT, moving the value toward 1.
        H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 1, 2);
    }
    public void Rot_STOP()
    {
        // Used whenever no turn input applies, moving the value toward 0.
        H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0, 2);
    }
    #endregion

    #endregion
    #region Активные Артефакты

    /// <summary>
    /// Shows currentArtefactPower divided by ConfigPanel.__ArtefMagicMax, updated in UpdateMyShip.
    /// </summary>
    public Slider ArtefactPower;
    public Text[] Artefact_reload_culldown;
    public Text[] Artefact_txt_power;
    public Text[] Artefact_txt_energycost;
    public Button[] Artefact_ICON;
    public Image[] Atefact_BG;


    /// <summary>
    /// Activates the artefact in slot loc; each FindNearesShip call overwrites NearestEnemyShip, so
    /// the result is copied right after each search and the order of calls decides which target
    /// goes to which argument of RunArtefact.
    /// </summary>
    public void DownArtefacet(int loc)
    {
        if (NewControlling.isDisabledArtefact)
        {
            return;
        }

        bool EnemyCountTest = false;
        T_Core.MyShip.FindNearesShip(false, Ship.searchRadius);
        // Tells RunArtefact whether any enemy exists within Ship.searchRadius at all.
        EnemyCountTest = T_Core.MyShip.NearestEnemyShip != null;

        T_Core.MyShip.FindNearesShip(false, 210f);
        Ship sd = T_Core.MyShip.NearestEnemyShip;

        T_Core.MyShip.FindNearesShip(true, 210f, false);
        Ship sdr = T_Core.MyShip.NearestEnemyShip;

        T_Core.MyShip.FindNearesShip(true, 2.5f, false, false);
        Ship sdraggres = T_Core.MyShip.NearestEnemyShip;

        T_Core.MyShip.RunArtefact(loc, 1.0f, sd, sdr, sdraggres, EnemyCountTest, true);

        // The last search left NearestEnemyShip at the 2.5 radius result, so the aggro target is
        // searched again before it is stored.
        T_Core.MyShip.FindNearesShip(true, Ship.searchRadius, false);
        EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
    }

    /// <summary>
    /// A button is interactable when artefact power covers the Tovar's energy cost plus the perk
    /// cost for that slot, its activation countdown is over and artefacts are allowed: power 40
    /// with cost 30 plus 5 passes.
    /// </summary>
    public void CheckArtefactEnabing()
    {
        for (int I = 0; I < T_Core.MyShip.ArtefactsLimit; I++)
        {
            if (T_Core.MyShip.ArtefactTovar[I] != null)
            {
                //Иконка
                bool result = SavesManager.Profile.currentArtefactPower >= (T_Core.MyShip.ArtefactTovar[I]._ArtefEnergyCost + ConfigPanel.Artef_perk_EnCost[I]) && ConfigPanel.ArtefactACTIVATION[I] <= 0 && !isDisabledArtefact;
                Artefact_ICON[I].interactable = result;
            }
        }
    }
    #endregion

    #region PickUP

    /// <summary>
    /// Starts a loot sweep: the flag makes the next ProcessPickup take everything visible, and
    /// CheckPickUp of -1 makes that pass run on the next UpdateMyShip.
    /// </summary>
    public void PickUP()
    {
        PickUpAllWithPercent = true;
        CheckPickUp = -1;
        AnyLootAround = false;
    }

    /// <summary>
    /// Walks PickUp.list, collects loot that is close or caught by a sweep, adds items and piastres
    /// to the profile with notifications, and saves once at the end if anything was gained.
    /// </summary>
    private void ProcessPickup()
    {
        AnyLootAround = false;
        Vector3 ShipPos = T_Core.MyShip.transform.position;
        int PiastresSumm = 0;
        bool NeedSave = false;

        foreach (GameObject Loot in PickUp.list)
        {
            float Distance = H_math.FindDistance3D_opt(Loot.transform.position, ShipPos);
            // Loot more than 12000 units away is destroyed after one second, but this pass can
            // still collect it.
            if (Distance > 12000f)
            {
                Destroy(Loot, 1f);
            }

            PickUp LootPickUp = Loot.GetComponent<PickUp>();
            // Loot within 2.2 units is always taken; a sweep also takes loot whose meshes are
            // shown and which did not come from the location.
            if (Distance < 2.2f || (PickUpAllWithPercent && LootPickUp != null && LootPickUp.MeshesEnabled() && !LootPickUp.spawnedFromLocation))
            {
                int Count = LootPickUp.Count;
                int Type = LootPickUp.Type;

                // бонус к деньгам на лёгкой и средней сложности
                if (Type <= -1)
                {
                    // Money gets a bonus with integer division: at difficulty 0.65 or below a
                    // stack of 7 becomes 10, at exactly 1.0 it becomes 8, other difficulties keep
                    // 7.
                    if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty <= 0.65f)
                    {
                        Count += Count / 2;
                    }
                    if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty == 1f)
                    {
                        Count += Count / 4;
                    }
                }

                if (PickUpAllWithPercent)
                {
                    // Sweeps keep 70 percent, rounded by Mathf.RoundToInt: 10 becomes 7, 5 becomes
                    // 4, and 1 stays 1.
                    Count = Mathf.RoundToInt(Count * 0.7f);
                }

                if (Count != 0)
                {
                    if (PickUpAllWithPercent)
                    {
                        // In a sweep each item stack is added and announced on its own, while
                        // piastres from both money types are summed and paid once after the loop.
                        if (Type >= 0)
                        {
                            Tovar target = ConfigPanel.Singleton.TowarListLoad.Tovars[Type];
                            if (SavesManager.Profile.AddTovarUNIVERSAL(Type, Count, 0, false, true))
                            {
                                H_Notify.AddNotify(ConfigPanel.GetIconTovar(target), 5f, false, "+" + Count.ToString() + " ", target._Type == AWE_global.SlotType.Flag || target._Type == AWE_global.SlotType.Fraction, false, true, -1, false);
                                NeedSave = true;
                            }
                        }
                        if (Type == -1)
                        {
                            PiastresSumm += Count;
                        }
                        else if (Type == -2)
                        {
                            // Money of type -2 is worth 13 piastres per unit, in sweeps and in
                            // close pickups alike.
                            PiastresSumm += Count * 13;
                        }
                    }
                    else if (Type >= 0)
                    {
                        Tovar target = ConfigPanel.Singleton.TowarListLoad.Tovars[Type];
                        if (SavesManager.Profile.AddTovarUNIVERSAL(Type, Count, 0, false, true))
                        {
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(target), 5f, false, "+" + Count.ToString() + " ", target._Type == AWE_global.SlotType.Flag || target._Type == AWE_global.SlotType.Fraction, false, true, -1, false);
                            NeedSave = true;
                        }
                    }
                    else if (Type == -1)
                    {
                        SavesManager.Profile.ChangePiastres(Count, true, true);
                        Analytics.singletone.EventPiastrIn("ProcessPickup", Count.ToString());
                        NeedSave = true;
                    }
                    else if (Type == -2)
                    {
                        SavesManager.Profile.ChangePiastres(Count * 13, true, true);
                        Analytics.singletone.EventPiastrIn("ProcessPickup", (Count * 13).ToString());
                        NeedSave = true;
                    }
                }
                // The loot object is destroyed whether or not AddTovarUNIVERSAL accepted the item.
                Destroy(Loot);
            }
            else if (!Loot.GetComponent<PickUp>().spawnedFromLocation)
            {
                // Remaining loot keeps AnyLootAround true only if it did not come from the
                // location.
                AnyLootAround = true;
            }
        }

        // The sweep ends here and pays its piastre sum in one call; the flag is cleared even when
        // nothing was found.
        if (PickUpAllWithPercent)
        {
            if (PiastresSumm > 0)
            {
                SavesManager.Profile.ChangePiastres(PiastresSumm, true, false);
                Analytics.singletone.EventPiastrIn("ProcessPickup", PiastresSumm.ToString());
                NeedSave = true;
            }
            PickUpAllWithPercent = false;
        }

        if (NeedSave)
        {
            // One save covers every gain from this pass.
            H_Core.GLOBAL_SAVE(true, true, true, true);
        }
    }
    #endregion

    #region Zoom
    public void Zoom_Btn_Act()
    {
        // Enters zoom only when not zoomed, with no boarding dialog or boarding in progress and
        // the spyglass allowed; the touch turn flags are cleared so the ship does not keep turning
        // behind the zoom view.
        if (zoom == false && !BoardingResult.activeSelf && T_Core.MyShip.UnderAbordage == null && !isDisabledSpyGlass)
        {
            setLeft_touch(false);
            setRight_touch(false);
            H_Network.singletone.NewChatInput.gameObject.SetActive(false);
            SetZoom(true);
            // Ten frames of protection against leaving zoom: ProcessControlls calls this on the
            // zoom key, and without the block UpdateMyShip would see the same key press in the
            // same frame and leave zoom again.
            BlockUnzoomOneFrame = 10;
        }
    }

    #endregion
    #region OnSettingsLoaded
    public void OnSettingsLoaded(object obj)
    {
        // Keeps the cached settings object current after a reload.
        settings = SingletonMonoBehaviour<SavesManager>.Instance.Settings;
    }
    #endregion

    void Start()
    {
        // Cached here so ProcessControlls can read key bindings from the first Update.
        settings = SingletonMonoBehaviour<SavesManager>.Instance.Settings;
        PCBoardingWaiter.SetActive(false);
        // Starts on the main camera with the zoom UI hidden.
        SetZoom(false);

        NEW_UI_aditional.singletne.UI_fight_victory_speedUP.transform.SetParent(MORALE_BAR_speed);
        // As the first sibling it is drawn behind the other children of the morale speed bar.
        NEW_UI_aditional.singletne.UI_fight_victory_speedUP.transform.SetAsFirstSibling();

        var pathEmission = TrackHlight.emission;
        pathEmission.enabled = true;
        // Emission is enabled but the system is stopped, so the trail only shows once
        // ProcessPointToSwim calls Play.
        TrackHlight.Stop();
    }

    void FixedUpdate()
    {
        // Counts stereo 3D time; after 3600 seconds a reminder is offered only while the global
        // map is shown, and choosing "off" sets TV3DRender to false.
        if (H_camera.Stereo3D)
        {
            timer3D += Time.fixedDeltaTime;
            if (timer3D > 3600 && NewGlobalMap.MapShowed)
            {
                timer3D = 0;
                H_Message.ShowMessage("TooLong3D", "close", "off", () =>{ }, () =>{ SingletonMonoBehaviour<SavesManager>.Instance.Settings.TV3DRender = false;});
                return;
            }
        }
        else
        {
            // Leaving stereo resets the counter, so only continuous stereo time counts.
            if (timer3D != 0)
            {
                timer3D = 0;
            }
        }
    }

    void Update()
    {
        // Input is processed every frame, including while the global map is shown.
        ProcessControlls();
        if (NewGlobalMap.MapShowed)
        {
            // On the map only a requested sweep is finished; HUD, boarding and sea movement are
            // skipped.
            if (PickUpAllWithPercent)
            {
                ProcessPickup();
            }
            return;
        }
        if (T_Core.MyShip != null && !T_Core.MyShip.DEFEATED && H_Core.Main_Gameplay)
        {
            UpdateMyShip();
        }

        if (H_Core.Main_Gameplay)
        {
            ProcessSeaMovement();
        }
    }

    /// <summary>
    /// Updates speed text, loot scan, wheel and steering sounds, zoom exit, artefact power, reload
    /// and precision displays and the cinematic timer, then runs the half-second and tenth-second
    /// work, which includes the boarding countdown.
    /// </summary>
    public void UpdateMyShip()
    {
        // A multiplier of 1.15 shows "+15%" because the sign is added only for positive values;
        // 0.9 shows "-10%".
        Speed_Percent_text.text = Mathf.RoundToInt(Player_Wind_Affect_keeper * 100 - 100) + "%";
        if ((Player_Wind_Affect_keeper * 100 - 100) > 0)
        {
            Speed_Percent_text.text = Speed_Percent_text.text.Insert(0, "+");
        }
        if (Player_Wind_Affect_keeper < 1)
        {
            Speed_Percent_text.color = new Color32(248, 107, 66, 255);
        }
        else
        {
            Speed_Percent_text.color = new Color32(238, 255, 161, 255);
        }

        if (SoundScreamBlock > 0)
        {
            SoundScreamBlock -= Time.deltaTime;
        }

        #region Точность стрельбы на основании угла
        // Scans for loot every 0.5 s, or at once after PickUP set the countdown to -1.
        CheckPickUp -= Time.deltaTime;
        if (CheckPickUp < 0)
        {
            CheckPickUp = 0.5f;
            ProcessPickup();
        }

        // Base precision comes from the config each frame and scales the percentages shown below.
        T_Core.MyShip.ShootPrecission_z = ConfigPanel.__ShootZone_Precis;
        #endregion

        #region Звук маневра и штурвал
        if (Auto_camera.FirstPerson)
        {
            T_Core.MyShip.Wheel.localRotation = Quaternion.Euler(0, -Roter, 0);
        }

        // Each steering sound plays once per direction: a hard right plays the right clip and
        // re-arms the left one, so repeated hard rights without a hard left play it only once.
        if (T_Core.MyShip.Ship_RotationChange > 0.95f && !RightSound)
        {
            RightSound = true;
            LeftSound = false;
            H_Sound_Music.PlayClipAt(ManeurRight, T_Core.MyShip.transform.position, 0.6f, 1.2f, 7);

        }
        if (T_Core.MyShip.Ship_RotationChange < -0.95f && !LeftSound)
        {
            LeftSound = true;
            RightSound = false;
            H_Sound_Music.PlayClipAt(ManeurLeft, T_Core.MyShip.transform.position, 0.6f, 1.2f, 7);

        }
        #endregion


        if (zoom)
        {
            // A click or zoom key leaves zoom unless the block frames are still running or the
            // player list, chat input, menu or settings window is open.
            if (H_input.Click[0] || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.ZOOM]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.ZOOM + 1]))
            {
                if (BlockUnzoomOneFrame == 0 && !H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf && !H_Menu.singletone.Menu.activeSelf && !settingsWindows.activeSelf)
                {
                    SetZoom(false);
                }
            }
        }
        if (BlockUnzoomOneFrame > 0)
        {
            BlockUnzoomOneFrame--;
        }

        #region Counters
        //Счётчики мощности артефактов
        if (ConfigPanel.__ArtefMagicMax != 0 && ConfigPanel.ActiveArtefacts != -1)
        {
            ArtefactPower.value = (float)SavesManager.Profile.currentArtefactPower / ConfigPanel.__ArtefMagicMax;
        }

        //Перезарядка и прицел.
        var ReloadingLeft = Mathf.Clamp(ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f) - T_Core.MyShip.AUTO_reload_left, 0, 100);
        var ReloadingRight = Mathf.Clamp(ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f) - T_Core.MyShip.AUTO_reload_right, 0, 100);
        if (ReloadingLeft == 0 || SelectedAmunition == null)
        {
            // Without ammunition the side shows "!" with an empty ring.
            if (SelectedAmunition == null)
            {
                NEW_UI_aditional.singletne.ReloadTimeL.text = "!";
                NEW_UI_aditional.singletne.ReloadTimeL_img.fillAmount = 0;
            }
            else
            {
                // Ready state shows base precision times the aim factor as a percent, but only
                // once aiming has started; the ring sits at half fill.
                float newZ = T_Core.MyShip.ShootPrecission_z * (0.3f + 0.7f / PrecissionShootTime * T_Core.MyShip.PrecissionTime_LEFT);
                if (T_Core.MyShip.PrecissionTime_LEFT > 0)
                {
                    NEW_UI_aditional.singletne.ReloadTimeL.text = Mathf.RoundToInt(newZ) + "%";
                }
                else
                {
                    NEW_UI_aditional.singletne.ReloadTimeL.text = "";
                }
                NEW_UI_aditional.singletne.ReloadTimeL_img.fillAmount = 0.5f;
            }
        }
        else
        {
            if (ReloadingLeft <= 1)
            {
                NEW_UI_aditional.singletne.ReloadTimeL.text = ReloadingLeft.ToString("0.0") + " " + H_Localization.GetTextLang("sec");
            }
            else
            {
                NEW_UI_aditional.singletne.ReloadTimeL.text = ReloadingLeft.ToString("0") + " " + H_Localization.GetTextLang("sec");
            }

            // Fill runs from 0 at the start of a reload to 0.5 when ready: 6.2 of 18.2 seconds
            // left gives 0.5 - 0.34 * 0.5, about 0.33.
            NEW_UI_aditional.singletne.ReloadTimeL_img.fillAmount = 0.5f - ((1 / (ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f)) * ReloadingLeft) * 0.5f);
        }

        if (ReloadingRight == 0 || SelectedAmunition == null)
        {
            if (SelectedAmunition == null)
            {
                NEW_UI_aditional.singletne.ReloadTimeR.text = "!";
                NEW_UI_aditional.singletne.ReloadTimeR_img.fillAmount = 0;
            }
            else
            {
                float newZ = T_Core.MyShip.ShootPrecission_z * (0.3f + 0.7f / PrecissionShootTime * T_Core.MyShip.PrecissionTime_RIGHT);
                if (T_Core.MyShip.PrecissionTime_RIGHT > 0)
                {
                    NEW_UI_aditional.singletne.ReloadTimeR.text = Mathf.RoundToInt(newZ) + "%";
                }
                else
                {
                    NEW_UI_aditional.singletne.ReloadTimeR.text = "";
                }
                NEW_UI_aditional.singletne.ReloadTimeR_img.fillAmount = 0.5f;
            }
        }
        else
        {
            if (ReloadingRight <= 1)
            {
                NEW_UI_aditional.singletne.ReloadTimeR.text = ReloadingRight.ToString("0.0") + " " + H_Localization.GetTextLang("sec");
            }
            else
            {
                NEW_UI_aditional.singletne.ReloadTimeR.text = ReloadingRight.ToString("0") + " " + H_Localization.GetTextLang("sec");
            }

            NEW_UI_aditional.singletne.ReloadTimeR_img.fillAmount = 0.5f - ((1 / (ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f)) * ReloadingRight) * 0.5f);
        }
        #endregion


        #region Cinematic control5
        if (cinematic_culldown > 0)
        {
            cinematic_culldown -= Time.deltaTime;
        }
        if (cinematic > 0)
        {
            cinematic -= Time.deltaTime;
            // Follow rotation turns on once less than 1.95 s of the cinematic remains and the
            // camera has something to follow.
            H_camera.CurCamera.Rot_As_Fallow_Active = cinematic < 1.95f && H_camera.CurCamera.Rot_As_Fallow_object != null;
            if (cinematic <= 0)
            {
                Auto_camera.OffRakurs();
            }
        }
        #endregion

        #region Для производительности
        timer05 += Time.deltaTime;

        //Часть, что обрабатывается два раза в секунду.
        if (timer05 > 0.5f)
        {
            timer05 = 0;
            Update2PerSec();
        }
        #endregion

        if (PCBoardingWaiter.activeSelf && T_Core.MyShip.UnderAbordage == null)
        {
            // Only grows while the waiter is visible and no boarding is running; the tenth-second
            // check below compares it with 1.
            PCBoardingTimer.fillAmount += 0.33f * Time.deltaTime;
        }

        timer01 += Time.deltaTime;

        //Часть, что обрабатывается 10 раз в секунду
        if (timer01 > 0.1f)
        {
            timer01 = 0;

            #region Абордаж с компьютера
            // Boarding needs no boarding in progress; both checks compare squared distances, so
            // under 0.3 means closer than about 0.55 units.
            if (T_Core.MyShip.UnderAbordage == null)
            {
                float ShipABBorder_Board = 10000f;
                float ShipABBorder_FreeBoard = 10000f;
                // First check, for ships without a multiplayer name: distance from the enemy to
                // each of the player's boarding areas when either area is active.
                if (T_Core.MyShip.NearestEnemyShip != null && !T_Core.MyShip.DEFEATED && !T_Core.MyShip.NearestEnemyShip.DEFEATED && !T_Core.MyShip.NearestEnemyShip.BoardedOnce && T_Core.MyShip.NearestEnemyShip.MultiplayerName.Length <= 1 && T_Core.MyShip.NearestEnemyShip.UnderAbordage == null)
                {
                    if (T_Core.MyShip.BoardingArea1.activeSelf || T_Core.MyShip.BoardingArea2.activeSelf)
                    {
                        ShipABBorder_Board = (T_Core.MyShip.NearestEnemyShip.transform.position - T_Core.MyShip.BoardingArea1.transform.position).sqrMagnitude;
                        ShipABBorder_FreeBoard = (T_Core.MyShip.NearestEnemyShip.transform.position - T_Core.MyShip.BoardingArea2.transform.position).sqrMagnitude;
                    }
                }
                // Second check: distance from the player's ship to each of the enemy's boarding
                // areas; when it applies it replaces the first result, and it also needs the
                // player's crew and hull above 0.
                if (T_Core.MyShip.UnderAbordage == null && T_Core.MyShip.NearestEnemyShip != null && T_Core.MyShip.team_HP.Get() > 0 && T_Core.MyShip.case_HP.Get() > 0 && !T_Core.MyShip.DEFEATED && !T_Core.MyShip.NearestEnemyShip.DEFEATED && T_Core.MyShip.NearestEnemyShip.UnderAbordage == null && !T_Core.MyShip.NearestEnemyShip.BoardedOnce)
                {
                    if ((T_Core.MyShip.NearestEnemyShip.BoardingArea1 != null && T_Core.MyShip.NearestEnemyShip.BoardingArea1.activeSelf) || (T_Core.MyShip.NearestEnemyShip.BoardingArea2 != null && T_Core.MyShip.NearestEnemyShip.BoardingArea2.activeSelf))
                    {
                        ShipABBorder_Board = (T_Core.MyShip.NearestEnemyShip.BoardingArea1.transform.position - T_Core.MyShip.transform.position).sqrMagnitude;
                        ShipABBorder_FreeBoard = (T_Core.MyShip.NearestEnemyShip.BoardingArea2.transform.position - T_Core.MyShip.transform.position).sqrMagnitude;
                    }
                }
                // An enemy that was already boarded once is marked defeated as soon as it is the
                // nearest enemy again.
                if (T_Core.MyShip.NearestEnemyShip != null && T_Core.MyShip.case_HP.Get() > 0 && T_Core.MyShip.NearestEnemyShip.BoardedOnce && !T_Core.MyShip.NearestEnemyShip.DEFEATED)
                {
                    T_Core.MyShip.NearestEnemyShip.DEFEATED = true;
                }
                if (ShipABBorder_Board < 0.3f || ShipABBorder_FreeBoard < 0.3f)
                {
                    // Entering range shows the waiter with an empty timer.
                    if (!PCBoardingWaiter.activeSelf && T_Core.MyShip.UnderAbordage == null)
                    {
                        PCBoardingWaiter.SetActive(true);
                        PCBoardingTimer.fillAmount = 0;
                    }
                    // Once the timer is full both ships are linked to each other, the enemy is
                    // marked as boarded once and as hit by the player, and boarding starts behind
                    // a black screen.
                    if (PCBoardingTimer.fillAmount >= 1)
                    {
                        PCBoardingWaiter.SetActive(false);
                        PCBoardingTimer.fillAmount = 0;
                        T_Core.MyShip.UnderAbordage = T_Core.MyShip.NearestEnemyShip;

                        T_Core.MyShip.NearestEnemyShip.UnderAbordage = T_Core.MyShip;
                        T_Core.MyShip.UnderAbordage.lastHitedBy = T_Core.MyShip;

                        T_Core.MyShip.NearestEnemyShip.BoardedOnce = true;

                        H_blackScreen.CallBlackScreen(() =>
                        {
                            Explore.Singletone.InitBoarding();
                        });
                    }
                }
                else
                {
                    // Leaving range hides the waiter and resets its timer, so the countdown starts
                    // again from zero.
                    if (PCBoardingWaiter.activeSelf)
                    {
                        PCBoardingWaiter.SetActive(false);
                        PCBoardingTimer.fillAmount = 0;
                    }
                }
            }
            #endregion
        }
    }

    #region Sea Movement
    /// <summary>
    /// -7777 marks that no grid cell has been recorded yet; the first call takes the current cell
    /// instead of opening the world.
    /// </summary>
    private int PrevOWcrdX = -7777;
    private int PrevOWcrdY = -7777;

    private void ProcessSeaMovement()
    {
        if (T_Core.MyShip == null)
        {
            return;
        }

        #region Напрямую с OW
        // World position becomes map coordinates through (x + OFFSET.x) / SCALE_COORD, then a grid
        // cell; z is used for the map Y axis.
        int CrX = NewGlobalMap.WrldToGridX((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD);
        int CrY = NewGlobalMap.WrldToGridY((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD);

        if (PrevOWcrdX == -7777) //Начало.
        {
            PrevOWcrdX = CrX; //Начало.
        }

        if (PrevOWcrdY == -7777) //Начало.
        {
            PrevOWcrdY = CrY; //Начало.
        }

        // NewGlobalMap.OpenWorld runs only when the ship enters a new grid cell.
        if (PrevOWcrdX != CrX || PrevOWcrdY != CrY)
        {
            PrevOWcrdX = CrX;
            PrevOWcrdY = CrY;
            NewGlobalMap.singletone.OpenWorld(false, true); // ненужная нагрузка при стоянке.
        }

        // Advances the day by 0.019 per second of play; the second argument tells DayProcAdd
        // whether no enemy is in view.
        NewGlobalMap.DayProcAdd(0.019f * Time.deltaTime, EnemyInVISION == null);

        // WriteFromOpenWorld advances every frame and wraps, so it runs 1 up to WayPoints.Length -
        // 1 and slot 0 is never written here: with five waypoints it cycles 1, 2, 3, 4.
        if (NewGlobalMap.WriteFromOpenWorld >= NewGlobalMap.singletone.WayPoints.Length - 1) // По новой.
        {
            NewGlobalMap.WriteFromOpenWorld = 0;
        }

        if (NewGlobalMap.WriteFromOpenWorld < NewGlobalMap.singletone.WayPoints.Length - 1)
        {
            NewGlobalMap.WriteFromOpenWorld++;
            Vector3 diff = T_Core.MyShip.transform.position - NewGlobalMap.OpenWrldLastCrd;
            // A route point is placed when the ship has moved more than the square root of 95,
            // about 9.75 units, since the last point, and each point adds 1 to distancePassed.
            if (diff.sqrMagnitude > 95)
            {
                Vector3 cd = (T_Core.MyShip.transform.position + NewGlobalMap.OFFSET) / NewGlobalMap.SCALE_COORD;
                cd.y = 0;
                NewGlobalMap.singletone.ShipPoint.position = cd;
                NewGlobalMap.singletone.ShipPointVirtual = cd;

                NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].gameObject.SetActive(true);
                NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].sprite = NewGlobalMap.singletone.PassedPointWay;

                // The marker is turned to the ship heading with a 90 degree offset and placed at
                // the same map coordinates as the ship marker.
                NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].transform.localRotation = Quaternion.Euler(0, 0, -T_Core.MyShip.Ship_RotationCurr360 + 90);
                NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].transform.position = new Vector3((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD, 0, (T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD);

                SavesManager.Statictics.distancePassed += 1;
                SimpleFogOfWar.FogOfWarSystem.Instance.ExternalUpdate((T_Core.MyShip.transform.position + NewGlobalMap.OFFSET) / NewGlobalMap.SCALE_COORD);

                NewGlobalMap.OpenWrldLastCrd = T_Core.MyShip.transform.position;
            }
        }
        #endregion
    }
    #endregion

    #region Update 2 per second
    /// <summary>
    /// Refreshes the aggro target and target HP bars, removes a distant AI ship when no map ship is
    /// near it, and spawns at most one pending scripted event ship.
    /// </summary>
    private void Update2PerSec()
    {
        #region Link camera btn hp and aggro
        T_Core.MyShip.FindNearesShip(true, Ship.searchRadius, false);
        EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
        //Link camera btn hp and aggro
        if (EnemyInAGR != null)
        {
            if (NEW_UI_aditional.singletne.UI_Journal.activeSelf)
            {
                Journal.singletone.Close_Journal();
            }
            for (int I = 0; I < CamAlignHP.Length; I++)
            {
                if (CamShipLink[I] != null)
                {
                    // HP bar fill is hull over maximum hull: 300 of 1200 gives 0.25.
                    CamAlignHP[I].fillAmount = (float)CamShipLink[I].case_HP.Get() / (float)CamShipLink[I].Max_HP_case.Get();
                }
            }
        }
        #endregion

        #region Поиск корабля в зоне видимости и его авто-ликвидация.
        T_Core.MyShip.FindNearesShip(false, 1800f, false);
        EnemyInVISION = T_Core.MyShip.NearestEnemyShip;
        // Called for its effect on NearestEnemyShip, which the boarding check in UpdateMyShip
        // reads; the result is not stored here.
        T_Core.MyShip.FindNearesShip(false, 400f, false);

        // An AI ship beyond 1900 units is destroyed unless some map ship, converted back to world
        // coordinates with x * SCALE_COORD - OFFSET.x, lies within 1800 units of it.
        GameObject CourBetariusThere = T_Core.MyShip.FindFarShip(1900f);

        if (CourBetariusThere != null && CourBetariusThere.GetComponent<Ship>().is_AI)
        {
            bool IsThere = false;
            for (int I = 0; I < Ship.MapShipsArray.Length; I++)
            {
                if (H_math.FindDistance2D_opt(new Vector2(Ship.MapShipsArray[I].transform.position.x * NewGlobalMap.SCALE_COORD - NewGlobalMap.OFFSET.x, Ship.MapShipsArray[I].transform.position.z * NewGlobalMap.SCALE_COORD - NewGlobalMap.OFFSET.z), new Vector2(CourBetariusThere.transform.position.x, CourBetariusThere.transform.position.z)) < 1800f)
                {
                    IsThere = true;
                }
            }
            if (!IsThere)
            {
                Destroy(CourBetariusThere);
            }
        }
        #endregion

        #region Спавн кораблей скриптованных событий (временно)
        // used for spawning ships by script
        if (Events.init_count != -1 && Events.Singletone.init_param.Length - 1 > Events.init_count)
        {
            if (!H_Network.TournamentMode && !isDisabledEnemyShipSpawning)
            {
                bool cx = false;
                // A Grim_Reaper entry is skipped when any ship with CaseIndex 13 already exists.
                if (Events.Singletone.init_param[Events.init_count].ID == "Grim_Reaper")
                {
                    //We might want to check everywhere for a Grim Reaper, but i am not yet sure if this is really needed so lets allow SystemIndex 13 everywhere.
                    var ShipsArrayLength = Ship.ShipsArray.Length;

                    for (int I = 0; I < ShipsArrayLength; I++)
                    {
                        Ship fd = Ship.ShipsArray[I];

                        if (fd != null)
                        {
                            if (fd.CaseIndex == 13)
                            {
                                cx = true;
                                break;
                            }
                        }
                    }
                }

                if (!cx)
                {
                    T_Core.MySelf.InitShipAsPlayer(Events.Singletone.init_param[Events.init_count], 0, Events.Singletone.init_frac[Events.init_count],
                        Events.Singletone.init_coord[Events.init_count].x, Events.Singletone.init_coord[Events.init_count].y,
                        Events.Singletone.init_angle[Events.init_count], false, true, 0.7f, Events.Singletone.init_as_quest[Events.init_count],
                        Events.Singletone.init_as_questChangeTeam[Events.init_count], Events.Singletone.init_initial_frac[Events.init_count],
                        Events.Singletone.init_loot[Events.init_count]);
                    // The spawned ship takes the event's boarding reward switches and a link to
                    // the event that spawned it.
                    T_Core.LastSpounedShip.isDisabledRecruitment = Events.Singletone.init_boarding_reward_recruitment[Events.init_count];
                    T_Core.LastSpounedShip.isDisabledRepair = Events.Singletone.init_boarding_reward_repair[Events.init_count];
                    T_Core.LastSpounedShip.InitedFromHere = Events.Singletone.initEventThis;
                }
            }
            // The entry is consumed even in tournament mode, with spawning disabled or when
            // skipped, so it is never retried.
            Events.init_count--;
        }
        #endregion
    }
    #endregion

    #region Process Controlls
    /// <summary>
    /// Handles spectator movement and hotkeys, cannon angle, map and journal keys, then the ship
    /// block: camera follow, click tracking, click-to-swim, steering, sails, wheel, shooting, zoom,
    /// ammunition cycling and artefacts; UI windows block the ship block and stop turning.
    /// </summary>
    private void ProcessControlls()
    {
        if (H_Core.Main_Gameplay && !H_Menu.singletone.Menu.activeSelf)
        {
            #region Observer
            // In spectator mode the player's ship transform is moved directly: drag delta times 20
            // rotated by camera yaw, plus 0.005 * 20 = 0.1 units per frame for each held direction
            // key.
            if (H_Network.TournamentSpectator)
            {
                float sin = -H_math.GRADsin(H_camera.CurCamera.Rot_Z);
                float cos = -H_math.GRADcos(H_camera.CurCamera.Rot_Z);

                if (H_input.Moving[0] && !H_input.Moving[1])
                {
                    T_Core.MyShip.transform.position = T_Core.MyShip.transform.position + new Vector3(H_input.Frame_delta[0].y * 20 * sin + H_input.Frame_delta[0].x * 20 * cos, 0,
                        -(H_input.Frame_delta[0].x * 20 * sin - H_input.Frame_delta[0].y * 20 * cos));
                }

                Vector2 k_down = Vector2.zero;
                if (H_input.Gamepad_Downed[settings.gamepadMap[GP_LEFT]] || Input.GetKey(KeyCode.A))
                {
                    k_down.x = 0.005f;
                }
                if (H_input.Gamepad_Downed[settings.gamepadMap[GP_RIGHT]] || Input.GetKey(KeyCode.D))
                {
                    k_down.x = -0.005f;
                }
                if (H_input.Gamepad_Downed[settings.gamepadMap[GP_OBSERVER_FORWARD]] || Input.GetKey(KeyCode.W))
                {
                    k_down.y = -0.005f;
                }
                if (H_input.Gamepad_Downed[settings.gamepadMap[GP_OBSERVER_BACK]] || Input.GetKey(KeyCode.S))
                {
                    k_down.y = 0.005f;
                }

                T_Core.MyShip.transform.position = T_Core.MyShip.transform.position + new Vector3(k_down.y * 20 * sin + k_down.x * 20 * cos, 0,
                        -(k_down.x * 20 * sin - k_down.y * 20 * cos));
            }
            #endregion
            #region Hotkeys
            //Stats
            if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.GUI_MY_STATS]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.GUI_MY_STATS + 1]))
            {
                NEW_UI_aditional.ToggleUiDisplay();
            }
            // Slow motion cannot be toggled in a network room or on the map.
            if (!H_Network.InRoom && !NewGlobalMap.MapShowed)
            {
                if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.SLOWMO]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.SLOWMO + 1]))
                {
                    H_Core.ToggleSlowMo();
                }
            }
            if (!NewGlobalMap.MapShowed)
            {
                if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.FREE_CAM]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.FREE_CAM + 1]))
                {
                    H_camera.ToggleFreeCamera();
                }
            }

            // Camera angle relative to the bow, wrapped to 0 to 360 since C# % keeps the sign:
            // camera 30 and heading 300 give -270, then 90; under 180 selects the left side.
            float xr = H_camera.CurCamera.Rot_Z - T_Core.MyShip.Ship_RotationCurr360; //XR - без учёта направления корабля
            xr %= 360;
            if (xr < 0)
            {
                xr += 360;
            }
            #region Canonball tracking
            if (xr < 180)
            {
                CanonRotation_text.text = ShootRotationL.ToString("0.0") + "°";
            }
            else
            {
                CanonRotation_text.text = ShootRotationR.ToString("0.0") + "°";
            }
            #region Показывание карты при стрельбе в стиле F.P.
            if (Auto_camera.FirstPerson)
            {
                float WAS = T_Core.MyShip.ShowHide;
                // In first person the map slides in while the camera looks between 123 and 167
                // degrees off the bow, and the map point follows the ship at a scale of 0.0000115.
                if (xr > 123f && xr < 167f)
                {
                    H_math.Flow(ref T_Core.MyShip.ShowHide, -0.0088f, 1, 2);
                    H_math.Fade(ref T_Core.MyShip.ShowHide, -0.0088f, 0.003f);
                    T_Core.MyShip.MapPointFP.transform.localPosition = new Vector3((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) * 0.0000115f, (T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) * 0.0000115f, -0.00024f);
                    T_Core.MyShip.MapPointFP.transform.localRotation = Quaternion.Euler(0, 0, -T_Core.MyShip.Ship_RotationCurr360 - 180);
                }
                else
                {
                    H_math.Flow(ref T_Core.MyShip.ShowHide, -0.0166f, 9, 10);
                    H_math.Fade(ref T_Core.MyShip.ShowHide, -0.0166f, 0.001f);
                }
                if (WAS != T_Core.MyShip.ShowHide)
                {
                    T_Core.MyShip.MapFP.transform.localPosition = new Vector3(-0.0122f, T_Core.MyShip.ShowHide, 0.01651f);
                }
            }
            #endregion
            // The INC flags lower the angle of the side in view and DEC raises it, at
            // __Rotate_speed * 0.1 degrees per unscaled second, so slow motion does not slow
            // aiming: a speed of 50 gives 5 degrees per second.
            if (PressedINC || PressedINC_keyb)
            {
                if (xr < 180)
                {
                    ShootRotationL -= ConfigPanel.__Rotate_speed * 0.1f * Time.unscaledDeltaTime;
                    if (ShootRotationL < -ConfigPanel.__Rotate_limit)
                    {
                        ShootRotationL = -ConfigPanel.__Rotate_limit;
                    }
                }
                else
                {
                    ShootRotationR -= ConfigPanel.__Rotate_speed * 0.1f * Time.unscaledDeltaTime;
                    if (ShootRotationR < -ConfigPanel.__Rotate_limit)
                    {
                        ShootRotationR = -ConfigPanel.__Rotate_limit;
                    }
                }
            }
            if (PressedDEC || PressedDEC_keyb)
            {
                if (xr < 180)
                {
                    ShootRotationL += ConfigPanel.__Rotate_speed * 0.1f * Time.unscaledDeltaTime;
                    if (ShootRotationL > ConfigPanel.__Rotate_limit)
                    {
                        ShootRotationL = ConfigPanel.__Rotate_limit;
                    }
                }
                else
                {
                    ShootRotationR += ConfigPanel.__Rotate_speed * 0.1f * Time.unscaledDeltaTime;
                    if (ShootRotationR > ConfigPanel.__Rotate_limit)
                    {
                        ShootRotationR = ConfigPanel.__Rotate_limit;
                    }
                }
            }
            #endregion
            if (!H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
            {
                // For this action the alternate binding sits at index + 10; zoom, stats, slow
                // motion, free camera and artefacts use index + 1 instead.
                if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.JOURNAL]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.JOURNAL + 10]))
                {
                    if (NEW_UI_aditional.singletne.UI_journBtn.activeSelf && !isDisabledJournalCall)
                    {
                        NEW_UI_aditional.singletne.Call_Journal();
                    }
                }

                // The gamepad action button also fires the cannons later in this method, so one
                // press can both shoot and trigger this handler.
                if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.MAP]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.MAP + 10]) || H_input.Gamepad_Down[settings.gamepadMap[GP_ACTION]])
                {
                    //Если поиск призов не выполняется
                    if (!NEW_UI_aditional.singletne.UI_Journal.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf)
                    {
                        //Если корабль на месте.
                        if ((NEW_UI_aditional.singletne.UI_SwitchToMap.activeInHierarchy && NEW_UI_aditional.singletne.UI_SwitchToMap.transform.GetChild(0).GetComponent<Button>().interactable) //Если это кнопка выйти из порта!
                            ||
                            (NEW_UI_aditional.singletne.UI_map.transform.GetChild(0).gameObject.activeInHierarchy && NEW_UI_aditional.singletne.UI_map.transform.GetChild(0).GetChild(0).GetComponent<Button>().interactable) //Если это кнопка в карте мира, мы движемся!
                            ||
                            NEW_UI_aditional.singletne.UI_fight_pickup.activeInHierarchy //Если ищем призы!
                            )
                        {
                            //Ищем призы!
                            if (NEW_UI_aditional.singletne.UI_fight_pickup.activeSelf)
                            {
                                PickUP();
                                NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(false);
                            }
                            else
                            {
                                // Acts only when the map is not switching, that is when its shown
                                // state already equals its target state.
                                if (NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed)
                                {
                                    // вернутся назад в порт
                                    if (NewGlobalMap.MapShowed)
                                    {
                                        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop_nodelegat();
                                    }
                                    else
                                    {
                                        //идём на выход из города.
                                        ConfigPanel.Singleton.Call_Exit();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region Main Funcs

        //То что срабатывает только при старте
        if (T_Core.MyShip != null && !T_Core.MyShip.DEFEATED && H_Core.Main_Gameplay && !NewGlobalMap.MapShowed)
        {
            #region Cam Follow
            // Turns the camera by 75 percent of the ship's heading change, wrapped into -180 to
            // 180: from 350 to 10 the change is -20 and Rot_Z gains 15.
            if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.cameraFollow && Auto_camera.singletone.MainCamera.enabled)
            {
                float REZV = WasShip_Rot - T_Core.MyShip.Ship_RotationCurr360;
                WasShip_Rot = T_Core.MyShip.Ship_RotationCurr360;
                if (REZV > 180)
                {
                    REZV -= 360;
                }
                if (REZV > 180)
                {
                    REZV -= 360;
                }
                if (REZV < -180)
                {
                    REZV += 360;
                }
                if (REZV < -180)
                {
                    REZV += 360;
                }

                // The camera is not turned while the black screen is up, though the heading is
                // still recorded.
                if (!H_blackScreen.singletone.gameObject.activeSelf)
                {
                    H_camera.CurCamera.Rot_Z -= REZV * 0.75f;
                }
            }
            #endregion
            #region LockPoint code...
            if (ZoomAwait > 0)
            {
                ZoomAwait -= Time.deltaTime;
            }
            // On press the current zoom is recorded so a zoom gesture during the hold can be
            // detected.
            if (H_input.Down[0])
            {
                wasCameraZoom = false;
                ZoomAwait = 0.2f;
                wasZoom_targ = H_camera.CurCamera.Zoom;
            }
            if (H_input.Downed[0] && !wasCameraZoom)
            {
                if (wasZoom_targ != H_camera.CurCamera.Zoom)
                {
                    wasCameraZoom = true;
                }
            }
            if (H_input.Down[0])
            {
                LockPointSea = (H_Menu.singletone.Menu.activeSelf || NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf || H_Message.singletone.MsgWin.activeSelf || ConfigPanel.Singleton.BackBtn.activeSelf || H_blackScreen.singletone == null || H_blackScreen.singletone.gameObject.activeSelf);
            }
            // With both pointers up, the gesture state clears for the next press.
            if (!H_input.Downed[0] && !H_input.Downed[1])
            {
                wasCameraZoom = false;
                ZoomAwait = -0.1f;
            }
            #endregion

            // Any of these windows blocks steering, sails, shooting and hotkeys, and the ship then
            // stops turning.
            if (!H_Menu.singletone.Menu.activeSelf && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && !H_Message.singletone.MsgWin.activeSelf && !ConfigPanel.Singleton.BackBtn.activeSelf)
            {
                ProcessPointToSwim();

                // While the click target is active, ProcessPointToSwim owns the steering value, so
                // manual steering, sail keys and the wheel display are skipped.
                if (!PointTarget)
                {
                    if (!isDisabledShipRotation)
                    {
                        //little tricks
                        if (Input.GetKey(settings.keys[(int)B12_Intup_Type.LEFT]) || Input.GetKey(settings.keys[(int)B12_Intup_Type.LEFT + 10]) || H_input.Gamepad_Downed[settings.gamepadMap[GP_LEFT]] || Pressed_Left)
                        {
                            Rot_LEFT();
                        }
                        else if (Input.GetKey(settings.keys[(int)B12_Intup_Type.RIGHT]) || Input.GetKey(settings.keys[(int)B12_Intup_Type.RIGHT + 10]) || H_input.Gamepad_Downed[settings.gamepadMap[GP_RIGHT]] || Pressed_Right)
                        {
                            Rot_RIGHT();
                        }
                        else
                        {
                            Rot_STOP();
                        }
                    }
                    else
                    {
                        Rot_STOP();
                    }

                    #region Speed (wind) control
                    if (!isDisabledShipSails && !H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
                    {
                        // The gamepad sail button cycles: 0.1 or less goes to half, 0.9 or less to
                        // full, otherwise to stop.
                        if (H_input.Gamepad_Down[settings.gamepadMap[GP_SAILS]])
                        {
                            if (T_Core.MyShip.Ship_TargetSpeed <= 0.1f)
                            {
                                SetParusSpeed(0.5f);
                                Set_spd_Icon(50);
                            }
                            else if (T_Core.MyShip.Ship_TargetSpeed <= 0.9f)
                            {
                                SetParusSpeed(1);
                                Set_spd_Icon(100);
                            }
                            else
                            {
                                SetParusSpeed(0);
                                Set_spd_Icon(0);
                            }
                        }
                        // The sail-down key steps full to half and anything else to stop; the
                        // full-sail key steps stop to half and anything else to full.
                        if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.BEZ_HOD]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.BEZ_HOD + 10]))
                        {
                            if (T_Core.MyShip.Ship_TargetSpeed > 0.9f)
                            {
                                SetParusSpeed(0.5f);
                                Set_spd_Icon(50);
                            }
                            else
                            {
                                SetParusSpeed(0);
                                Set_spd_Icon(0);
                            }
                        }
                        if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.FULL_MOVE]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.FULL_MOVE + 10]))
                        {
                            if (T_Core.MyShip.Ship_TargetSpeed <= 0.1f)
                            {
                                SetParusSpeed(0.5f);
                                Set_spd_Icon(50);
                            }
                            else
                            {
                                SetParusSpeed(1);
                                Set_spd_Icon(100);
                            }
                        }
                    }
                    #endregion
                    #region Wheel rotation
                    if (!SpriteBlured && Mathf.Abs(T_Core.MyShip.Ship_RotationChange) > 0.9f)
                    {
                        SpriteBlured = true;
                        shturwal_img.sprite = whell_blured;
                    }
                    if (SpriteBlured && Mathf.Abs(T_Core.MyShip.Ship_RotationChange) <= 0.9f)
                    {
                        SpriteBlured = false;
                        shturwal_img.sprite = whell_normal;
                    }

                    // The wheel spins 380 degrees per second at full steering and is kept below
                    // 360.
                    Roter -= T_Core.MyShip.Ship_RotationChange * 380 * Time.deltaTime;
                    if (Roter > 360)
                    {
                        Roter -= 360;
                    }

                    if (Roter < 0)
                    {
                        Roter += 0;
                    }
                    shturwal.rotation = Quaternion.Euler(0, 0, Roter);

                    #endregion
                }

                // Cleared every frame and set again below from held keys; the angle code earlier
                // in this method reads them, so held keys act one frame later.
                PressedINC_keyb = false;
                PressedDEC_keyb = false;

                #region Manual shoot
                #region Стрельба
                if (!H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
                {
                    if (!isDisabledCannonRotation)
                    {
                        // The angle-down key sets the INC flag, matching the UI handler pair, so
                        // both lower the angle.
                        if (Input.GetKey(settings.keys[(int)B12_Intup_Type.ANGLE_DEC]) || Input.GetKey(settings.keys[(int)B12_Intup_Type.ANGLE_DEC + 10]) || H_input.Gamepad_Downed[settings.gamepadMap[GP_ANGLE_DEC]])
                        {
                            PressedINC_keyb = true;
                        }
                        if (Input.GetKey(settings.keys[(int)B12_Intup_Type.ANGLE_INC]) || Input.GetKey(settings.keys[(int)B12_Intup_Type.ANGLE_INC + 10]) || H_input.Gamepad_Downed[settings.gamepadMap[GP_ANGLE_INC]])
                        {
                            PressedDEC_keyb = true;
                        }
                    }

                    if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.SHOOT]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.SHOOT + 10]) || H_input.Gamepad_Down[settings.gamepadMap[GP_ACTION]])
                    {
                        // Shooting is ignored during boarding.
                        if (T_Core.MyShip.UnderAbordage == null)
                        {
                            Manual_Shoot();
                        }
                    }
                    //Zoom
                    if (!NEW_UI_aditional.singletne.UI_Journal.activeSelf)
                    {
                        if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.ZOOM]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.ZOOM + 1]) || H_input.Gamepad_Down[settings.gamepadMap[GP_LOOK]])
                        {
                            if (zoom)
                            {
                                SetZoom(false);
                            }
                            else
                            {
                                // Zoom opens only when ICON_ZOOM has a sprite, that is when
                                // equipment slot 9 holds an item.
                                if (ICON_ZOOM.sprite != null)
                                {
                                    Zoom_Btn_Act();
                                }
                            }
                        }
                    }
                    //Смена ядер
                    if (!NewControlling.isDisabledAmmmunitionSwitch)
                    {
                        if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.SM_BAL]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.SM_BAL + 10]) || H_input.Gamepad_Down[settings.gamepadMap[GP_AMMUNITION]])
                        {
                            // The first pass picks the first cannonball stack after the one
                            // holding the selected Tovar, and the second wraps to the first stack
                            // with another Tovar: with A, B selected, C it picks C; with C
                            // selected it picks A; with one Tovar nothing changes.
                            bool passed = false;
                            bool set = false;
                            for (int I = 0; I < SavesManager.Profile.itemCount.Length; I++)
                            {
                                if (SavesManager.Profile.itemCount[I] > 0 && SavesManager.Profile.itemWhere[I] == 0 && SavesManager.Profile.itemProduct[I] >= 0)
                                {
                                    Tovar target = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[I]];
                                    if (target._Type == AWE_global.SlotType.Canonballs)
                                    {
                                        if (target == SelectedAmunition)
                                        {
                                            passed = true;
                                        }
                                        else if (target != SelectedAmunition && passed)
                                        {
                                            set = true;
                                            SetAmunition(I, false);
                                            break;
                                        }
                                    }
                                }
                            }
                            if (!set)
                            {
                                for (int I = 0; I < SavesManager.Profile.itemCount.Length; I++)
                                {
                                    if (SavesManager.Profile.itemCount[I] > 0 && SavesManager.Profile.itemWhere[I] == 0 && SavesManager.Profile.itemProduct[I] >= 0)
                                    {
                                        Tovar target = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[I]];
                                        if (target._Type == AWE_global.SlotType.Canonballs && target != SelectedAmunition)
                                        {
                                            SetAmunition(I, false);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    //Артефакты
                    if (!NewControlling.isDisabledArtefact)
                    {
                        if (T_Core.MyShip.UnderAbordage == null)
                        {
                            // The gamepad buttons for the first two artefacts are ignored while
                            // gamepad navigation is on the cannonball slot list; every artefact
                            // key also needs its icon shown and interactable, as set by
                            // CheckArtefactEnabing.
                            if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.ART_1]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.ART_1 + 1]) || (H_input.Gamepad_Down[settings.gamepadMap[GP_ART_1]] && GamepadAddon.CurrLinkList != (int)GamepadAddon.GamepadLinkArea.SlotCanonball))
                            {
                                //Иконка
                                if (Artefact_ICON[0].gameObject.activeSelf)
                                {
                                    if (Artefact_ICON[0].interactable)
                                    {
                                        DownArtefacet(0);
                                    }
                                }
                            }
                            if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.ART_2]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.ART_2 + 1]) || (H_input.Gamepad_Down[settings.gamepadMap[GP_ART_2]] && GamepadAddon.CurrLinkList != (int)GamepadAddon.GamepadLinkArea.SlotCanonball))
                            {
                                //Иконка
                                if (Artefact_ICON[1].gameObject.activeSelf)
                                {
                                    if (Artefact_ICON[1].interactable)
                                    {
                                        DownArtefacet(1);
                                    }
                                }
                            }
                            if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.ART_3]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.ART_3 + 1]) || H_input.Gamepad_Down[settings.gamepadMap[GP_ART_3]])
                            {
                                //Иконка
                                if (Artefact_ICON[2].gameObject.activeSelf)
                                {
                                    if (Artefact_ICON[2].interactable)
                                    {
                                        DownArtefacet(2);
                                    }
                                }
                            }
                            if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.ART_4]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.ART_4 + 1]) || H_input.Gamepad_Down[settings.gamepadMap[GP_ART_4]])
                            {
                                //Иконка
                                if (Artefact_ICON[3].gameObject.activeSelf)
                                {
                                    if (Artefact_ICON[3].interactable)
                                    {
                                        DownArtefacet(3);
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
                #endregion
            }
            else
            {
                Rot_STOP();
            }
        }
        #endregion
    }

    #endregion
    #region ProccessPointToSwim

    public ParticleSystem TrackHlight; //Yellow track

    /// <summary>
    /// Click target in the XZ plane stored with y holding the negated world Z; every reader negates
    /// it back.
    /// </summary>
    public static Vector2 Patch;

    /// <summary>
    /// Sets a swim target from a click on open water, cancels it on boarding or manual turn and
    /// sail input, and while it is active steers toward it and stops on arrival.
    /// </summary>
    private void ProcessPointToSwim()
    {
        #region Если по OnGUI - ничего не делаетм, если не сломан комп.
        if (!H_Core.Pause && !H_Settings.singletone.SettingsWindow.activeSelf)
        {
            if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.clickToSwim && !isDisabledPointToSwim)
            {
                if (T_Core.MyShip.UnderAbordage == null)
                {
                    // A click counts only if the press did not start over a blocking window, the
                    // pointer is not over GUI, and the camera is neither zoomed nor was zoomed
                    // during the press.
                    if (H_input.Click[0] && !LockPointSea && !H_input.OnGui && !zoom && !wasCameraZoom && !H_input.OverGui)
                    {
                        if (!Events.InTown)
                        {
                            Vector3 chcasCaret = new Vector3(H_input.PlaneIntersect[0].x, 6, H_input.PlaneIntersect[0].z);
                            // A ray from height 6 straight down for 6.5 units must hit nothing, so
                            // clicks on colliders such as land set no target.
                            if (!Physics.Raycast(chcasCaret, Vector3.down, 6.5f))
                            {
                                PointTarget = true;
                                SetParusSpeed(1);
                                Set_spd_Icon(100);
                                Patch.x = H_input.PlaneIntersect[0].x;
                                Patch.y = -H_input.PlaneIntersect[0].z;
                                TrackHlight.transform.position = new Vector3(Patch.x, 0, -Patch.y);
                                TrackHlight.Play();
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region Если передвинули корабль или паруса.
        // A boarding ship always loses its click target; turn and sail keys also cancel it, and
        // for the touch flags and held gamepad turns this happens every frame they are on.
        bool SpikePointToSwim = T_Core.MyShip.UnderAbordage != null;
        if (!isDisabledShipRotation)
        {
            if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.LEFT]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.LEFT + 10]) || H_input.Gamepad_Downed[settings.gamepadMap[GP_LEFT]] || Pressed_Left)
            {
                SpikePointToSwim = true;
            }
            else if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.RIGHT]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.RIGHT + 10]) || H_input.Gamepad_Downed[settings.gamepadMap[GP_RIGHT]] || Pressed_Right)
            {
                SpikePointToSwim = true;
            }
        }
        if (!isDisabledShipSails && !H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
        {
            if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.BEZ_HOD]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.BEZ_HOD + 10]) || H_input.Gamepad_Down[settings.gamepadMap[GP_SAILS]])
            {
                SpikePointToSwim = true;
            }
            if (Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.FULL_MOVE]) || Input.GetKeyDown(settings.keys[(int)B12_Intup_Type.FULL_MOVE + 10]) || H_input.Gamepad_Down[settings.gamepadMap[GP_SAILS]])
            {
                SpikePointToSwim = true;
            }
        }

        if (SpikePointToSwim)
        {
            PointTarget = false;
            TrackHlight.Stop();
        }
        #endregion

        #region Экстренная поправка на курс. Точку автоматически стопим при близком курса.
        // Работа программы.
        if (PointTarget)
        {
            //Расчет точности
            float perez = 0.035f * (ConfigPanel.__Maneur * 0.5f + 5f);
            float flat = 0.015f * (ConfigPanel.__Maneur * 0.5f + 5f);

            float perezWide = perez + 0.05f;
            float flatWide = flat + 0.05f;

            float ax = H_math.GetAngle2D(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z, Patch.x, -Patch.y);
            float cx = T_Core.MyShip.Ship_RotationCurr;

            // Three values from H_math.AngularInterpol_RAD_noTimeFactor between heading and
            // bearing, with limits of 0.8, 0.4 and 0.2 of the widened tolerance, select full, half
            // or 0.2 steering when they pass the same fraction of perez; below all three the ship
            // straightens.
            float dx = H_math.AngularInterpol_RAD_noTimeFactor(cx, ax, perezWide * 0.8f);
            float dxSOFT1 = H_math.AngularInterpol_RAD_noTimeFactor(cx, ax, perezWide * 0.4f);
            float dxSOFT2 = H_math.AngularInterpol_RAD_noTimeFactor(cx, ax, perezWide * 0.2f);

            bool determinedF1 = false;

            if (dx > perez * 0.8f)
            {
                H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 1, 2);
                determinedF1 = true;
            }
            else if (dx < -perez * 0.8f)
            {
                H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -1, 2);
                determinedF1 = true;
            }

            if (!determinedF1)
            {
                if (dxSOFT1 > perez * 0.4f)
                {
                    H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0.5f, 2);
                    determinedF1 = true;
                }
                else if (dxSOFT1 < -perez * 0.4f)
                {
                    H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -0.5f, 2);
                    determinedF1 = true;
                }

                if (!determinedF1)
                {
                    if (dxSOFT2 > perez * 0.2f)
                    {
                        H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0.2f, 2);
                        determinedF1 = true;
                    }
                    else if (dxSOFT2 < -perez * 0.2f)
                    {
                        H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -0.2f, 2);
                        determinedF1 = true;
                    }
                }
            }

            if (!determinedF1)
            {
                H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0, 2);
            }

            float Distance = H_math.FindDistance3D_opt(T_Core.MyShip.transform.position, new Vector3(Patch.x, 0, -Patch.y));

            int Detatched = 0;
            if (Mathf.Abs(H_math.AngularInterpol_RAD_noTimeFactor(cx, ax, flatWide)) > flat)
            {
                Detatched++;
            }
            if (Mathf.Abs(H_math.AngularInterpol_RAD_noTimeFactor(cx, ax, perezWide)) > perez)
            {
                Detatched++;
            }
            // Within 1.8 units of the target the ship drops the target, furls the sails and stops
            // turning.
            if (Distance < 1.8f)
            {
                PointTarget = false;
                TrackHlight.Stop();
                SetParusSpeed(0);
                Set_spd_Icon(0);
                T_Core.MyShip.Ship_RotationChange = 0;
            }
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// One-shot guards for the steering sounds in UpdateMyShip; hard steering to one side re-arms
    /// the other.
    /// </summary>
    bool LeftSound = false;
    bool RightSound = false;
    public AudioClip ManeurLeft;
    public AudioClip ManeurRight;

    [System.NonSerialized]
    public WindDirection WindDirectionPrefab;

    #region Прицел телеграфа

    private float lastSetSpeedTime;

    /// <summary>
    /// Sets the sail target speed unless boarding is running or the boarding dialog is open, but
    /// always calls SailsRefresh; sounds play only when the 10 s block has run out and the change
    /// is above 0.2, so 0 to 1 plays and 0.5 to 0.6 does not.
    /// </summary>
    public void SetParusSpeed(float speedSet01)
    {
        if ((T_Core.MyShip.UnderAbordage == null) && !BoardingResult.activeSelf)
        {
            if (SoundScreamBlock <= 0)
            {
                // The block restarts on every call made while it is expired, even when the change
                // is too small to play a sound.
                SoundScreamBlock = 10;
                if (Mathf.Abs(speedSet01 - T_Core.MyShip.Ship_TargetSpeed) > 0.2)
                {
                    H_Sound_Music.PlayClipAt(T_Core.MySelf.DeployingSails[0], T_Core.MyShip.transform.position, 1, 1, 11);
                    T_Core.MySelf.PutTeamScreem(T_Core.MyShip.transform.position);
                }
            }
            T_Core.MyShip.Ship_TargetSpeed = speedSet01;
        }
        T_Core.MyShip.SailsRefresh();
    }

    /// <summary>
    /// Bound to a UI button held down and released; it writes PressedDEC, which raises the cannon
    /// angle.
    /// </summary>
    public void RotateTelegraph_INCREASE(bool increase)
    {
        if (isDisabledCannonRotation)
        {
            return;
        }
        PressedDEC = increase;
    }
    /// <summary>
    /// Counterpart that writes PressedINC, which lowers the cannon angle.
    /// </summary>
    public void RotateTelegraph_DECREASE(bool increase)
    {
        if (isDisabledCannonRotation)
        {
            return;
        }
        PressedINC = increase;
    }

    /// <summary>
    /// Resets aim time on both sides and sets PrecissionShootTime to __ShootZone_PrecisTime * 0.1 /
    /// (0.1 + Efective_Case * 0.9): 23 with Efective_Case 1 gives 2.3, and Efective_Case 0 gives
    /// 23.
    /// </summary>
    public void SetPrecission()
    {
        T_Core.MyShip.PrecissionTime_LEFT = 0;
        T_Core.MyShip.PrecissionTime_RIGHT = 0;
        PrecissionShootTime = (ConfigPanel.__ShootZone_PrecisTime * 0.1f) / (0.1f + ConfigPanel.Efective_Case * 0.9f);

        // The telegraph lines are redrawn at their current radius with WIDE when ammunition is
        // selected and hidden otherwise.
        if (SelectedAmunition != null)
        {
            T_Core.MyShip.Telegraph_LEFT.SetParams_Line(T_Core.MyShip.Telegraph_LEFT.Radius, WIDE);
            T_Core.MyShip.Telegraph_RIGHT.SetParams_Line(T_Core.MyShip.Telegraph_RIGHT.Radius, WIDE);
        }
        else
        {
            T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
            T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
        }
    }
    #endregion
}
