/*
 * Runs the ship configuration screen. It draws equip slots and a horizontal item list from the
 * save profile, picks which item actions to offer (equip, unequip, buy, sell, throw away, move
 * between location 0 and town storage), and recomputes aggregate ship stats into many static
 * fields that other code reads. Show_Refresh_Equipment_Universal is the hub: it records its
 * arguments in the LAST_* statics, and later click handlers act on that snapshot and on
 * PredlogItem.CURRENT. Each item entry is held in the parallel profile arrays itemProduct,
 * itemCount and itemWhere, and allSlotsEqIndx maps each slot to an entry index or -1. Awake must
 * set Singleton before any static helper runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConfigPanel : MonoBehaviour
{
    /// <summary>
    /// Objects that SetSlotDescribeOnTop raises above the other UI. It gives each one its own
    /// sorting Canvas and GraphicRaycaster, and it strips those components off again when the
    /// dialog is lowered.
    /// </summary>
    [SerializeField] private GameObject[] describeObjects;

    /// <summary>
    /// First sortingOrder that SetSlotDescribeOnTop assigns. Each further object that gets a new
    /// Canvas takes the next value, so with the default 2 and three describe objects the orders are
    /// 2, 3 and 4.
    /// </summary>
    [SerializeField] private int initialSortingLayer = 2;

    public static int DamageAccumC = 0;
    public static int DamageAccumP = 0;
    /// <summary>
    /// These defaults match what CalculateShipParametrs resets to before it scans the equipped
    /// slots. An equipped Flag, Fraction or Herb item then overwrites the value with its
    /// _UnvrsalSysIndex. FracIndex stays -1 when no Fraction item is equipped. If it changes during
    /// a recalculation, ChangeRelationships runs at the end.
    /// </summary>
    public static int FlagIndex = 10;
    public static int FracIndex = -1;
    public static int HerbIndex = 0;
    /// <summary>
    /// CalculateShipParametrs resets this to 2, not 0, before it looks for an equipped Case_color
    /// item. The 0 here therefore only holds until the first recalculation.
    /// </summary>
    public static int CaseColorIndex = 0;

    /// <summary>
    /// Each decor index stays -1 unless CalculateShipParametrs finds an equipped item of the
    /// matching decor type. In that case it holds that item's _UnvrsalSysIndex, and the value has
    /// already been passed to the player ship.
    /// </summary>
    public static int Decor_Index_Nose = -1;
    public static int Decor_Index_Bort = -1;
    public static int Decor_Index_Aura = -1;
    public static int Decor_Index_Watr = -1;
    public static int Decor_Index_Patch = -1;

    /// <summary>
    /// Starts as an empty profile so that field reads do not fail before loading. OnProfileLoaded
    /// replaces it with SavesManager.Profile, and SetSpecialProfile can swap in another profile.
    /// The static helpers such as RecalcMass read it through Singleton.
    /// </summary>
    private SaveDataProfile profile = new SaveDataProfile();

    public SaveDataProfile Profile => this.profile;

    /// <summary>
    /// TotBufsBtns and TotBufsTimers are parallel arrays. ShowBufsFrom writes the icon into one and
    /// the remaining-time fill into the other at the same index. Starting from 0, both arrays need
    /// at least six entries.
    /// </summary>
    public UnityEngine.UI.Image[] TotBufsBtns;

    public UnityEngine.UI.Image[] TotBufsTimers;

    public GameObject SlotDescribe;

    /// <summary>
    /// Maps the position of a clicked buff button back to the totem buff it shows. Buttons are
    /// filled only for buffs whose value is above zero, in array order, so this counts active buffs
    /// until it reaches the id-th one. Example: with values 0, 5, 0, 3 and id 1, index 1 is button
    /// 0 and index 3 is button 1, so the message "Buf_3" is shown. An id past the last active buff
    /// shows nothing.
    /// </summary>
    public void ClickBuf(int id)
    {
        int localCounter = 0;

        for (int index = 0; index < this.profile.totemBuffs.Length; ++index)
        {
            if (this.profile.totemBuffs[index].Get() > 0)
            {
                if (localCounter == id)
                {
                    H_Message.ShowMessage("Buf_" + (object)index, "ok", (Action)null, (Transform)null);
                    break;
                }
                else
                    ++localCounter;
            }
        }
    }

    /// <summary>
    /// Hides every buff button, then fills buttons from position bufNumber onward with each active
    /// totem buff in array order. The timer fill is the buff's value over 140, so a value of 70
    /// gives a half-filled timer. Everything is switched off first because buttons beyond the
    /// active buffs must stay hidden.
    /// </summary>
    private void ShowBufsFrom(int bufNumber)
    {
        for (int index = 0; index < this.TotBufsBtns.Length; ++index)
            this.TotBufsBtns[index].gameObject.SetActive(false);

        int localCounter = bufNumber;

        for (int index = 0; index < this.profile.totemBuffs.Length; ++index)
        {
            int num = this.profile.totemBuffs[index].Get();

            if (num > 0)
            {
                this.TotBufsBtns[localCounter].gameObject.SetActive(true);
                this.TotBufsBtns[localCounter].sprite = Explore.Singletone.TotPowIcons[index];
                this.TotBufsTimers[localCounter].fillAmount = (float)num / 140f;
                ++localCounter;

                // The counter is tested after it is incremented, so positions up to 5 are written
                // at most. Starting from 0, this shows six buffs.
                if (localCounter == 6)
                    break;
            }
        }
    }

    /// <summary>
    /// Update calls this every five seconds, so the buttons follow buffs that start or run out
    /// without any other caller.
    /// </summary>
    public void RefreshBufs() => this.ShowBufsFrom(0);

    public void SetActiveMoneyPanel(bool status) => this.MoneyOut.SetActive(status);

    /// <summary>
    /// Seconds of unscaled time since the last RefreshBufs call. It goes back to 0 once it passes
    /// 5.
    /// </summary>
    private float updateBuffsInterval = 0f;

    [SerializeField]
    private HorizontalLayoutGroup ResourcePanelMobileHLG;

    /// <summary>
    /// Does three jobs each frame: a one-shot countdown that refreshes town event points, the eased
    /// scroll of the item list driven by PushSide, and the periodic buff refresh.
    /// </summary>
    private void Update()
    {
        // The countdown runs only in town, only when no result window and no back button is
        // showing, and only while the timer is non-negative. Once the timer drops below zero the
        // refresh fires. The >= 0 test then stops it firing again until CloseScreens sets
        // InTownRefreshQwests back to 0.01.
        if (Events.InTown && !M_Event_ResultWin.singletone.MySelf.activeSelf && !AnyBackButtonsActive && this.InTownRefreshQwests >= 0.0f)
        {
            this.InTownRefreshQwests -= Time.deltaTime;

            if (this.InTownRefreshQwests < 0.0f)
                Events.Singletone.NEW_DisablingEnablingEventsPoint((NewEvent)null, false, false);
        }

        float num;

        // PushSide holds scroll distance that has not been applied yet. Click_Prev and Click_Next
        // add to it.
        if ((double)ConfigPanel.PushSide != 0.0)
        {
            // Remembers the value, lets H_math.Flow move PushSide toward 0 twice, and adds the
            // difference to the list's x. Only the part drained this frame is applied, so the
            // queued distance reaches the list over several frames. Example: if the two Flow calls
            // take PushSide from 200 to 150, the list shifts 50 to the right this frame.
            num = ConfigPanel.PushSide;
            H_math.Flow(ref ConfigPanel.PushSide, 0.0f, 1, 2, false);
            H_math.Flow(ref ConfigPanel.PushSide, 0.0f, 1, 2, false);
            num -= ConfigPanel.PushSide;
            Vector2 anchoredPosition = this.ItemsPredlog_LIST.GetComponent<RectTransform>().anchoredPosition;
            anchoredPosition.x += num;
            this.ItemsPredlog_LIST.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
        }

        // Unscaled time keeps the buff refresh running while Time.timeScale is 0.
        updateBuffsInterval += Time.unscaledDeltaTime;

        if (updateBuffsInterval > 5)
        {
            updateBuffsInterval = 0;
            RefreshBufs();
        }
    }

    /// <summary>
    /// Countdown read in Update. The start value 0.01 makes the first in-town refresh happen almost
    /// at once. CloseScreens sets it back to 0.01 after a sub-window closes, so the refresh runs
    /// again.
    /// </summary>
    public float InTownRefreshQwests = 0.01f;

    /// <summary>
    /// True when either hull HP or Parus HP is below its maximum. ShowRepairOrNot applies the same
    /// test before it offers repair.
    /// </summary>
    public bool NeedRepair => T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get() || T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get();

    [SerializeField]
    private Button helpButtonMobile;

    private HelpContentData currentHelpDataMobile;

    public Button GetHelpButtonMobile { get { return helpButtonMobile; } }

    /// <summary>
    /// Setting new help data always hides the mobile help button. Nothing in this class shows it
    /// again.
    /// </summary>
    public HelpContentData CurrentHelpDataMobile
    {
        get { return currentHelpDataMobile; }
        set
        {
            currentHelpDataMobile = value;
            helpButtonMobile.gameObject.SetActive(false);
        }
    }

    public HelpContentData TownButtonsHelpData;
    public HelpContentData ShipControllingHelpData;

    public void HelpButtonMobileOnClick()
    {
    }

    /// <summary>
    /// Moves every movable item from location 0 into the current town's storage. An entry is
    /// skipped when any equip slot points at it, when it has no product, when its item is flagged
    /// _CantThrowAway, or when its type is in the excluded list below. Each entry that passes moves
    /// the full location-0 count of its product, as reported by GetTowarCountUNIVERSAL, not just
    /// that entry's own count. Outside a town, where InTown_SAVEINDEX is -1, nothing happens.
    /// </summary>
    public void DropAllToStorage()
    {
        if (Events.InTown_SAVEINDEX == -1)
            return;

        // Location 0 is the Trum side: RecalcMass weighs only these entries, and the Trum list
        // shows them.
        for (int i = 0; i < profile.itemWhere.Length; i++)
        {
            if (profile.itemWhere[i] == 0)
            {
                bool found = false;

                // Equipped entries stay where they are. A linear search over every slot decides
                // this for each entry.
                for (int a = 0; a < profile.allSlotsEqIndx.Length; a++)
                {
                    if (profile.allSlotsEqIndx[a].Get() == i)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    if (profile.itemProduct[i] >= 0)
                    {
                        Tovar T = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[i]];

                        // Excluded types are the decor-like goods, flags, fractions, herbs,
                        // officers, crew (including wounded), ships and XP points. They never
                        // leave location 0 through this method.
                        if (
                        !T._CantThrowAway &&
                        T._Type != AWE_global.SlotType.Case_color &&
                        T._Type != AWE_global.SlotType.decor_aura &&
                        T._Type != AWE_global.SlotType.decor_bort &&
                        T._Type != AWE_global.SlotType.decor_nose &&
                        T._Type != AWE_global.SlotType.decor_patch &&
                        T._Type != AWE_global.SlotType.decor_water &&
                        T._Type != AWE_global.SlotType.Flag &&
                        T._Type != AWE_global.SlotType.Fraction &&
                        T._Type != AWE_global.SlotType.Herb &&
                        T._Type != AWE_global.SlotType.Officer_Abordage &&
                        T._Type != AWE_global.SlotType.Officer_Canon &&
                        T._Type != AWE_global.SlotType.Officer_Parus &&
                        T._Type != AWE_global.SlotType.SHIP &&
                        T._Type != AWE_global.SlotType.Team_Abordage &&
                        T._Type != AWE_global.SlotType.Team_Canon &&
                        T._Type != AWE_global.SlotType.Team_Parus &&
                        T._Type != AWE_global.SlotType.Team_wunded &&
                        T._Type != AWE_global.SlotType.XP_poin)
                        {
                            // The count is taken from location 0 and added at the town's save
                            // index, so the product's total is unchanged. The last two arguments
                            // are false.
                            int count = profile.GetTowarCountUNIVERSAL(T._SysIndex, 0);
                            profile.DecTowarUNIVERSAL(T._SysIndex, count, 0);
                            profile.AddTovarUNIVERSAL(T._SysIndex, count, Events.InTown_SAVEINDEX, false, false);
                        }
                    }
                }
            }
        }

        // Mass, Trum and storage are refreshed once after the whole loop, not after each move.
        ConfigPanel.RecalcMass();
        Trum_managment_new.singletone.RefreshTrum();
        Trum_managment_new.singletone.RefreshStorage();
    }

    /// <summary>
    /// Reverse of DropAllToStorage: moves every item stored in the current town back to location 0.
    /// Only the three Team_ crew types stay behind. There is no _CantThrowAway or equip-slot check.
    /// Outside a town nothing happens.
    /// </summary>
    public void DropAllToTrum()
    {
        if (Events.InTown_SAVEINDEX == -1)
            return;

        for (int i = 0; i < profile.itemWhere.Length; i++)
        {
            if (profile.itemWhere[i] == Events.InTown_SAVEINDEX)
            {
                if (profile.itemProduct[i] >= 0)
                {
                    Tovar T = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[i]];

                    if (T._Type != AWE_global.SlotType.Team_Abordage &&
                         T._Type != AWE_global.SlotType.Team_Canon &&
                         T._Type != AWE_global.SlotType.Team_Parus)
                    {
                        // Moves the product's full count at this town's location in one step, then
                        // adds the same amount at location 0.
                        int count = profile.GetTowarCountUNIVERSAL(T._SysIndex, Events.InTown_SAVEINDEX);
                        profile.DecTowarUNIVERSAL(T._SysIndex, count, Events.InTown_SAVEINDEX);
                        profile.AddTovarUNIVERSAL(T._SysIndex, count, 0, false, false);
                    }
                }
            }
        }

        ConfigPanel.RecalcMass();
        Trum_managment_new.singletone.RefreshTrum();
        Trum_managment_new.singletone.RefreshStorage();
    }

    /// <summary>
    /// Counts the town's quest slots that can be offered now, shows that number on
    /// AvailableQwestsCounter and returns it. Ten slots are checked. Each slot needs to pass a
    /// reputation or town-level threshold, to have an existing quest event whose ENABLE is not 1,
    /// and to have no enabled cooldown event. In tournament mode the count stays 0. When the
    /// fraction is -2 the loop is skipped and the count is 1.
    /// </summary>
    public int CountAvailableQwests()
    {
        int count = 0;

        // Stays -1 without a town event; otherwise it is the fort's fraction. A value of 0 or more
        // selects reputation thresholds, and -1 selects town-level thresholds.
        int localFraction = -1;

        if (Events.Town_Event != null)
            localFraction = Events.InTownFortFraction;

        if (!H_Network.TournamentMode)
        {
            if (localFraction != -2)
            {
                for (int i = 0; i < 10; i++)
                {
                    bool enoughtFractionPoins = true;

                    // Reputation with the fraction gates the slots in pairs: slots 0–1 need at
                    // least -1000, 2–3 at least 0, 4–5 at least 250, 6–7 at least 500 and 8–9 at
                    // least 750. Example: reputation 300 allows slots 0 to 5.
                    if (localFraction >= 0)
                    {
                        if (i <= 1)
                        {
                            enoughtFractionPoins = SavesManager.Fractions.fractionToPlayer[localFraction].Get() >= -1000;
                        }
                        else
                        {
                            if (i <= 3)
                            {
                                enoughtFractionPoins = SavesManager.Fractions.fractionToPlayer[localFraction].Get() >= 0;
                            }
                            else
                            {
                                if (i <= 5)
                                {
                                    enoughtFractionPoins = SavesManager.Fractions.fractionToPlayer[localFraction].Get() >= 250;
                                }
                                else
                                {
                                    if (i <= 7)
                                    {
                                        enoughtFractionPoins = SavesManager.Fractions.fractionToPlayer[localFraction].Get() >= 500;
                                    }
                                    else
                                    {
                                        if (i <= 9)
                                        {
                                            enoughtFractionPoins = SavesManager.Fractions.fractionToPlayer[localFraction].Get() >= 750;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without a fraction, the player's town level gates the slots: 0–2 need
                        // level 0, 3–5 level 1, 6–7 level 2 and 8–9 level 3.
                        if (i <= 2)
                        {
                            enoughtFractionPoins = profile.town.TownLevel >= 0;
                        }
                        else
                        {
                            if (i <= 5)
                            {
                                enoughtFractionPoins = profile.town.TownLevel >= 1;
                            }
                            else
                            {
                                if (i <= 7)
                                {
                                    enoughtFractionPoins = profile.town.TownLevel >= 2;
                                }
                                else
                                {
                                    if (i <= 9)
                                    {
                                        enoughtFractionPoins = profile.town.TownLevel >= 3;
                                    }
                                }
                            }
                        }
                    }

                    // The quest id uses the 1-based slot number, so fraction 2, slot 0 gives
                    // "Frac_2_1". On map number 3 the id gets a "DLC" prefix. Inside the player's
                    // own town it is replaced by "DLC_Town_Quest_" plus the number.
                    string id = "Frac_" + localFraction.ToString() + "_" + (i + 1);

                    if (profile.map.currentMapNumber == 3)
                    {
                        id = "DLC" + id;
                    }
                    else
                    {
                        if (OurTownScript.Singleton.InOurTown())
                            id = "DLC_Town_Quest_" + (i + 1);
                        else
                        {
                            if (localFraction == -2)
                                id = "t_quest_" + (i + 1);
                        }
                    }

                    // By default the cooldown id is the quest id plus "_culldown". On map 3 it is
                    // built from "Drac_" instead. The own-town check comes last, so its
                    // "_cooldown" suffix wins over both.
                    string cullDownID = id + "_culldown";

                    if (profile.map.currentMapNumber == 3)
                        cullDownID = "Drac_" + localFraction.ToString() + "_" + (i + 1) + "_culldown";

                    if (OurTownScript.Singleton.InOurTown())
                    {
                        cullDownID = id + "_cooldown";
                    }

                    bool hasCullDown = false;
                    bool findedCullDown = false;

                    // findedCullDown records that the quest event exists. hasCullDown is set here
                    // when that event's ENABLE equals 1, which excludes the slot just as an
                    // enabled cooldown event does.
                    foreach (NewEvent e in Events.Singletone.NewEventsList)
                    {
                        if (e.ID == id)
                        {
                            findedCullDown = true;
                            if (e.ENABLE.Get() != 1)
                                break;

                            hasCullDown = true;
                            break;
                        }
                    }

                    foreach (NewEvent e in Events.Singletone.NewEventsList)
                    {
                        if (e.ID == cullDownID && e.ENABLE.Get() == 1)
                        {
                            hasCullDown = true;
                            break;
                        }
                    }

                    // A slot counts when its quest event exists, is not at ENABLE 1, has no
                    // enabled cooldown event and passes its threshold.
                    if (!hasCullDown && enoughtFractionPoins && findedCullDown)
                        ++count;
                }
            }
            else
            {
                if (localFraction == -2)
                {
                    count = 1;
                }
            }
        }

        // The counter is shown only in town and only when at least one quest is counted. Elsewhere
        // it is hidden, but the count is still returned.
        if (count == 0 || !Events.InTown)
            AvailableQwestsCounter.gameObject.SetActive(false);
        else if (Events.InTown)
        {
            AvailableQwestsCounter.gameObject.SetActive(true);
            AvailableQwestsCounter.Text = count.ToString();
        }

        return count;
    }

    /// <summary>
    /// Shows a message listing the items needed to buy LAST_InList, each with how many the player
    /// owns. Returns without a message when the item needs no extra items.
    /// </summary>
    public void ShowInfo()
    {
        if (ConfigPanel.LAST_InList._Price_TOW.Length == 0)
            return;

        // Each requirement adds a line with the localized item name followed by the localized
        // "have" word and the owned count in brackets.
        string message = H_Localization.GetTextLang("Require_tow") + "\n";

        for (int index = 0; index < ConfigPanel.LAST_InList._Price_TOW.Length; ++index)
        {
            message += "\n";
            Tovar T = ConfigPanel.LAST_InList._Price_TOW[index];
            int count = this.profile.GetTowarCountUNIVERSAL(T._SysIndex);
            message += H_Localization.GetTextLang(T._ID);
            message = message + " ( " + H_Localization.GetTextLang("have") + " " + count.ToString() + " )";
        }

        H_Message.ShowMessage(message, "ok", (Action)null, (Transform)null);
    }

    /// <summary>
    /// Prepares the amount slider for a newly shown item. Max becomes the slider's maximum and its
    /// label, and a negative Max is treated as 0. A slider value below Max is raised to Max, so the
    /// slider starts at the full amount: with Max 5 and the slider at 2, it ends at 5.
    /// Counter_On_Change then redraws the prices for that amount.
    /// </summary>
    public void Call_Universal_Counter(int Max)
    {
        if (Max <= 0)
            Max = 0;

        NEW_UI_aditional.singletne.FF_ProgressbarText.text = Max.ToString();
        NEW_UI_aditional.singletne.FF_ProgressbarSlider.maxValue = (float)Max;

        if (NEW_UI_aditional.singletne.FF_ProgressbarSlider.value < Max)
            NEW_UI_aditional.singletne.FF_ProgressbarSlider.value = (float)Max;

        this.Counter_On_Change();
    }

    /// <summary>
    /// Steps the slider down by 1, or by 5 with Left Shift held. Unity's Slider clamps its value to
    /// its range, so at the minimum nothing changes. The prices are redrawn afterwards.
    /// </summary>
    public void Dec_valuer()
    {
        NEW_UI_aditional.singletne.FF_ProgressbarSlider.value -= 1f;

        if (Input.GetKey(KeyCode.LeftShift))
            NEW_UI_aditional.singletne.FF_ProgressbarSlider.value -= 4f;

        this.Counter_On_Change();
    }

    /// <summary>
    /// Steps the slider up by 1, or by 5 with Left Shift held. The slider's range caps the value,
    /// and the prices are redrawn afterwards.
    /// </summary>
    public void Inc_valuer()
    {
        NEW_UI_aditional.singletne.FF_ProgressbarSlider.value += 1f;

        if (Input.GetKey(KeyCode.LeftShift))
            NEW_UI_aditional.singletne.FF_ProgressbarSlider.value += 4f;

        this.Counter_On_Change();
    }

    /// <summary>
    /// Redraws the buy and sell totals and the required-item rows for the slider's amount of
    /// PredlogItem.CURRENT, and colours them by what the player can afford. The unit price is
    /// RoundToInt(price × InTown_serv_OFFER), and the shown total is that unit price times the
    /// amount. Example: price 50 and offer 1.2 give 60, and amount 3 shows "60x3=" and 180. If a
    /// prerequisite is missing, it logs an error and returns before any text changes.
    /// </summary>
    public void Counter_On_Change()
    {
        if (this.profile == null)
        {
            Debug.LogError("profile is null");
            return;
        }

        NEW_UI_aditional ui = NEW_UI_aditional.singletne;

        if (ui == null)
        {
            Debug.LogError("NEW_UI_aditional.singletne is null");
            return;
        }

        Tovar current = PredlogItem.CURRENT;

        if (current == null)
        {
            Debug.LogError("PredlogItem.CURRENT is null");
            return;
        }

        int price = current._Price.Get();
        int priceSell = current._Price_SELL.Get();

        ui.FF_ProgressbarText.text = ui.FF_ProgressbarSlider.value.ToString();
        ui.FF_BuySimple_price_all.text = (Mathf.RoundToInt(price * Events.InTown_serv_OFFER) * ui.FF_ProgressbarSlider.value).ToString();
        ui.FF_BuySimple_price.text = Mathf.RoundToInt(price * Events.InTown_serv_OFFER).ToString() + "x" + ui.FF_ProgressbarSlider.value.ToString() + "=";

        // The item with _SysIndex 353 sells for a flat 120 each, except when currentMapNumber is
        // 3. The sell methods use the same rule, so the figure shown here matches the amount paid.
        if (current._SysIndex == 353 && this.profile.map.currentMapNumber != 3)
        {
            ui.FF_Sell_price_all.text = (120f * ui.FF_ProgressbarSlider.value).ToString();
            ui.FF_Sell_price.text = "120x" + ui.FF_ProgressbarSlider.value.ToString() + "=";
        }
        else
        {
            ui.FF_Sell_price_all.text = (Mathf.RoundToInt(priceSell * Events.InTown_serv_OFFER) * ui.FF_ProgressbarSlider.value).ToString();
            ui.FF_Sell_price.text = Mathf.RoundToInt(priceSell * Events.InTown_serv_OFFER).ToString() + "x" + ui.FF_ProgressbarSlider.value.ToString() + "=";
        }

        // There are three rows for required items. All are hidden first, then one is shown per
        // _Price_TOW entry, so an item can list at most three.
        for (int index = 0; index < 3; ++index)
            ui.FF_BuySimple_tovar[index].SetActive(false);

        for (int index = 0; index < current._Price_TOW.Length; ++index)
        {
            ui.FF_BuySimple_tovar[index].SetActive(true);
            ConfigPanel.SetIconTovar(current._Price_TOW[index], ui.FF_BuySimple_tovar_icon[index], false);
            ui.FF_BuySimple_tovar_text[index].text = (current._Price_TOW_cnt[index].Get() * ui.FF_ProgressbarSlider.value).ToString();
        }

        // Affordability is checked against RoundToInt(price × offer × amount), the figure
        // BUY_DEFAULT charges, not against the displayed unit × amount. Mathf.RoundToInt rounds
        // halves to even, so the two can differ. Example: price 10 and offer 1.25 display 12 × 3 =
        // 36, while 37.5 rounds to 38 here.
        int total = Mathf.RoundToInt(price * Events.InTown_serv_OFFER * ui.FF_ProgressbarSlider.value);

        if (this.profile.IsEnoughPiastres(total, false))
            ui.FF_BuySimple_price_all.color = new Color32(255, 208, 137, 255);
        else
            ui.FF_BuySimple_price_all.color = Color.red;

        // Each required item is checked against its count at location 0. The need is its per-unit
        // count times the amount, rounded. Rows that fall short turn red.
        for (int index = 0; index < current._Price_TOW.Length; ++index)
        {
            if (this.profile.GetTowarCountUNIVERSAL(current._Price_TOW[index]._SysIndex, 0) >= Mathf.RoundToInt(current._Price_TOW_cnt[index].Get() * ui.FF_ProgressbarSlider.value))
                ui.FF_BuySimple_tovar_text[index].color = new Color32(255, 208, 137, 255);
            else
                ui.FF_BuySimple_tovar_text[index].color = Color.red;
        }
    }

    /// <summary>
    /// These enum overloads let callers pass a SlotType directly; they forward to the int versions.
    /// </summary>
    public void Show_TRUMED_TOWAR(AWE_global.SlotType type) { Show_TRUMED_TOWAR((int)type); }
    public void Show_STORED_TOWAR(AWE_global.SlotType type) { Show_STORED_TOWAR((int)type); }
    public void Show_MARKET_TOWAR(AWE_global.SlotType type) { Show_MARKET_TOWAR((int)type); }
    /// <summary>
    /// Opens the item list for one type with no slot selected: no description, the list shown and
    /// rebuilt, filtered by that type, taken from location 0. The CanvasGroup is then made
    /// interactable and fully opaque so the panel accepts clicks.
    /// </summary>
    public void Show_TRUMED_TOWAR(int type)
    {
        this.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, (Tovar)null, (Tovar)null, (Tovar)null, (Tovar)null, (Tovar)null, (Tovar)null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, false, false, false, false, false, true, true, (AWE_global.SlotType)type, false, true, false, 0);
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().interactable = true;
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().alpha = 1f;
    }

    /// <summary>
    /// Same as Show_TRUMED_TOWAR but lists the current town's storage instead of location 0.
    /// </summary>
    public void Show_STORED_TOWAR(int type)
    {
        this.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, (Tovar)null, (Tovar)null, (Tovar)null, (Tovar)null, (Tovar)null, (Tovar)null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, false, false, false, false, false, true, true, (AWE_global.SlotType)type, false, false, true, 0);
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().interactable = true;
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().alpha = 1f;
    }

    /// <summary>
    /// Same as Show_TRUMED_TOWAR but lists the town's sale list, so the buy action becomes
    /// available.
    /// </summary>
    public void Show_MARKET_TOWAR(int type)
    {
        this.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, (Tovar)null, (Tovar)null, (Tovar)null, (Tovar)null, (Tovar)null, (Tovar)null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, false, false, false, false, false, true, true, (AWE_global.SlotType)type, true, false, false, 0);
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().interactable = true;
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().alpha = 1f;
    }

    [SerializeField]
    private GameObject buyShopPartButton;

    [SerializeField]
    private GameObject townUpgradeBtn;

    [SerializeField]
    private GameObject townUpgradeBtnBack;

    public GameObject SelectorCONFIG;
    public GameObject[] buttonsCONFIG;
    public AudioClip BuySound;
    /// <summary>
    /// Holds -(ship index + 1) for the last ship CalculateShipParametrs saw while on the map or in
    /// town. The offset keeps index 0 apart from the starting value 0, so the first check in town
    /// always counts as a change.
    /// </summary>
    public static int WasShip;
    public RectTransform Money_panel;
    public GameObject Repair_PIASTRES;
    public GameObject MoneyPlusIcon;
    public Alert AvailableQwestsCounter;
    public Alert AvailableTeamProblems;
    public Alert AvailableSkillPoint;
    public Alert AvailableShipAsSlot;
    public GameObject Barelief1;
    public GameObject Barelief2;
    public GameObject bgArtefBt;
    public GameObject shineArtefBt1;
    public GameObject shineArtefBt2;
    public GameObject shineArtefBt3;
    public GameObject ArtefBt;
    public GameObject MoneyOut;
    public GameObject MoneyOutMobile;
    public GameObject XpPointsParent;
    public Text XpPointsCount;
    public GameObject TeamEffectivityObject;

    private Stack<Action> backBtnMobileActions = new Stack<Action>();

    private bool backBtnInteractablePrev = true;

    public GameObject Info_ship;
    public InfoShipParamsMobile Info_ship_mobile;
    public GameObject Close_In_describe;
    public Sprite OpenedPerk;
    public Sprite ClosedPerk;
    public Sprite NullSprite;
    public Sprite NullSprite_abord;
    public Sprite NullSprite_zoom;
    public Sprite NullSprite_parus;
    public Sprite NullSprite_cannon;
    public Sprite NullSprite_case;
    public Sprite NullSprite_artef;
    public Sprite NullSprite_parus_A;
    public Sprite NullSprite_cannon_A;
    public Sprite NullSprite_case_A;
    public Sprite NullSprite_artef_A;
    /// <summary>
    /// The double-underscore statics are the aggregate ship stats. CalculateShipParametrs resets
    /// each to a base value, mostly 0 and some taken from skills, then adds the contribution of
    /// every equipped item.
    /// </summary>
    public static int __TrumExtension;
    /// <summary>
    /// Sum of _Mass × count over location-0 entries, in hundredths. RecalcMass divides by 100 for
    /// display and for the load ratio.
    /// </summary>
    public static int __Mass;
    public static int __LootSearching;
    public static int __SHIP_FROM_LIST;
    public static int __TeamMAX;
    public static int __PrecissionOnUs;
    public static int __Speed;
    public static int __Maneur;
    public static int __ParusOpening;
    public static int __ArtefMagicMax;
    /// <summary>
    /// Per-artefact arrays, indexed by the order in which the slot scan finds main artefact slots,
    /// up to four. They hold the linked item, its activation value, and perk totals for energy
    /// cost, power and cooldown, gathered from the artefact slots that follow each main slot.
    /// </summary>
    public static Tovar[] __ArtefTovarLink = new Tovar[4];
    public static float[] ArtefactACTIVATION = new float[4];
    public static int[] Artef_perk_EnCost = new int[4];
    public static int[] Artef_perk_Power = new int[4];
    public static int[] Artef_perk_Culldown = new int[4];
    public static int __TeamXP_pars;
    public static int __TeamXP_case;
    public static int __ReqEffect_pars;
    public static int __ReqEffect_case;
    public static int __Def_pars;
    public static int __Def_team;
    public static int __Def_case;
    public static int __RepairCase;
    public static int __RepairPars;
    public static int __AbordReload;
    public static int __AbordDamage_min;
    public static int __AbordDamage_max;
    public static int __distance_addon;
    public static int __CanonsShootCount;
    public static int __ShootZone_Precis;
    public static int __ShootZone_PrecisTime;
    public static int __ShootZone_Wide;
    public static int __ReloadSpeed;
    public static int __Rotate_speed;
    public static int __Rotate_limit;
    public static int __ScanSpeed;
    /// <summary>
    /// Six characters, where each '1' counts toward ScanParamCnt. An item whose _ScanPARAMS is
    /// longer than two characters replaces the whole string.
    /// </summary>
    public static string __ScanPARAMS = "000000";
    public static int ScanParamCnt = 0;
    public Text ___info_Tov_Gruzopod;
    public Text ___info_Tov_Gruzopod_percent;
    public Text ___info_SHIP_speed;
    public Text ___info_SHIP_maneur;
    public Text ___info_SHIP_parusOpen;
    public Text ___info_SHIP_shootCount;
    public Text ___info_SHIP_reloSpeed;
    public Text ___info_SHIP_distance;
    public Text ___info_SHIP_def_par;
    public Text ___info_SHIP_def_abo;
    public Text ___info_SHIP_def_case;
    public Text ___info_SHIP_abordageDmg;
    public Text ___info_SHIP_abordageRelo;
    public Text ___info_SHIP_Precis;
    public Text ___info_SHIP_PrecisTime;
    public Text ___info_SHIP_Energy;

    [SerializeField]
    private Color Normal_text_PC;

    [SerializeField]
    private Color Normal_text_mobile;

    public Color Greeny_text;
    public Color Reddy_text;
    /// <summary>
    /// Values shown last time, used for the red-green colouring in CalculateShipParametrs. -1000
    /// means nothing has been shown yet, which gives the normal colour instead of a comparison.
    /// </summary>
    public static int was___info_SHIP_speed = -1000;
    public static int was___info_SHIP_maneur = -1000;
    public static int was___info_SHIP_parusOpen = -1000;
    public static int was___info_SHIP_shootCount = -1000;
    public static int was___info_SHIP_reloSpeed = -1000;
    public static int was___info_SHIP_distance = -1000;
    public static int was___info_SHIP_def_par = -1000;
    public static int was___info_SHIP_def_abo = -1000;
    public static int was___info_SHIP_def_case = -1000;
    public static float was___info_SHIP_abordageDmg = -1000f;
    public static int was___info_SHIP_abordageRelo = -1000;
    public static int was___info_SHIP_precis = -1000;
    public static int was___info_SHIP_precisTime = -1000;
    public static int was___info_SHIP_energy = -1000;
    public static int was___info_SHIP_trumExtension = -1000;
    public static int was___info_SHIP_rotateLimit = -1000;
    public static int was___info_SHIP_rotateSpeed = -1000;
    public static int was___info_SHIP_shootZoneWide = -1000;
    public static int was___info_SHIP_paruHP = -1000;
    public static int was___info_SHIP_teamHP = -1000;
    public static int was___info_SHIP_caseHP = -1000;
    public static int was___info_SHIP_repairPars = -1000;
    public static int was___info_SHIP_repairCase = -1000;
    public static int was___info_SHIP_teamMAX = -1000;
    /// <summary>
    /// Crew effectiveness, from 0.01 up to 1.2, computed in CalculateShipParametrs. Click_HIRE_BTN
    /// sends new hires to whichever of the two values is lower.
    /// </summary>
    public static float Efective_Parus = 1f;
    public static float Efective_Case = 1f;
    public static bool PremiumBuy = false;
    public static bool AnyBuy = false;
    public static bool TowEnought = false;
    /// <summary>
    /// Scroll distance not yet applied to ItemsPredlog_LIST. Update drains it.
    /// </summary>
    private static float PushSide = 0.0f;

    public Text ___info_SHIP_HP;
    /// <summary>
    /// Set in Awake. Every static helper that needs instance data reaches it through this field.
    /// </summary>
    public static ConfigPanel Singleton;
    /// <summary>
    /// Actions run by Call_MAIL and Call_MAIL_townVisit. They are assigned outside this class and
    /// are null when there is nothing to open.
    /// </summary>
    public static H_Core.H_delegate Twn_Btn_MAIL_delegate = (H_Core.H_delegate)null;
    public static H_Core.H_delegate Twn_Btn_MAIL_TownVisit_delegate = (H_Core.H_delegate)null;
    public Button Prev;
    public Button Next;
    public TowarListLoad TowarListLoad;
    public Sprite[] TowarsListSprite;
    public Texture2D[] HerbListIconsAsTextures;
    public Text GoldOutput;
    public Text PiastrOutputPC;
    public Text PiastrOutputMobile;
    public GameObject Unequip;
    public GameObject Change_or_Equip;
    public Text DescName;
    public Text Describe;
    public Text DescribeParam_title;
    public Text DescribeParam_1;
    public Text Tov_Count;
    public GameObject Selector;
    public GameObject Selector_M;
    public GameObject Selector_P1;
    public GameObject Selector_P2;
    public GameObject Selector_P3;
    public RectTransform ItemsPredlog_LIST;
    public GameObject ItemPredlogPrefab;
    public GameObject[] PerkSlotsAllToHideOrShow;
    public GameObject MainSlotAll;
    public EquipSlot_new[] AllSlots_New;
    public Text OffersOutput;
    public GameObject Twn_Btn_MAIL;
    public GameObject Twn_Btn_MAIL_TownVisit;
    public GameObject BackBtn;

    public Button BackBtnMobile;

    public Image ConfigShipBtn_icon;
    /// <summary>
    /// Profile entry index that Button_GoTo reads to find where an item is stored.
    /// </summary>
    public static int TowIndex = 0;
    public static int TownIndex = 0;
    /// <summary>
    /// The LAST_* fields hold the arguments of the latest Show_Refresh_Equipment_Universal call.
    /// Slot clicks and the equip, unequip, buy, sell, throw-away and move handlers read them to
    /// know which slot, item and list mode are current. Con_* fields are slot indices, T_* fields
    /// are items, and Tindx_* fields are profile entry indices, with -1 or null meaning none. MP123
    /// is the slot being inspected; M and P1–P3 are the main slot and its perk slots.
    /// </summary>
    public static int LAST_Con_MP123;
    public static int LAST_Con_M;
    public static int LAST_Con_P1;
    public static int LAST_Con_P2;
    public static int LAST_Con_P3 = -1;
    public static Tovar LAST_T_MP123;
    public static Tovar LAST_T_M;
    public static Tovar LAST_T_P1;
    public static Tovar LAST_T_P2;
    public static Tovar LAST_T_P3;
    public static Tovar LAST_InList;
    public static int LAST_Tindx_MP123;
    public static int LAST_Tindx_M;
    public static int LAST_Tindx_P1;
    public static int LAST_Tindx_P2;
    public static int LAST_Tindx_P3;
    public static int LAST_Tindx_InList;
    public static bool LAST_selectable_M;
    public static bool LAST_selectable_P1;
    public static bool LAST_selectable_P2;
    public static bool LAST_selectable_P3;
    public static bool LAST_vis_M;
    public static bool LAST_vis_P1;
    public static bool LAST_vis_P2;
    public static bool LAST_vis_P3;
    public static bool LAST_ShowDescribe;
    public static bool LAST_ShowList;
    public static bool LAST_RebuildList;
    public static AWE_global.SlotType LAST_ListFilter;
    public static bool LAST_ListStore;
    public static bool LAST_ListTrum;
    public static bool LAST_ListStorage;
    public static int LAST_CountOutput;
    public static bool LAST_ListClicked;
    public Transform SlotPositionCalibration;
    /// <summary>
    /// Item whose description is shown. GenerateDescription_NEW reads it instead of taking a
    /// parameter.
    /// </summary>
    public static Tovar desc_CURRENT = (Tovar)null;
    /// <summary>
    /// Load multiplier set by RecalcMass. It is 1 when the ship is light, at least 0.8 up to full
    /// load, and 0 once the load exceeds capacity.
    /// </summary>
    public static float GRUZOPODJOMmul = 1f;
    /// <summary>
    /// -1 plus the number of filled main artefact slots found in the last recalculation, so it is
    /// the position of the last one, or -1 when there are none.
    /// </summary>
    public static int ActiveArtefacts = -1;
    /// <summary>
    /// Slot tier counts that RefreshAllSlotsIcons copies from the item in slot 59. Tier 2 and tier
    /// 3 each make another row of three slots visible.
    /// </summary>
    public static int parsslt = 1;
    public static int caseslt = 1;
    public static int canonslt = 1;

    public UnityEngine.UI.Text[] Hire_Price_output;

    private Text CurrentPricer;

    /// <summary>
    /// When true, Click_HIRE_BTN puts hires on the boarding deck instead of choosing a deck by
    /// effectiveness.
    /// </summary>
    public bool needHireToAbordDeck = false;

    /// <summary>
    /// Decks that Click_HIRE_BTN can assign a hire to. They map the bought C-rank item to the
    /// A-rank, P-rank or C-rank item of the same number.
    /// </summary>
    private enum DeckType
    {
        SAIL,
        BOARDING_DECK,
        GUN_DECK,
    }

    private static void ShowShopForMoney()
    {
    }

    /// <summary>
    /// Adopts the freshly loaded profile and copies each slot's bought-perk flag into its slot.
    /// buyedPerkSlots must have at least as many entries as AllSlots_New.
    /// </summary>
    private void OnProfileLoaded(object obj)
    {
        this.profile = SavesManager.Profile;

        for (int i = 0; i < this.AllSlots_New.Length; ++i)
            this.AllSlots_New[i].BuyedPerkSlot = this.profile.buyedPerkSlots[i];
    }

    /// <summary>
    /// Lets another profile drive the panel. Passing null falls back to the loaded profile by
    /// calling OnProfileLoaded directly.
    /// </summary>
    public void SetSpecialProfile(SaveDataProfile profile_)
    {
        if (profile_ != null)
        {
            profile = profile_;

            for (int i = 0; i < this.AllSlots_New.Length; ++i)
                this.AllSlots_New[i].BuyedPerkSlot = this.profile.buyedPerkSlots[i];
        }
        else
            OnProfileLoaded(null);
    }

    /// <summary>
    /// Subscribes to profile loads and then publishes this instance. The subscription is removed in
    /// OnDestroy, so a destroyed panel is not called back.
    /// </summary>
    private void Awake()
    {
        SavesManager.Subscribe(OnProfileLoaded);
        ConfigPanel.Singleton = this;
        AvailableTeamProblems.RedState = true;
        AvailableTeamProblems.Text = "!";

        SetupBackButtons();
    }

    /// <summary>
    /// Start runs after every Awake, so the objects it hides or destroys have already been set up.
    /// </summary>
    private void Start()
    {
        this.EditConfigPanel();
        this.Twn_Btn_MAIL.SetActive(false);
        this.Twn_Btn_MAIL_TownVisit.SetActive(false);
    }

    private void OnDestroy()
    {
        SavesManager.Unsubscribe(OnProfileLoaded);
    }

    private void SetupBackButtons()
    {
    }

    /// <summary>
    /// Closes the slot detail and item list panels and undoes SetSlotDescribeOnTop. If the
    /// Trum/storage/market window or the team window is open, it is refreshed so its counts match
    /// any change made in the dialog. Outside the map and free explore, the main camera is
    /// restored.
    /// </summary>
    public void HideEquipmentDialog()
    {
        SetSlotDescribeOnTop(false);

        if (Trum_managment_new.singletone.gameObject.activeSelf)
        {
            Trum_managment_new.singletone.RefreshMarket();
            Trum_managment_new.singletone.RefreshTrum();
            Trum_managment_new.singletone.RefreshStorage();
        }

        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(false);
        NEW_UI_aditional.singletne.FF_PANEL.SetActive(false);

        NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);

        if (Team_managment_new.singletone.gameObject.activeSelf)
            Team_managment_new.singletone.Refresh();

        if (!NewGlobalMap.MapShowed && !Explore.Singletone.FREE_EXPLORE)
            H_camera.ChangeCamera("H_Camera_Main");
    }

    /// <summary>
    /// Shows the twelve artefact slots 24–35 in groups of three, one group per point of
    /// ArtefactsLimit. Example: limit 2 shows slots 24–29 and hides 30–35.
    /// </summary>
    public void RefreshArtefSlotsIcons()
    {
        if (T_Core.MyShip != null)
        {
            AllSlots_New[24].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[25].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[26].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[27].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[28].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[29].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[30].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[31].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[32].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[33].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[34].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[35].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
        }
    }

    /// <summary>
    /// Rebuilds every equip slot's visibility, enabled state and icon from the profile. It first
    /// applies the artefact limit and the tiers of the item in slot 59, then enables or locks perk
    /// slots by purchase. It then clears references to entries that are empty or sit in disabled
    /// slots, and sets child 0 (the icon) and child 1 of each slot from the result.
    /// </summary>
    public void RefreshAllSlotsIcons()
    {
        if (T_Core.MyShip != null)
        {
            AllSlots_New[24].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[25].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[26].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[27].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[28].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[29].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[30].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[31].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[32].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[33].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[34].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[35].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            int shipIndex = this.profile.allSlotsEqIndx[59].Get();

            // If slot 59 is empty, the tier counts and the tier-gated slots keep their previous
            // state.
            if (shipIndex >= 0)
            {
                Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[this.profile.itemProduct[shipIndex]];
                ConfigPanel.parsslt = tovar._SlotParus;
                ConfigPanel.caseslt = tovar._SlotCase;
                ConfigPanel.canonslt = tovar._SlotCanon;
                // Tier 2 opens the first extra row of three and tier 3 opens the second. Example:
                // _SlotParus 2 shows slots 3–5 and hides 6–8. The same pattern applies to case
                // slots 15–20 and to canon slots 60–62, then 39–41.
                AllSlots_New[3].SetVisible(ConfigPanel.parsslt >= 2);
                AllSlots_New[4].SetVisible(ConfigPanel.parsslt >= 2);
                AllSlots_New[5].SetVisible(ConfigPanel.parsslt >= 2);
                AllSlots_New[6].SetVisible(ConfigPanel.parsslt >= 3);
                AllSlots_New[7].SetVisible(ConfigPanel.parsslt >= 3);
                AllSlots_New[8].SetVisible(ConfigPanel.parsslt >= 3);
                AllSlots_New[15].SetVisible(ConfigPanel.caseslt >= 2);
                AllSlots_New[16].SetVisible(ConfigPanel.caseslt >= 2);
                AllSlots_New[17].SetVisible(ConfigPanel.caseslt >= 2);
                AllSlots_New[18].SetVisible(ConfigPanel.caseslt >= 3);
                AllSlots_New[19].SetVisible(ConfigPanel.caseslt >= 3);
                AllSlots_New[20].SetVisible(ConfigPanel.caseslt >= 3);
                AllSlots_New[60].SetVisible(ConfigPanel.canonslt >= 2);
                AllSlots_New[61].SetVisible(ConfigPanel.canonslt >= 2);
                AllSlots_New[62].SetVisible(ConfigPanel.canonslt >= 2);
                AllSlots_New[39].SetVisible(ConfigPanel.canonslt >= 3);
                AllSlots_New[40].SetVisible(ConfigPanel.canonslt >= 3);
                AllSlots_New[41].SetVisible(ConfigPanel.canonslt >= 3);
            }

            for (int index = 0; index < this.AllSlots_New.Length; ++index)
            {
                EquipSlot_new equipSlot = this.AllSlots_New[index];

                // A slot whose perk link points at its own index is treated as a perk slot. Unless
                // it is an officer slot, it is enabled only when bought, and its background sprite
                // shows that state.
                if (equipSlot.MyPerkLink_1 == equipSlot.Auto_InedxNumber || equipSlot.MyPerkLink_2 == equipSlot.Auto_InedxNumber)
                {
                    if (equipSlot.EquipType != AWE_global.SlotType.Officer_Abordage && equipSlot.EquipType != AWE_global.SlotType.Officer_Canon && equipSlot.EquipType != AWE_global.SlotType.Officer_Parus)
                    {
                        if (!equipSlot.BuyedPerkSlot)
                        {
                            equipSlot.Enabled = false;
                            equipSlot.GetComponent<Image>().sprite = this.ClosedPerk;
                        }
                        else
                        {
                            equipSlot.Enabled = true;
                            equipSlot.GetComponent<Image>().sprite = this.OpenedPerk;
                        }
                    }
                }
            }
        }

        for (int index = 0; index < this.AllSlots_New.Length; ++index)
        {
            int num = this.profile.allSlotsEqIndx[index].Get();
            EquipSlot_new equipSlot = this.AllSlots_New[index];

            // Drops references to entries whose count has fallen to 0, so the slot shows as empty
            // rather than showing a spent item.
            if (num >= 0 && this.profile.itemCount[num] <= 0)
            {
                this.profile.allSlotsEqIndx[index].Set(-1);
                num = -1;
            }

            // A disabled non-officer slot loses its item and hides child 1. A disabled officer
            // slot keeps its item and shows child 1.
            if (!equipSlot.Enabled)
            {
                if (equipSlot.EquipType != AWE_global.SlotType.Officer_Abordage && equipSlot.EquipType != AWE_global.SlotType.Officer_Parus && equipSlot.EquipType != AWE_global.SlotType.Officer_Canon)
                {
                    this.profile.allSlotsEqIndx[index].Set(-1);
                    equipSlot.transform.GetChild(1).gameObject.SetActive(false);
                }
                else
                    equipSlot.transform.GetChild(1).gameObject.SetActive(true);

                equipSlot.transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                bool activeSelf = equipSlot.gameObject.activeSelf;

                equipSlot.transform.GetChild(0).gameObject.SetActive(activeSelf);

                if (activeSelf)
                {
                    // On an active slot, child 1 is hidden when reconfiguration is available in
                    // town or the slot takes visual equipment, and shown otherwise. On an inactive
                    // slot it is hidden.
                    bool flag = Events.Town_Event != null && Events.InTown_serv_reconfig || EquipSlot_new.IsSlotVisualEquipment(equipSlot.EquipType);
                    equipSlot.transform.GetChild(1).gameObject.SetActive(!flag);
                }
                else
                    equipSlot.transform.GetChild(1).gameObject.SetActive(activeSelf);

                // Empty main slots of the listed types get a type-specific placeholder. Parus
                // slots get their placeholder whether main or perk, and every other slot gets
                // NullSprite.
                if (num < 0)
                {
                    if (equipSlot.EquipType == AWE_global.SlotType.Zoom && equipSlot.MyMainLink == equipSlot.Auto_InedxNumber)
                        equipSlot.transform.GetChild(0).GetComponent<Image>().sprite = this.NullSprite_zoom;
                    else if (equipSlot.EquipType == AWE_global.SlotType.Guns && equipSlot.MyMainLink == equipSlot.Auto_InedxNumber)
                        equipSlot.transform.GetChild(0).GetComponent<Image>().sprite = this.NullSprite_abord;
                    else if (equipSlot.EquipType == AWE_global.SlotType.Parus)
                        equipSlot.transform.GetChild(0).GetComponent<Image>().sprite = this.NullSprite_parus_A;
                    else if (equipSlot.EquipType == AWE_global.SlotType.Canon && equipSlot.MyMainLink == equipSlot.Auto_InedxNumber)
                        equipSlot.transform.GetChild(0).GetComponent<Image>().sprite = this.NullSprite_cannon_A;
                    else if (equipSlot.EquipType == AWE_global.SlotType.Case && equipSlot.MyMainLink == equipSlot.Auto_InedxNumber)
                        equipSlot.transform.GetChild(0).GetComponent<Image>().sprite = this.NullSprite_case_A;
                    else if (equipSlot.EquipType == AWE_global.SlotType.Artefact && equipSlot.MyMainLink == equipSlot.Auto_InedxNumber)
                        equipSlot.transform.GetChild(0).GetComponent<Image>().sprite = this.NullSprite_artef_A;
                    else
                        equipSlot.transform.GetChild(0).GetComponent<Image>().sprite = this.NullSprite;
                }
                else
                    ConfigPanel.SetIconTovar(this.TowarListLoad.Tovars[this.profile.itemProduct[num]], equipSlot.transform.GetChild(0).GetComponent<Image>(), true);
            }

            // With LockSetDecor set on the ship, enabled herb and decor slots hide their icon and
            // show child 1. The range test relies on the decor types being declared contiguously
            // from decor_aura to decor_water in SlotType.
            bool activeSelf1 = equipSlot.gameObject.activeSelf;
            if (equipSlot.Enabled && activeSelf1 && T_Core.MyShip.LockSetDecor)
            {
                AWE_global.SlotType equipType = equipSlot.EquipType;
                if (equipType == AWE_global.SlotType.Herb || equipType >= AWE_global.SlotType.decor_aura && equipType <= AWE_global.SlotType.decor_water)
                {
                    activeSelf1 = false;
                    equipSlot.transform.GetChild(0).gameObject.SetActive(activeSelf1);
                    equipSlot.transform.GetChild(1).gameObject.SetActive(!activeSelf1);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the horizontal item list from the profile and the town's sale list, following the
    /// LAST_* list flags, then reselects reselect_tovar if it is still listed. Sections are
    /// appended in the order Trum, storage, store. Entries sit 70 units apart from x 44, and the
    /// width grows with them: the third entry sits at 184 and leaves a width of 210. Nothing
    /// happens unless LAST_ShowList is set.
    /// </summary>
    public void Refresh_Predlog_List(Tovar reselect_tovar = null)
    {
        // Child count before the rebuild, compared at the end to tell whether entries were added.
        int childCount = this.ItemsPredlog_LIST.childCount;

        if (ConfigPanel.LAST_ShowList)
        {
            // Child 0 is kept. Object.Destroy is deferred to the end of the frame, so childCount
            // does not drop inside this loop and every later child is reached. The old children
            // also stay counted until then.
            for (int siblingIndex = 1; siblingIndex < this.ItemsPredlog_LIST.childCount; ++siblingIndex)
                UnityEngine.Object.Destroy(this.ItemsPredlog_LIST.GetChild(siblingIndex).gameObject);

            this.ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0.0f);
            int index1 = 0;
            GameObject go = null;

            // Trum section: entries at location 0 that have a product and a count of at least 1.
            if (ConfigPanel.LAST_ListTrum)
            {
                for (int index2 = 0; index2 < this.profile.itemCount.Length; ++index2)
                {
                    if (this.profile.itemProduct[index2] >= 0 && this.profile.itemCount[index2] >= 1 && this.profile.itemWhere[index2] == 0)
                    {
                        Tovar tovar = this.TowarListLoad.Tovars[this.profile.itemProduct[index2]];
                        int num = (int)this.profile.itemCount[index2];

                        // For equipment filters, an entry's shown count drops by one for each slot
                        // that references it, so equipped units are not offered again. Example:
                        // count 3 with one slot using it shows 2, and a count of 1 that is
                        // equipped is not listed. Decor-like and SHIP filters show the full count.
                        if (ConfigPanel.LAST_ListFilter != AWE_global.SlotType.decor_aura && ConfigPanel.LAST_ListFilter != AWE_global.SlotType.Case_color && ConfigPanel.LAST_ListFilter != AWE_global.SlotType.decor_bort && ConfigPanel.LAST_ListFilter != AWE_global.SlotType.decor_nose && ConfigPanel.LAST_ListFilter != AWE_global.SlotType.decor_patch && ConfigPanel.LAST_ListFilter != AWE_global.SlotType.decor_water && ConfigPanel.LAST_ListFilter != AWE_global.SlotType.Flag && ConfigPanel.LAST_ListFilter != AWE_global.SlotType.Fraction && ConfigPanel.LAST_ListFilter != AWE_global.SlotType.Herb && ConfigPanel.LAST_ListFilter != AWE_global.SlotType.SHIP)
                        {
                            for (int index3 = 0; index3 < this.AllSlots_New.Length; ++index3)
                            {
                                if (this.profile.allSlotsEqIndx[index3].Get() != -1 &&
                                (Tovar)this.TowarListLoad.Tovars[this.profile.itemProduct[this.profile.allSlotsEqIndx[index3]]] == (Tovar)tovar &&
                                this.profile.allSlotsEqIndx[index3].Get() == index2)
                                    --num;
                            }
                        }

                        // Type test: the exact type, or ALL for type values below 8, or ALL_decor
                        // for Flag, Fraction, Herb and decor types. Slot test: with no slot shown,
                        // every item passes. With the main slot inspected, only items with
                        // _PerkSlotCategory 0 pass, unless the Trum window is open. With a perk
                        // slot inspected, only items with a nonzero perk category pass. ALL and
                        // ALL_decor always pass.
                        if (num > 0 && (tovar._Type == ConfigPanel.LAST_ListFilter || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.ALL && (int)tovar._Type < 8 || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.ALL_decor && (tovar._Type == AWE_global.SlotType.Flag || tovar._Type == AWE_global.SlotType.Fraction || tovar._Type == AWE_global.SlotType.Herb || tovar._Type >= AWE_global.SlotType.decor_aura && tovar._Type <= AWE_global.SlotType.decor_water)) && (!ConfigPanel.LAST_vis_M && !ConfigPanel.LAST_vis_P1 && !ConfigPanel.LAST_vis_P2 && !ConfigPanel.LAST_vis_P3 || ConfigPanel.LAST_Con_MP123 == ConfigPanel.LAST_Con_M && (tovar._PerkSlotCategory == 0 || Trum_managment_new.singletone.gameObject.activeSelf) || (ConfigPanel.LAST_ListFilter == AWE_global.SlotType.ALL || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.ALL_decor || ConfigPanel.LAST_Con_MP123 != ConfigPanel.LAST_Con_M && tovar._PerkSlotCategory != 0 || (ConfigPanel.LAST_ListFilter == AWE_global.SlotType.ALL || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.ALL_decor))))
                        {
                            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.ItemPredlogPrefab, new Vector3(0.0f, 5.9f, 0.0f), H_math.ZeroAngle);
                            ConfigPanel.SetIconTovar(tovar, gameObject.transform.GetChild(0).GetComponent<Image>());

                            if (num > 1)
                                gameObject.transform.GetChild(1).GetComponent<Text>().text = num.ToString();
                            else
                                gameObject.transform.GetChild(1).GetComponent<Text>().text = " ";

                            // If several entries match reselect_tovar, the last one wins because
                            // go is overwritten.
                            if (reselect_tovar != null && (Tovar)reselect_tovar == (Tovar)tovar)
                                go = gameObject;

                            // MyIndex_Slot holds the profile entry index for Trum and storage
                            // rows, but the sale-list index for store rows.
                            gameObject.GetComponent<PredlogItem>().MyIndex_Item = index1;
                            gameObject.GetComponent<PredlogItem>().MyIndex_Slot = index2;
                            gameObject.GetComponent<RectTransform>().SetParent((Transform)this.ItemsPredlog_LIST);
                            gameObject.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);

                            // Flag and Fraction icons are shrunk to 0.72, the same scale the main
                            // slot uses for them.
                            if (tovar._Type == AWE_global.SlotType.Flag || tovar._Type == AWE_global.SlotType.Fraction)
                                gameObject.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);

                            gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2((float)(44 + index1 * 70), 5.9f);
                            ++index1;
                            this.ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (float)index1 * 70f);
                        }
                    }
                }
            }

            if (ConfigPanel.LAST_ListStorage)
            {
                // -777777 means no town is open, which skips the storage section.
                int index2 = -777777;

                if (Events.InTown)
                    index2 = Events.InTown_SAVEINDEX;

                if (index2 != -777777)
                {
                    for (int index3 = 0; index3 < this.profile.itemCount.Length; ++index3)
                    {
                        if (this.profile.itemProduct[index3] >= 0 && this.profile.itemCount[index3] >= 1 && this.profile.itemWhere[index3] == index2)
                        {
                            Tovar tovar = this.TowarListLoad.Tovars[this.profile.itemProduct[index3]];
                            int num = (int)this.profile.itemCount[index3];

                            if (num > 0 && (tovar._Type == ConfigPanel.LAST_ListFilter || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.ALL && (int)tovar._Type < 8 || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.ALL_decor && (tovar._Type == AWE_global.SlotType.Flag || tovar._Type == AWE_global.SlotType.Fraction || tovar._Type == AWE_global.SlotType.Herb || tovar._Type >= AWE_global.SlotType.decor_aura && tovar._Type <= AWE_global.SlotType.decor_water)))
                            {
                                GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.ItemPredlogPrefab, new Vector3(0.0f, 5.9f, 0.0f), H_math.ZeroAngle);
                                ConfigPanel.SetIconTovar(tovar, gameObject.transform.GetChild(0).GetComponent<Image>());

                                if (num > 1)
                                    gameObject.transform.GetChild(1).GetComponent<Text>().text = num.ToString();
                                else
                                    gameObject.transform.GetChild(1).GetComponent<Text>().text = " ";

                                if (reselect_tovar != null && (Tovar)reselect_tovar == (Tovar)tovar)
                                    go = gameObject;

                                gameObject.GetComponent<PredlogItem>().MyIndex_Item = index1;
                                gameObject.GetComponent<PredlogItem>().MyIndex_Slot = index3;
                                gameObject.GetComponent<RectTransform>().SetParent((Transform)this.ItemsPredlog_LIST);
                                gameObject.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);

                                if (tovar._Type == AWE_global.SlotType.Flag || tovar._Type == AWE_global.SlotType.Fraction)
                                    gameObject.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);

                                gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2((float)(44 + index1 * 70), 5.9f);
                                ++index1;
                                this.ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (float)index1 * 70f);
                            }
                        }
                    }
                }
            }

            // The store section is built only in town, from Events.InTown_sale_list.
            if (ConfigPanel.LAST_ListStore && Events.InTown)
            {
                for (int number = 0; number < Events.InTown_sale_list.Length; ++number)
                {
                    Tovar T = Events.InTown_sale_list[number];
                    bool flag = false;

                    // Ships, flags, fractions, herbs, case colours and decor goods are left out of
                    // the store if any profile entry holds that product with a positive count, at
                    // any location.
                    if (T._Type == AWE_global.SlotType.SHIP || T._Type == AWE_global.SlotType.Flag || T._Type == AWE_global.SlotType.Fraction || T._Type == AWE_global.SlotType.Herb || T._Type == AWE_global.SlotType.Case_color || T._Type == AWE_global.SlotType.decor_aura || T._Type == AWE_global.SlotType.decor_water || T._Type == AWE_global.SlotType.decor_patch || T._Type == AWE_global.SlotType.decor_nose || T._Type == AWE_global.SlotType.decor_bort)
                    {
                        for (int index2 = 0; index2 < this.profile.itemProduct.Length; ++index2)
                        {
                            if (this.profile.itemCount[index2] > 0 && this.profile.itemProduct[index2] == T._SysIndex)
                            {
                                flag = true;
                                break;
                            }
                        }
                    }

                    // The store filter differs from the other two lists: ALL also lists SHIP and
                    // Fraction goods, and Flag, Fraction, Herb and decor goods show under both ALL
                    // and ALL_decor.
                    if (!flag && (T._Type == ConfigPanel.LAST_ListFilter || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.ALL && ((int)T._Type < 8 || T._Type == AWE_global.SlotType.SHIP || T._Type == AWE_global.SlotType.Fraction) || (ConfigPanel.LAST_ListFilter == AWE_global.SlotType.ALL_decor || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.ALL) && (T._Type == AWE_global.SlotType.Flag || T._Type == AWE_global.SlotType.Fraction || T._Type == AWE_global.SlotType.Herb || T._Type >= AWE_global.SlotType.decor_aura && T._Type <= AWE_global.SlotType.decor_water)))
                    {
                        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.ItemPredlogPrefab, new Vector3(0.0f, 5.9f, 0.0f), H_math.ZeroAngle);
                        ConfigPanel.SetIconTovar(T, gameObject.transform.GetChild(0).GetComponent<Image>());

                        // Store rows show only a bundle label: 1000 for Canonballs, 100 for type
                        // 0, and blank otherwise. It is not a stock count.
                        int num = 1;

                        if (T._Type == AWE_global.SlotType.Canonballs)
                            num = 1000;

                        if ((int)T._Type == 0)
                            num = 100;

                        if (num > 1)
                            gameObject.transform.GetChild(1).GetComponent<Text>().text = num.ToString();
                        else
                            gameObject.transform.GetChild(1).GetComponent<Text>().text = " ";

                        if (reselect_tovar != null && (Tovar)reselect_tovar == (Tovar)T)
                            go = gameObject;

                        gameObject.GetComponent<PredlogItem>().MyIndex_Item = index1;
                        gameObject.GetComponent<PredlogItem>().MyIndex_Slot = number;
                        gameObject.GetComponent<RectTransform>().SetParent((Transform)this.ItemsPredlog_LIST);
                        gameObject.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);

                        if (T._Type == AWE_global.SlotType.Flag || T._Type == AWE_global.SlotType.Fraction)
                            gameObject.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);

                        gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2((float)(44 + index1 * 70), 5.9f);
                        ++index1;
                        this.ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (float)index1 * 70f);
                    }
                }
            }

            // The selection marker stays visible only while the detail panel is open and no
            // reselect was asked for.
            if (!NEW_UI_aditional.singletne.UI_slot_details.activeSelf || reselect_tovar != null)
                this.Selector.SetActive(false);

            // Clicking the matching entry runs that entry's own click handler again, which
            // refreshes the detail panel with the new counts.
            if (go != null)
            {
                go.GetComponent<PredlogItem>().ClickOnMe();
            }
            else
            {
                // Old children stay attached until the frame ends, so the count differs exactly
                // when this rebuild added entries.
                if (childCount != this.ItemsPredlog_LIST.childCount)
                    this.Selector.SetActive(false);

                NEW_UI_aditional.singletne.FF_Progressbar.SetActive(false);
                NEW_UI_aditional.singletne.FF_Sell.SetActive(false);
                NEW_UI_aditional.singletne.FF_BuySimple.SetActive(false);
                NEW_UI_aditional.singletne.FF_ThrowAway.SetActive(false);
                NEW_UI_aditional.singletne.FF_ToShip.SetActive(false);
                NEW_UI_aditional.singletne.FF_ToStorage.SetActive(false);

                // With no slot in context, the details close and any open Trum window is
                // refreshed. Otherwise, if the list had been clicked, the slot is clicked again so
                // the panel returns to that slot's view.
                if (ConfigPanel.LAST_Con_MP123 == -1)
                {
                    NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
                    NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);

                    if (Trum_managment_new.singletone.gameObject.activeSelf)
                    {
                        Trum_managment_new.singletone.RefreshMarket();
                        Trum_managment_new.singletone.RefreshTrum();
                        Trum_managment_new.singletone.RefreshStorage();
                    }
                }
                else if (ConfigPanel.LAST_ListClicked)
                    this.AllSlots_New[ConfigPanel.LAST_Con_MP123].ClickME();
            }
        }
    }

    /// <summary>
    /// Central refresh of the slot dialog. It records every argument in the LAST_* statics, opens
    /// panels according to ShowDescribe and ShowList, decides which action buttons apply, draws the
    /// main and perk slot icons, writes the description and can rebuild the list. Later handlers
    /// depend on the recorded snapshot, so every entry into the dialog goes through this method.
    /// </summary>
    public void Show_Refresh_Equipment_Universal(int Con_MP123, int Con_M, int Con_P1, int Con_P2, int Con_P3, Tovar T_MP123, Tovar T_M, Tovar T_P1, Tovar T_P2, Tovar T_P3, Tovar InList, int Tindx_MP123, int Tindx_M, int Tindx_P1, int Tindx_P2, int Tindx_P3, int Tindx_InList, bool ListClicked, bool selectable_M, bool selectable_P1, bool selectable_P2, bool selectable_P3, bool vis_M, bool vis_P1, bool vis_P2, bool vis_P3, bool ShowDescribe, bool ShowList, bool RebuildList, AWE_global.SlotType ListFilter, bool ListStore, bool ListTrum, bool ListStorage, int CountOutput, Sprite custom_sprite = null, bool showFindOnMap = true, bool setSlotDecribeOnTop = false)
    {
        // With setSlotDecribeOnTop, the dialog is raised above other UI and HideEquipmentDialog is
        // queued as the back action.
        SetSlotDescribeOnTop(setSlotDecribeOnTop);
        if (setSlotDecribeOnTop)
            PushBackActionMobile(HideEquipmentDialog);

        ConfigPanel.LAST_Con_MP123 = Con_MP123;
        ConfigPanel.LAST_Con_M = Con_M;
        ConfigPanel.LAST_Con_P1 = Con_P1;
        ConfigPanel.LAST_Con_P2 = Con_P2;
        ConfigPanel.LAST_Con_P3 = Con_P3;
        ConfigPanel.LAST_T_MP123 = T_MP123;
        ConfigPanel.LAST_T_M = T_M;
        ConfigPanel.LAST_T_P1 = T_P1;
        ConfigPanel.LAST_T_P2 = T_P2;
        ConfigPanel.LAST_T_P3 = T_P3;
        ConfigPanel.LAST_InList = InList;
        ConfigPanel.LAST_Tindx_MP123 = Tindx_MP123;
        ConfigPanel.LAST_Tindx_M = Tindx_M;
        ConfigPanel.LAST_Tindx_P1 = Tindx_P1;
        ConfigPanel.LAST_Tindx_P2 = Tindx_P2;
        ConfigPanel.LAST_Tindx_P3 = Tindx_P3;
        ConfigPanel.LAST_Tindx_InList = Tindx_InList;
        ConfigPanel.LAST_ListClicked = ListClicked;
        ConfigPanel.LAST_selectable_M = selectable_M;
        ConfigPanel.LAST_selectable_P1 = selectable_P1;
        ConfigPanel.LAST_selectable_P2 = selectable_P2;
        ConfigPanel.LAST_selectable_P3 = selectable_P3;
        ConfigPanel.LAST_vis_M = vis_M;
        ConfigPanel.LAST_vis_P1 = vis_P1;
        ConfigPanel.LAST_vis_P2 = vis_P2;
        ConfigPanel.LAST_vis_P3 = vis_P3;
        ConfigPanel.LAST_ShowDescribe = ShowDescribe;
        ConfigPanel.LAST_ShowList = ShowList;
        ConfigPanel.LAST_RebuildList = RebuildList;
        ConfigPanel.LAST_ListFilter = ListFilter;
        ConfigPanel.LAST_ListStore = ListStore;
        ConfigPanel.LAST_ListTrum = ListTrum;
        ConfigPanel.LAST_ListStorage = ListStorage;
        ConfigPanel.LAST_CountOutput = CountOutput;
        // This first assignment is overridden further down, whenever the object exists, by the
        // journal-based rule.
        NEW_UI_aditional.singletne.UI_slot_Functions_FF_show_on_map.SetActive(showFindOnMap);

        NEW_UI_aditional.singletne.UI_slot_details.SetActive(ShowDescribe);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(ShowDescribe);

        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(ShowList);
        // FF_Progressbar starts hidden. Each action below that needs an amount turns it back on.
        NEW_UI_aditional.singletne.FF_PANEL.SetActive(true);

        NEW_UI_aditional.singletne.FF_Progressbar.SetActive(false);
        this.Close_In_describe.SetActive(!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf && NEW_UI_aditional.singletne.UI_slot_details.activeSelf);
        bool flag1 = false;

        // Unequip requires an inspected slot holding an item, no list click, a filter other than
        // ship or decor-like types, and the town's reconfiguration service.
        if (!ListClicked && T_MP123 != null && Con_MP123 != -1 && InList == null && ListFilter != AWE_global.SlotType.Case_color && ListFilter != AWE_global.SlotType.SHIP && ListFilter != AWE_global.SlotType.decor_aura && ListFilter != AWE_global.SlotType.decor_bort && ListFilter != AWE_global.SlotType.decor_nose && ListFilter != AWE_global.SlotType.decor_patch && ListFilter != AWE_global.SlotType.decor_water && ListFilter != AWE_global.SlotType.Flag && ListFilter != AWE_global.SlotType.Fraction && ListFilter != AWE_global.SlotType.Herb && Events.InTown_serv_reconfig)
            flag1 = true;

        NEW_UI_aditional.singletne.FF_Unequip.SetActive(flag1);
        bool flag2 = false;

        // Equip requires a list click on a valid entry that differs from the slot's current item,
        // outside the store and outside the Trum/storage/market window, with reconfiguration
        // available.
        if (!NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && !ListStore && ListClicked && InList != null && (Tovar)InList != (Tovar)T_MP123 && Tindx_InList >= 0 && Events.InTown_serv_reconfig)
            flag2 = true;

        NEW_UI_aditional.singletne.FF_Equip.SetActive(flag2);

        bool show_throw_away = false;

        // Throw-away requires a clicked list entry that is not crew and not flagged
        // _CantThrowAway. In town it is offered only from the Trum list.
        if (!ListStore && ListClicked && this.ItemIsNotCrewMember(ListFilter) && InList != null && !InList._CantThrowAway)
            show_throw_away = true;

        if (Events.InTown && !ListTrum)
            show_throw_away = false;

        NEW_UI_aditional.singletne.FF_ThrowAway.SetActive(show_throw_away);

        if (show_throw_away)
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);

        bool flag4 = false;

        // Buy applies to clicked store entries that have a money price or required items.
        if (ListClicked && ListStore && InList != null && (InList._Price.Get() > 0 || InList._Price_TOW.Length >= 1))
            flag4 = true;

        NEW_UI_aditional.singletne.FF_BuySimple.SetActive(flag4);

        if (flag4)
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);

        bool flag5 = false;

        // Sell requires the town market and a clicked, non-store, non-crew entry with a nonzero
        // count and a positive sell price. When both sell and throw-away apply, only sell stays
        // visible.
        if (Events.InTown_serv_market && !ListStore && ListClicked && this.ItemIsNotCrewMember(ListFilter) && CountOutput != 0 && InList != null && InList._Price_SELL.Get() > 0)
            flag5 = true;

        if (flag5 & show_throw_away)
            NEW_UI_aditional.singletne.FF_ThrowAway.SetActive(false);

        NEW_UI_aditional.singletne.FF_Sell.SetActive(flag5);

        if (flag5)
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);

        bool flag6 = false;

        // Move to storage requires the storage service, the Trum list with its window open, and an
        // item that can be thrown away and is not crew, a ship, a decor-like good or an officer.
        if (Events.InTown_serv_storage && !ListStore && !ListStorage && ListTrum && ListClicked && InList != null && !InList._CantThrowAway && NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && this.ItemIsNotCrewMember(ListFilter) && this.ItemIsNotShipDecorOrOfficer(ListFilter))
            flag6 = true;

        NEW_UI_aditional.singletne.FF_ToStorage.SetActive(flag6);

        if (flag6)
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);

        bool flag7 = false;

        // Move to ship is the counterpart for the storage list, without the _CantThrowAway check.
        if (Events.InTown_serv_storage && !ListStore && !ListTrum && ListStorage && ListClicked && InList != null && NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && this.ItemIsNotCrewMember(ListFilter) && this.ItemIsNotShipDecorOrOfficer(ListFilter))
            flag7 = true;

        NEW_UI_aditional.singletne.FF_ToShip.SetActive(flag7);

        if (flag7)
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);

        if (NEW_UI_aditional.singletne.UI_slot_Functions_FF_show_on_map != null)
        {
            // Shown only when the journal is open in goods view type 1.
            NEW_UI_aditional.singletne.UI_slot_Functions_FF_show_on_map.SetActive(NEW_UI_aditional.singletne.UI_Journal.activeSelf && Journal.singletone.Goods_ShowType == 1);
        }

        // A selector marks which of the four displayed slots is the inspected one.
        this.Selector_M.SetActive(ConfigPanel.LAST_Con_MP123 == ConfigPanel.LAST_Con_M);
        this.Selector_P1.SetActive(ConfigPanel.LAST_Con_MP123 == ConfigPanel.LAST_Con_P1);
        this.Selector_P2.SetActive(ConfigPanel.LAST_Con_MP123 == ConfigPanel.LAST_Con_P2);
        this.Selector_P3.SetActive(ConfigPanel.LAST_Con_MP123 == ConfigPanel.LAST_Con_P3);
        this.MainSlotAll.SetActive(vis_M);
        this.PerkSlotsAllToHideOrShow[0].SetActive(vis_P1);
        this.PerkSlotsAllToHideOrShow[1].SetActive(vis_P2);
        this.PerkSlotsAllToHideOrShow[2].SetActive(vis_P3);

        // Vertical placement depends on which slots show. Main only: -86. Main with P1 or P2 but
        // not P3: -56.9, since | binds tighter than &&. Perk slots without main: -17. Main
        // together with P3 keeps the previous position.
        if (vis_M && !vis_P1 && !vis_P2 && !vis_P3)
            this.SlotPositionCalibration.localPosition = new Vector3(-372.5f, -86f, 0.0f);

        if (vis_M && vis_P1 | vis_P2 && !vis_P3)
            this.SlotPositionCalibration.localPosition = new Vector3(-372.5f, -56.9f, 0.0f);

        if (!vis_M && vis_P1 | vis_P2 | vis_P3)
            this.SlotPositionCalibration.localPosition = new Vector3(-372.5f, -17f, 0.0f);

        // When flag8 is true, child 1 is hidden on all four displayed slots. It holds when no slot
        // is selected, reconfiguration is available, or the filter is visual equipment.
        bool flag8 = Con_MP123 == -1 || Events.InTown_serv_reconfig || EquipSlot_new.IsSlotVisualEquipment(ListFilter);

        this.MainSlotAll.transform.GetChild(1).gameObject.SetActive(!flag8);
        this.PerkSlotsAllToHideOrShow[0].transform.GetChild(1).gameObject.SetActive(!flag8);
        this.PerkSlotsAllToHideOrShow[1].transform.GetChild(1).gameObject.SetActive(!flag8);
        this.PerkSlotsAllToHideOrShow[2].transform.GetChild(1).gameObject.SetActive(!flag8);

        // The no-reconfiguration notice appears for a selected slot when none of equip, unequip or
        // flag8 applies.
        NEW_UI_aditional.singletne.FF_NoReconfig.SetActive(!(flag1 | flag2 | flag8) && !(Con_MP123 == -1));

        this.Tov_Count.text = CountOutput <= 1 ? "" : CountOutput.ToString();
        if (vis_M)
        {
            if (!this.MainSlotAll.activeSelf)
                this.MainSlotAll.SetActive(true);


            // Main slot icon priority: the main slot's item, then the inspected item when it has
            // no entry index, then the list item when there is no main slot, otherwise the empty
            // sprite. Flag and Fraction icons use scale 0.72, decor-like goods 0.8 and everything
            // else 1. custom_sprite, when given, replaces the looked-up icon.
            if (T_M != null)
            {
                if (T_M._Type == AWE_global.SlotType.Fraction || T_M._Type == AWE_global.SlotType.Flag)
                    this.MainSlotAll.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                else
                    this.MainSlotAll.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);

                if (custom_sprite == null)
                    ConfigPanel.SetIconTovar(T_M, this.MainSlotAll.transform.GetChild(0).GetComponent<Image>());
                else
                    this.MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = custom_sprite;
            }
            else
            {
                if (T_MP123 != null && Tindx_MP123 == -1)
                {
                    if (T_MP123._Type == AWE_global.SlotType.Fraction || T_MP123._Type == AWE_global.SlotType.Flag)
                        this.MainSlotAll.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                    else
                    if (T_MP123._Type == AWE_global.SlotType.Case_color || T_MP123._Type == AWE_global.SlotType.decor_aura || T_MP123._Type == AWE_global.SlotType.decor_bort || T_MP123._Type == AWE_global.SlotType.decor_nose || T_MP123._Type == AWE_global.SlotType.decor_water || T_MP123._Type == AWE_global.SlotType.decor_patch)
                        this.MainSlotAll.transform.GetChild(0).localScale = new Vector3(0.8f, 0.8f, 0.8f);
                    else
                        this.MainSlotAll.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);

                    if (custom_sprite == null)
                        ConfigPanel.SetIconTovar(T_MP123, this.MainSlotAll.transform.GetChild(0).GetComponent<Image>());
                    else
                        this.MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = custom_sprite;
                }
                else
                {
                    if (InList != null && ConfigPanel.LAST_Con_M == -1)
                    {
                        if (InList._Type == AWE_global.SlotType.Fraction || InList._Type == AWE_global.SlotType.Flag)
                            this.MainSlotAll.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                        else
                        if (InList._Type == AWE_global.SlotType.Case_color || InList._Type == AWE_global.SlotType.decor_aura || InList._Type == AWE_global.SlotType.decor_bort || InList._Type == AWE_global.SlotType.decor_nose || InList._Type == AWE_global.SlotType.decor_water || InList._Type == AWE_global.SlotType.decor_patch)
                            this.MainSlotAll.transform.GetChild(0).localScale = new Vector3(0.8f, 0.8f, 0.8f);
                        else
                            this.MainSlotAll.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);

                        if (custom_sprite == null)
                            ConfigPanel.SetIconTovar(InList, this.MainSlotAll.transform.GetChild(0).GetComponent<Image>());
                        else
                            this.MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = custom_sprite;
                    }
                    else
                        this.MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = this.NullSprite;
                }
            }
        }
        else
            this.MainSlotAll.SetActive(false);

        if (vis_P1)
        {
            if (!this.PerkSlotsAllToHideOrShow[0].activeSelf)
                this.PerkSlotsAllToHideOrShow[0].SetActive(true);

            if (T_P1 != null)
                ConfigPanel.SetIconTovar(T_P1, this.PerkSlotsAllToHideOrShow[0].transform.GetChild(0).GetComponent<Image>());
            else
                this.PerkSlotsAllToHideOrShow[0].transform.GetChild(0).GetComponent<Image>().sprite = this.NullSprite;
        }
        else
            this.PerkSlotsAllToHideOrShow[0].SetActive(false);

        if (vis_P2)
        {
            if (!this.PerkSlotsAllToHideOrShow[1].activeSelf)
                this.PerkSlotsAllToHideOrShow[1].SetActive(true);

            if (T_P2 != null)
                ConfigPanel.SetIconTovar(T_P2, this.PerkSlotsAllToHideOrShow[1].transform.GetChild(0).GetComponent<Image>());
            else
                this.PerkSlotsAllToHideOrShow[1].transform.GetChild(0).GetComponent<Image>().sprite = this.NullSprite;
        }
        else
            this.PerkSlotsAllToHideOrShow[1].SetActive(false);

        if (vis_P3)
        {
            if (!this.PerkSlotsAllToHideOrShow[2].activeSelf)
                this.PerkSlotsAllToHideOrShow[2].SetActive(true);

            if (T_P3 != null)
                ConfigPanel.SetIconTovar(T_P3, this.PerkSlotsAllToHideOrShow[2].transform.GetChild(0).GetComponent<Image>());
            else
                this.PerkSlotsAllToHideOrShow[2].transform.GetChild(0).GetComponent<Image>().sprite = this.NullSprite;
        }
        else
            this.PerkSlotsAllToHideOrShow[2].SetActive(false);

        this.Describe.text = "";
        // The description shows the inspected slot's item, falls back to the list item, and always
        // switches to the clicked list item after a list click.
        ConfigPanel.desc_CURRENT = T_MP123;

        if (ConfigPanel.desc_CURRENT == null)
            ConfigPanel.desc_CURRENT = InList;

        if (ListClicked && InList != null)
            ConfigPanel.desc_CURRENT = InList;

        if (ConfigPanel.desc_CURRENT != null)
        {
            // In localized descriptions, # becomes a line break and text in braces is coloured
            // orange.
            string str = H_Localization.GetTextLang(ConfigPanel.desc_CURRENT._Desc).Replace("#", "\n").Replace("{", "<color=#ff6400ff>").Replace("}", "</color>");
            this.Describe.text = str;
        }

        if (ConfigPanel.desc_CURRENT != null)
            this.GenerateDescription_NEW(ref this.DescName, ref this.DescribeParam_title, ref this.DescribeParam_1);

        // Rebuilding with InList reselects the same entry if it is still listed.
        if (RebuildList)
            this.Refresh_Predlog_List(InList);

        // | binds tighter than &&. So whenever any amount-based action is shown and CountOutput is
        // at most 1, the slider is hidden, because there is no amount to choose.
        if (flag4 | flag5 | show_throw_away | flag6 | flag7 && CountOutput <= 1)
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(false);
    }

    /// <summary>
    /// Crew types here include wounded crew. Sell, throw-away and both move actions are never
    /// offered for them.
    /// </summary>
    private bool ItemIsNotCrewMember(AWE_global.SlotType itemType) => itemType != AWE_global.SlotType.Team_Abordage && itemType != AWE_global.SlotType.Team_Canon && itemType != AWE_global.SlotType.Team_Parus && itemType != AWE_global.SlotType.Team_wunded;

    /// <summary>
    /// True for every type except ships, decor-like goods, flags, fractions, herbs, case colours
    /// and officers. Gates the two move actions.
    /// </summary>
    private bool ItemIsNotShipDecorOrOfficer(AWE_global.SlotType itemType) => itemType != AWE_global.SlotType.SHIP && itemType != AWE_global.SlotType.decor_aura && itemType != AWE_global.SlotType.decor_bort && itemType != AWE_global.SlotType.decor_nose && itemType != AWE_global.SlotType.decor_patch && itemType != AWE_global.SlotType.decor_water && itemType != AWE_global.SlotType.Flag && itemType != AWE_global.SlotType.Fraction && itemType != AWE_global.SlotType.Herb && itemType != AWE_global.SlotType.Case_color && itemType != AWE_global.SlotType.Officer_Abordage && itemType != AWE_global.SlotType.Officer_Canon && itemType != AWE_global.SlotType.Officer_Parus;

    /// <summary>
    /// Sells amount units of the selected item: credits the player, logs analytics, then removes
    /// the units from the listed source. The price comes from PredlogItem.CURRENT, while the
    /// removed units come from LAST_InList. When LAST_InList is null it is first filled from
    /// PredlogItem.CURRENT and marked as clicked. Example: sell price 40, offer 0.5 and amount 3
    /// give RoundToInt(20) × 3 = 60.
    /// </summary>
    public void SELL_Selected(int amount)
    {
        if (PredlogItem.CURRENT._SysIndex == 353 && this.profile.map.currentMapNumber != 3)
        {
            this.profile.ChangePiastres(120 * amount, true, false);
            Analytics.singletone.EventPiastrIn("Sell_" + (object)PredlogItem.CURRENT._Type, (120 * amount).ToString());
        }
        else
        {
            int num = Mathf.RoundToInt((float)PredlogItem.CURRENT._Price_SELL.Get() * Events.InTown_serv_OFFER) * amount;
            this.profile.ChangePiastres(num, true, false);
            Analytics.singletone.EventPiastrIn("Sell_" + (object)PredlogItem.CURRENT._Type, num.ToString());
        }

        if (ConfigPanel.LAST_InList == null)
        {
            ConfigPanel.LAST_InList = PredlogItem.CURRENT;
            ConfigPanel.LAST_ListClicked = true;
        }

        if (ConfigPanel.LAST_ListClicked && ConfigPanel.LAST_InList != null)
        {
            H_Sound_Music.PlayClipAt(this.BuySound, Vector3.zero, 0.6f, 3f, 25f);
            H_Notify.AddNotify(GetIconTovar(ConfigPanel.LAST_InList), 5f, false, "-" + amount, ConfigPanel.LAST_InList.NeedRotateIcon, true, false);

            // Type 0 goods add their unit count to the trade statistic.
            if ((int)ConfigPanel.LAST_InList._Type == 0)
                SavesManager.Statictics.totalTrade += Mathf.RoundToInt((float)amount);

            // Units come from the town storage when the storage list is shown, otherwise through
            // the overload without a location.
            if (ConfigPanel.LAST_ListStorage && Events.Town_Event != null)
                this.profile.DecTowarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, amount, Events.Town_Event.SaveIndex);
            else
                this.profile.DecTowarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, amount);

            this.Refresh_Predlog_List(ConfigPanel.LAST_InList);
            ConfigPanel.RecalcMass();
        }
    }

    /// <summary>
    /// Removes value units of the listed item, rebuilds the list with that item reselected and
    /// recomputes mass. It then resets the slider to LAST_CountOutput, the count recorded when the
    /// item was shown.
    /// </summary>
    public void Click_Throw_Away(int value)
    {
        if (ConfigPanel.LAST_ListClicked && ConfigPanel.LAST_InList != null)
        {
            this.profile.DecTowarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, value);
            this.Refresh_Predlog_List(ConfigPanel.LAST_InList);
            ConfigPanel.RecalcMass();
        }

        this.Call_Universal_Counter(ConfigPanel.LAST_CountOutput);
    }

    /// <summary>
    /// Buys value units of the listed store item. Required items must all be held at count × value
    /// before money is checked. If money is short, nothing changes. On success, money and required
    /// items are taken, the bought units are added at location 0, and notifications and a sound
    /// play. Example: price 100, offer 0.9 and value 3 charge 270.
    /// </summary>
    public void BUY_DEFAULT(int value)
    {
        if (ConfigPanel.LAST_InList == null)
        {
            Debug.LogError("LAST_InList == null");
            return;
        }

        if (PredlogItem.CURRENT == null)
        {
            Debug.LogError("PredlogItem.CURRENT == null");
            return;
        }

        if (this.profile == null)
        {
            Debug.LogError("profile == null");
            return;
        }

        bool flag = true;

        if (ConfigPanel.LAST_InList._Price_TOW.Length > 0)
        {
            for (int index = 0; index < ConfigPanel.LAST_InList._Price_TOW.Length; ++index)
            {
                if (this.profile.GetTowarCountUNIVERSAL(ConfigPanel.LAST_InList._Price_TOW[index]._SysIndex) < ConfigPanel.LAST_InList._Price_TOW_cnt[index].Get() * value)
                {
                    flag = false;
                    break;
                }
            }
        }

        int num = Mathf.RoundToInt((float)PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER * value);

        if (!flag)
            H_Message.ShowMessage("Not_enought_mtrl", "ok", (Action)null, (Transform)null);
        else if (this.profile.IsEnoughPiastres(num, true))
        {
            this.profile.ChangePiastres(-num, true, false);
            Analytics.singletone.EventPiastrOut("Buy_" + (object)PredlogItem.CURRENT._Type, num.ToString());

            for (int index = 0; index < ConfigPanel.LAST_InList._Price_TOW_cnt.Length; ++index)
            {
                Tovar T = ConfigPanel.LAST_InList._Price_TOW[index];
                this.profile.DecTowarUNIVERSAL(T._SysIndex, ConfigPanel.LAST_InList._Price_TOW_cnt[index].Get() * value);
                H_Notify.AddNotify(ConfigPanel.GetIconTovar(T), 5f, false, "-" + Mathf.RoundToInt((float)(ConfigPanel.LAST_InList._Price_TOW_cnt[index].Get() * value)).ToString() + " ", false, true, false);
            }

            // The fourth argument is false only for ships. The last argument is true on every buy
            // path.
            this.profile.AddTovarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, value, 0, ConfigPanel.LAST_InList._Type != AWE_global.SlotType.SHIP, true);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(ConfigPanel.LAST_InList), 5f, false, "+" + (object)value + " ", ConfigPanel.LAST_InList.NeedRotateIcon, false, true);

            // Ships, flags, fractions, herbs, case colours and decor goods leave the store once
            // owned, so the list is rebuilt to drop them.
            if (ConfigPanel.LAST_InList._Type == AWE_global.SlotType.SHIP || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.Fraction || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.Flag || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.Herb || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.Case_color || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.decor_aura || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.decor_water || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.decor_patch || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.decor_nose || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.decor_bort)
                this.Refresh_Predlog_List();

            this.Counter_On_Change();
            ConfigPanel.RecalcMass();
            H_Sound_Music.PlayClipAt(this.BuySound, Vector3.zero, 0.6f, 3f, 25f);
        }
    }

    /// <summary>
    /// Slider-driven sell, using the slider value rounded to an integer as the amount. Unlike
    /// SELL_Selected(int), it does nothing unless a list entry was clicked, and it adds no
    /// notification.
    /// </summary>
    public void SELL_Selected()
    {
        if (ConfigPanel.LAST_ListClicked && ConfigPanel.LAST_InList != null)
        {
            if (PredlogItem.CURRENT._SysIndex == 353 && this.profile.map.currentMapNumber != 3)
            {
                int num = 120 * Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value);
                this.profile.ChangePiastres(num, true, false);
                Analytics.singletone.EventPiastrIn("Sell_" + (object)PredlogItem.CURRENT._Type, num.ToString());
            }
            else
            {
                int num = Mathf.RoundToInt((float)PredlogItem.CURRENT._Price_SELL.Get() * Events.InTown_serv_OFFER) * Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value);
                this.profile.ChangePiastres(num, true, false);
                Analytics.singletone.EventPiastrIn("Sell_" + (object)PredlogItem.CURRENT._Type, num.ToString());
            }

            H_Sound_Music.PlayClipAt(this.BuySound, Vector3.zero, 0.6f, 3f, 25f);

            if ((int)ConfigPanel.LAST_InList._Type == 0)
                SavesManager.Statictics.totalTrade += Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value);

            if (ConfigPanel.LAST_ListStorage && Events.Town_Event != null)
                this.profile.DecTowarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), Events.Town_Event.SaveIndex);
            else
                this.profile.DecTowarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value));

            this.Refresh_Predlog_List(ConfigPanel.LAST_InList);
            ConfigPanel.RecalcMass();
        }
    }

    /// <summary>
    /// Slider-driven buy, with the same checks and steps as BUY_DEFAULT(int) and the rounded slider
    /// value as the amount. The money charged is price × offer × slider value, rounded once.
    /// </summary>
    public void BUY_DEFAULT()
    {
        bool flag = true;

        if (ConfigPanel.LAST_InList._Price_TOW.Length > 0)
        {
            for (int index = 0; index < ConfigPanel.LAST_InList._Price_TOW.Length; ++index)
            {
                int have = this.profile.GetTowarCountUNIVERSAL(ConfigPanel.LAST_InList._Price_TOW[index]._SysIndex);
                int need = ConfigPanel.LAST_InList._Price_TOW_cnt[index].Get() * Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value);

                if (have < need)
                {
                    flag = false;
                    break;
                }
            }
        }

        if (!flag)
        {
            H_Message.ShowMessage("Not_enought_mtrl", "ok", (Action)null, (Transform)null);
            return;
        }

        if (this.profile.IsEnoughPiastres(Mathf.RoundToInt((float)PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), true))
        {
            int num = Mathf.RoundToInt((float)PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value);
            this.profile.ChangePiastres(-num, true, false);
            Analytics.singletone.EventPiastrOut("Buy_" + (object)PredlogItem.CURRENT._Type, num.ToString());

            for (int index = 0; index < ConfigPanel.LAST_InList._Price_TOW_cnt.Length; ++index)
            {
                this.profile.DecTowarUNIVERSAL(ConfigPanel.LAST_InList._Price_TOW[index]._SysIndex, ConfigPanel.LAST_InList._Price_TOW_cnt[index].Get() * Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value));
                H_Notify.AddNotify(ConfigPanel.GetIconTovar(ConfigPanel.LAST_InList._Price_TOW[index]), 5f, false, "-" + Mathf.RoundToInt(ConfigPanel.LAST_InList._Price_TOW_cnt[index].Get() * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString() + " ", false, true, false);
            }

            this.profile.AddTovarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0, ConfigPanel.LAST_InList._Type != AWE_global.SlotType.SHIP, true);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(ConfigPanel.LAST_InList), 5f, false, "+" + Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString() + " ", false, false, true);

            if (ConfigPanel.LAST_InList._Type == AWE_global.SlotType.SHIP || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.Fraction || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.Flag || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.Herb || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.Case_color || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.decor_aura || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.decor_water || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.decor_patch || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.decor_nose || ConfigPanel.LAST_InList._Type == AWE_global.SlotType.decor_bort)
                this.Refresh_Predlog_List();

            this.Counter_On_Change();
            ConfigPanel.RecalcMass();
            H_Sound_Music.PlayClipAt(this.BuySound, Vector3.zero, 0.6f, 3f, 25f);
        }
    }

    /// <summary>
    /// Buy path for mobile that takes the item directly and reports the outcome. It shows a message
    /// and returns false when required items are short, returns false without a message when money
    /// is short, and returns true once everything is charged and added at location 0.
    /// </summary>
    public bool BUY_TOVAR_MOBILE(Tovar tovar, int value = 1)
    {
        bool flag = true;

        for (int index = 0; index < tovar._Price_TOW.Length; ++index)
        {
            int have = this.profile.GetTowarCountUNIVERSAL(tovar._Price_TOW[index]._SysIndex);
            int need = tovar._Price_TOW_cnt[index].Get() * value;

            if (have < need)
            {
                flag = false;
                break;
            }
        }

        if (!flag)
        {
            H_Message.ShowMessage("Not_enought_mtrl", "ok", (Action)null, (Transform)null);
            return false;
        }

        if (this.profile.IsEnoughPiastres(Mathf.RoundToInt((float)tovar._Price.Get() * Events.InTown_serv_OFFER * value), true))
        {
            int num = Mathf.RoundToInt((float)tovar._Price.Get() * Events.InTown_serv_OFFER * value);
            this.profile.ChangePiastres(-num, true, false);
            Analytics.singletone.EventPiastrOut("Buy_" + (object)tovar._Type, num.ToString());

            for (int index = 0; index < tovar._Price_TOW_cnt.Length; ++index)
            {
                this.profile.DecTowarUNIVERSAL(tovar._Price_TOW[index]._SysIndex, tovar._Price_TOW_cnt[index].Get() * value);
                H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar._Price_TOW[index]), 5f, false, "-" + Mathf.RoundToInt((float)(tovar._Price_TOW_cnt[index].Get() * value)), tovar._Price_TOW[index].NeedRotateIcon, true, false);
            }

            this.profile.AddTovarUNIVERSAL(tovar._SysIndex, value, 0, tovar._Type != AWE_global.SlotType.SHIP, true);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false, "+" + value, tovar.NeedRotateIcon, false, true);
            ConfigPanel.RecalcMass();
            H_Sound_Music.PlayClipAt(this.BuySound, Vector3.zero, 0.6f, 3f, 25f);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Mobile sell from a given location, where the default 0 removes from location 0. Pricing
    /// matches the other sell paths, including the flat 120 rule.
    /// </summary>
    public void SELL_Selected_Mobile(Tovar tovar, int amount = 1, int where = 0)
    {
        if (tovar._SysIndex == 353 && this.profile.map.currentMapNumber != 3)
        {
            int num = 120 * amount;
            this.profile.ChangePiastres(num, true, false);
            Analytics.singletone.EventPiastrIn("Sell_" + (object)tovar._Type, num.ToString());
        }
        else
        {
            int num = Mathf.RoundToInt((float)tovar._Price_SELL.Get() * Events.InTown_serv_OFFER) * amount;
            this.profile.ChangePiastres(num, true, false);
            Analytics.singletone.EventPiastrIn("Sell_" + (object)tovar._Type, num.ToString());
        }

        H_Sound_Music.PlayClipAt(this.BuySound, Vector3.zero, 0.6f, 3f, 25f);
        H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false, "-" + amount, tovar.NeedRotateIcon, true, false);

        if ((int)tovar._Type == 0)
            SavesManager.Statictics.totalTrade += Mathf.RoundToInt((float)amount);

        this.profile.DecTowarUNIVERSAL(tovar._SysIndex, amount, where);
        ConfigPanel.RecalcMass();
    }

    /// <summary>
    /// Hires one crew member of rank 1–4. The price labels for ranks 2–4 are refreshed first. A
    /// full crew, where __TeamMAX minus Team_managment_new.cnt_summ is 0 or less, stops with a
    /// message. The hire is paid from the team window's profile and added there at location 0, as
    /// the A, P or C rank item of the same number depending on the chosen deck.
    /// </summary>
    public void Click_HIRE_BTN(int Hire_chelowek)
    {
        this.Hire_Price_output[0].text = TowarListLoad.TEAM_rank_C2._Price.Get().ToString();
        this.Hire_Price_output[1].text = TowarListLoad.TEAM_rank_C3._Price.Get().ToString();
        this.Hire_Price_output[2].text = TowarListLoad.TEAM_rank_C4._Price.Get().ToString();

        Tovar hired = null;

        switch (Hire_chelowek)
        {
            case 1:
                hired = TowarListLoad.TEAM_rank_C1;
                break;
            case 2:
                hired = TowarListLoad.TEAM_rank_C2;
                break;
            case 3:
                hired = TowarListLoad.TEAM_rank_C3;
                break;
            case 4:
                hired = TowarListLoad.TEAM_rank_C4;
                break;
        }

        if (ConfigPanel.__TeamMAX - Team_managment_new.cnt_summ <= 0)
        {
            H_Message.ShowMessage("full_team", "ok", (Action)null, (Transform)null);
            return;
        }

        SaveDataProfile teamProfile = Team_managment_new.singletone.Profile;

        if (teamProfile.IsEnoughPiastres(Mathf.RoundToInt((float)hired._Price.Get()), true))
        {
            int sysIndex = -1;
            ConfigPanel.DeckType deckType = ConfigPanel.DeckType.GUN_DECK;

            // Unless boarding is forced, the hire goes to the deck with the lower effectiveness,
            // ignoring values below 0.01. Parus wins a tie because it is tested first. Example:
            // Parus 0.6 and Case 0.4 pick GUN_DECK. When both are below 0.01, neither equals 1000,
            // so the default GUN_DECK stays.
            if (!this.needHireToAbordDeck)
            {
                float minEffect = 1000f;

                if (ConfigPanel.Efective_Parus < minEffect && ConfigPanel.Efective_Parus >= 0.01f)
                    minEffect = ConfigPanel.Efective_Parus;

                if (ConfigPanel.Efective_Case < minEffect && ConfigPanel.Efective_Case >= 0.01f)
                    minEffect = ConfigPanel.Efective_Case;

                if (ConfigPanel.Efective_Parus == minEffect)
                    deckType = ConfigPanel.DeckType.SAIL;
                else if (ConfigPanel.Efective_Case == minEffect)
                    deckType = ConfigPanel.DeckType.GUN_DECK;
            }
            else
                deckType = ConfigPanel.DeckType.BOARDING_DECK;

            switch (deckType)
            {
                case ConfigPanel.DeckType.BOARDING_DECK:
                    if (hired == TowarListLoad.TEAM_rank_C1)
                        sysIndex = TowarListLoad.TEAM_rank_A1._SysIndex;
                    if (hired == TowarListLoad.TEAM_rank_C2)
                        sysIndex = TowarListLoad.TEAM_rank_A2._SysIndex;
                    if (hired == TowarListLoad.TEAM_rank_C3)
                        sysIndex = TowarListLoad.TEAM_rank_A3._SysIndex;
                    if (hired == TowarListLoad.TEAM_rank_C4)
                        sysIndex = TowarListLoad.TEAM_rank_A4._SysIndex;
                    break;
                case ConfigPanel.DeckType.SAIL:
                    if (hired == TowarListLoad.TEAM_rank_C1)
                        sysIndex = TowarListLoad.TEAM_rank_P1._SysIndex;
                    if (hired == TowarListLoad.TEAM_rank_C2)
                        sysIndex = TowarListLoad.TEAM_rank_P2._SysIndex;
                    if (hired == TowarListLoad.TEAM_rank_C3)
                        sysIndex = TowarListLoad.TEAM_rank_P3._SysIndex;
                    if (hired == TowarListLoad.TEAM_rank_C4)
                        sysIndex = TowarListLoad.TEAM_rank_P4._SysIndex;
                    break;
                case ConfigPanel.DeckType.GUN_DECK:
                    if (hired == TowarListLoad.TEAM_rank_C1)
                        sysIndex = TowarListLoad.TEAM_rank_C1._SysIndex;
                    if (hired == TowarListLoad.TEAM_rank_C2)
                        sysIndex = TowarListLoad.TEAM_rank_C2._SysIndex;
                    if (hired == TowarListLoad.TEAM_rank_C3)
                        sysIndex = TowarListLoad.TEAM_rank_C3._SysIndex;
                    if (hired == TowarListLoad.TEAM_rank_C4)
                        sysIndex = TowarListLoad.TEAM_rank_C4._SysIndex;
                    break;
            }

            int price = Mathf.RoundToInt((float)hired._Price.Get());
            teamProfile.ChangePiastres(-price, true, false);
            Analytics.singletone.EventPiastrOut("Buy_" + hired._Type.ToString(), price.ToString());
            teamProfile.AddTovarUNIVERSAL(sysIndex, 1, 0, false, false);
            Team_managment_new.singletone.Refresh();
            H_Sound_Music.PlayClipAt(this.BuySound, Vector3.zero, 0.6f, 3f, 25f);
        }
    }

    /// <summary>
    /// Multiplies the x and y scale of the button by scale and of its border by borderScale,
    /// leaving z unchanged. Example: scale 0.8 on (1, 1, 1) gives (0.8, 0.8, 1).
    /// </summary>
    private void SetLocalScale(GameObject go, float scale, float borderScale)
    {
        Vector3 localScale = go.transform.localScale;
        go.transform.localScale = new Vector3(localScale.x * scale, localScale.y * scale, localScale.z);
        localScale = go.GetComponent<ConfigButtonParams>().ButtonBorder.transform.localScale;
        go.GetComponent<ConfigButtonParams>().ButtonBorder.transform.localScale = new Vector3(localScale.x * borderScale, localScale.y * borderScale, localScale.z);
    }

    /// <summary>
    /// Scales the anchored positions of the button and its border axis by axis, so a factor of 1
    /// leaves that axis unchanged.
    /// </summary>
    private void SetAnchoredPosition(GameObject go, float ox, float oy)
    {
        RectTransform rectTransform = go.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x * ox, rectTransform.anchoredPosition.y * oy);
        rectTransform = go.GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x * ox, rectTransform.anchoredPosition.y * oy);
    }

    /// <summary>
    /// Keeps the PC money panel and destroys the mobile money and XP objects. Their references
    /// point at destroyed objects afterwards.
    /// </summary>
    private void EditConfigPanel()
    {
        this.MoneyOut.SetActive(true);
        UnityEngine.Object.Destroy(this.MoneyOutMobile);
        UnityEngine.Object.Destroy(this.XpPointsParent);
    }

    /// <summary>
    /// Shows or hides every config tab button together, with the selector set separately.
    /// </summary>
    public void SetActiveButtons(bool buttons, bool selector)
    {
        foreach (GameObject button in this.buttonsCONFIG)
            button.SetActive(buttons);

        this.SelectorCONFIG.SetActive(selector);
    }

    public void HideArtefConfig()
    {
        this.Barelief1.SetActive(false);
        this.Barelief2.SetActive(false);
        this.bgArtefBt.SetActive(false);
        this.shineArtefBt1.SetActive(false);
        this.shineArtefBt2.SetActive(false);
        this.shineArtefBt3.SetActive(false);
        this.ArtefBt.SetActive(false);
    }

    public void OnOpenAgreementClick() => H_logos.OpenAgreementUrl();

    /// <summary>
    /// Slider-driven throw-away, using the rounded slider value as the amount; then resets the
    /// slider as in Click_Throw_Away(int).
    /// </summary>
    public void Click_Throw_Away()
    {
        if (ConfigPanel.LAST_ListClicked && ConfigPanel.LAST_InList != null)
        {
            this.profile.DecTowarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value));
            this.Refresh_Predlog_List(ConfigPanel.LAST_InList);
            ConfigPanel.RecalcMass();
        }

        this.Call_Universal_Counter(ConfigPanel.LAST_CountOutput);
    }

    /// <summary>
    /// Moves the rounded slider amount from location 0 into storage at Events.Town_Event.SaveIndex,
    /// so a town event must be active.
    /// </summary>
    public void Click_To_STORAGE()
    {
        if (ConfigPanel.LAST_ListClicked && ConfigPanel.LAST_InList != null)
        {
            this.profile.DecTowarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value));
            this.profile.AddTovarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), Events.Town_Event.SaveIndex, false, true);
            this.Refresh_Predlog_List(ConfigPanel.LAST_InList);
            ConfigPanel.RecalcMass();
        }
    }

    /// <summary>
    /// Same as Click_To_STORAGE but with an explicit amount.
    /// </summary>
    public void Click_To_STORAGE(int value)
    {
        if (ConfigPanel.LAST_ListClicked && ConfigPanel.LAST_InList != null)
        {
            this.profile.DecTowarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, value);
            this.profile.AddTovarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, value, Events.Town_Event.SaveIndex, false, true);
            this.Refresh_Predlog_List(ConfigPanel.LAST_InList);
            ConfigPanel.RecalcMass();
        }
    }

    /// <summary>
    /// Moves the rounded slider amount from the town's storage back to location 0. Needs
    /// Events.Town_Event.
    /// </summary>
    public void Click_To_TRUM()
    {
        if (ConfigPanel.LAST_ListClicked && ConfigPanel.LAST_InList != null)
        {
            this.profile.DecTowarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), Events.Town_Event.SaveIndex);
            this.profile.AddTovarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0, false, true);
            this.Refresh_Predlog_List(ConfigPanel.LAST_InList);
            ConfigPanel.RecalcMass();
        }
    }

    /// <summary>
    /// Same as Click_To_TRUM but with an explicit amount.
    /// </summary>
    public void Click_To_TRUM(int value)
    {
        if (ConfigPanel.LAST_ListClicked && ConfigPanel.LAST_InList != null)
        {
            this.profile.DecTowarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, value, Events.Town_Event.SaveIndex);
            this.profile.AddTovarUNIVERSAL(ConfigPanel.LAST_InList._SysIndex, value, 0, false, true);
            this.Refresh_Predlog_List(ConfigPanel.LAST_InList);
            ConfigPanel.RecalcMass();
        }
    }

    /// <summary>
    /// Empties the inspected slot and clears every cached LAST_T_* that pointed at the same entry
    /// index, so the redraw shows those slots empty. The slot is clicked again to rebuild the
    /// dialog, the list is rebuilt with the removed item reselected, stats are recomputed, and
    /// needUpdateSlotsAlert is set to 2. The item stays in the profile; only the slot reference is
    /// removed.
    /// </summary>
    public void Click_Unequip()
    {
        // Saved before the statics are cleared so the list can reselect it afterwards.
        Tovar lastTMp123 = ConfigPanel.LAST_T_MP123;

        if (ConfigPanel.LAST_Con_MP123 != -1)
            this.profile.allSlotsEqIndx[ConfigPanel.LAST_Con_MP123].Set(-1);

        if (ConfigPanel.LAST_Tindx_MP123 == ConfigPanel.LAST_Tindx_M)
        {
            ConfigPanel.LAST_T_M = (Tovar)null;
            ConfigPanel.LAST_Tindx_M = -1;
        }

        if (ConfigPanel.LAST_Tindx_MP123 == ConfigPanel.LAST_Tindx_P1)
        {
            ConfigPanel.LAST_T_P1 = (Tovar)null;
            ConfigPanel.LAST_Tindx_P1 = -1;
        }

        if (ConfigPanel.LAST_Tindx_MP123 == ConfigPanel.LAST_Tindx_P2)
        {
            ConfigPanel.LAST_T_P2 = (Tovar)null;
            ConfigPanel.LAST_Tindx_P2 = -1;
        }

        if (ConfigPanel.LAST_Tindx_MP123 == ConfigPanel.LAST_Tindx_P3)
        {
            ConfigPanel.LAST_T_P3 = (Tovar)null;
            ConfigPanel.LAST_Tindx_P3 = -1;
        }

        ConfigPanel.LAST_T_MP123 = (Tovar)null;
        ConfigPanel.LAST_Tindx_MP123 = -1;

        if (ConfigPanel.LAST_Con_MP123 != -1)
            this.AllSlots_New[ConfigPanel.LAST_Con_MP123].ClickME();

        this.Refresh_Predlog_List(lastTMp123);
        ConfigPanel.CalculateShipParametrs(true);
        UI_Equip.needUpdateSlotsAlert = 2;
    }

    /// <summary>
    /// Puts the clicked list entry into the inspected slot. The entry's location is set to 0 first,
    /// so an item picked from storage moves to location 0 as it is equipped. Nothing happens
    /// without a list item or an inspected slot, or when the same item is already in the slot.
    /// </summary>
    public void Click_Change_or_Equip()
    {
        if (ConfigPanel.LAST_InList != null && ConfigPanel.LAST_Con_MP123 >= 0 && (Tovar)ConfigPanel.LAST_T_MP123 != (Tovar)ConfigPanel.LAST_InList)
        {
            this.profile.itemWhere[ConfigPanel.LAST_Tindx_InList] = 0;
            this.profile.allSlotsEqIndx[ConfigPanel.LAST_Con_MP123].Set(ConfigPanel.LAST_Tindx_InList);
            this.AllSlots_New[ConfigPanel.LAST_Con_MP123].ClickME();
            ConfigPanel.CalculateShipParametrs(true);

            // Equipping a ship can change maximum HP, so the repair offer is checked again.
            if (ConfigPanel.LAST_ListFilter == AWE_global.SlotType.SHIP)
                this.ShowRepairOrNot();

            UI_Equip.needUpdateSlotsAlert = 2;
        }
    }

    /// <summary>
    /// Switches inspection to the main slot and keeps the rest of the snapshot, with the location-0
    /// list shown and rebuilt for the current filter. CountOutput is the profile's count of that
    /// slot's item. Ignored when the main slot is not selectable.
    /// </summary>
    public void ClickMainSlot()
    {
        if (!ConfigPanel.LAST_selectable_M)
            return;

        int num = 0;

        if (ConfigPanel.LAST_T_M != null)
            num = this.profile.GetTowarCountUNIVERSAL(ConfigPanel.LAST_T_M._SysIndex);

        this.Show_Refresh_Equipment_Universal(ConfigPanel.LAST_Con_M, ConfigPanel.LAST_Con_M, ConfigPanel.LAST_Con_P1, ConfigPanel.LAST_Con_P2, ConfigPanel.LAST_Con_P3, ConfigPanel.LAST_T_M, ConfigPanel.LAST_T_M, ConfigPanel.LAST_T_P1, ConfigPanel.LAST_T_P2, ConfigPanel.LAST_T_P3, (Tovar)null, ConfigPanel.LAST_Tindx_M, ConfigPanel.LAST_Tindx_M, ConfigPanel.LAST_Tindx_P1, ConfigPanel.LAST_Tindx_P2, ConfigPanel.LAST_Tindx_P3, -1, false, ConfigPanel.LAST_selectable_M, ConfigPanel.LAST_selectable_P1, ConfigPanel.LAST_selectable_P2, ConfigPanel.LAST_selectable_P3, ConfigPanel.LAST_vis_M, ConfigPanel.LAST_vis_P1, ConfigPanel.LAST_vis_P2, ConfigPanel.LAST_vis_P3, true, true, true, ConfigPanel.LAST_ListFilter, false, true, false, num);
    }

    /// <summary>
    /// Same as ClickMainSlot for perk slot 1.
    /// </summary>
    public void ClickPerkSlot_1()
    {
        if (!ConfigPanel.LAST_selectable_P1)
            return;

        int num = 0;

        if (ConfigPanel.LAST_T_P1 != null)
            num = this.profile.GetTowarCountUNIVERSAL(ConfigPanel.LAST_T_P1._SysIndex);

        this.Show_Refresh_Equipment_Universal(ConfigPanel.LAST_Con_P1, ConfigPanel.LAST_Con_M, ConfigPanel.LAST_Con_P1, ConfigPanel.LAST_Con_P2, ConfigPanel.LAST_Con_P3, ConfigPanel.LAST_T_P1, ConfigPanel.LAST_T_M, ConfigPanel.LAST_T_P1, ConfigPanel.LAST_T_P2, ConfigPanel.LAST_T_P3, (Tovar)null, ConfigPanel.LAST_Tindx_P1, ConfigPanel.LAST_Tindx_M, ConfigPanel.LAST_Tindx_P1, ConfigPanel.LAST_Tindx_P2, ConfigPanel.LAST_Tindx_P3, -1, false, ConfigPanel.LAST_selectable_M, ConfigPanel.LAST_selectable_P1, ConfigPanel.LAST_selectable_P2, ConfigPanel.LAST_selectable_P3, ConfigPanel.LAST_vis_M, ConfigPanel.LAST_vis_P1, ConfigPanel.LAST_vis_P2, ConfigPanel.LAST_vis_P3, true, true, true, ConfigPanel.LAST_ListFilter, false, true, false, num);
    }

    /// <summary>
    /// Same as ClickMainSlot for perk slot 2.
    /// </summary>
    public void ClickPerkSlot_2()
    {
        if (!ConfigPanel.LAST_selectable_P2)
            return;

        int num = 0;

        if (ConfigPanel.LAST_T_P2 != null)
            num = this.profile.GetTowarCountUNIVERSAL(ConfigPanel.LAST_T_P2._SysIndex);

        this.Show_Refresh_Equipment_Universal(ConfigPanel.LAST_Con_P2, ConfigPanel.LAST_Con_M, ConfigPanel.LAST_Con_P1, ConfigPanel.LAST_Con_P2, ConfigPanel.LAST_Con_P3, ConfigPanel.LAST_T_P2, ConfigPanel.LAST_T_M, ConfigPanel.LAST_T_P1, ConfigPanel.LAST_T_P2, ConfigPanel.LAST_T_P3, (Tovar)null, ConfigPanel.LAST_Tindx_P2, ConfigPanel.LAST_Tindx_M, ConfigPanel.LAST_Tindx_P1, ConfigPanel.LAST_Tindx_P2, ConfigPanel.LAST_Tindx_P3, -1, false, ConfigPanel.LAST_selectable_M, ConfigPanel.LAST_selectable_P1, ConfigPanel.LAST_selectable_P2, ConfigPanel.LAST_selectable_P3, ConfigPanel.LAST_vis_M, ConfigPanel.LAST_vis_P1, ConfigPanel.LAST_vis_P2, ConfigPanel.LAST_vis_P3, true, true, true, ConfigPanel.LAST_ListFilter, false, true, false, num);
    }

    /// <summary>
    /// Same as ClickMainSlot for perk slot 3.
    /// </summary>
    public void ClickPerkSlot_3()
    {
        if (!ConfigPanel.LAST_selectable_P3)
            return;

        int num = 0;

        if (ConfigPanel.LAST_T_P3 != null)
            num = this.profile.GetTowarCountUNIVERSAL(ConfigPanel.LAST_T_P3._SysIndex);

        this.Show_Refresh_Equipment_Universal(ConfigPanel.LAST_Con_P3, ConfigPanel.LAST_Con_M, ConfigPanel.LAST_Con_P1, ConfigPanel.LAST_Con_P2, ConfigPanel.LAST_Con_P3, ConfigPanel.LAST_T_P3, ConfigPanel.LAST_T_M, ConfigPanel.LAST_T_P1, ConfigPanel.LAST_T_P2, ConfigPanel.LAST_T_P3, (Tovar)null, ConfigPanel.LAST_Tindx_P3, ConfigPanel.LAST_Tindx_M, ConfigPanel.LAST_Tindx_P1, ConfigPanel.LAST_Tindx_P2, ConfigPanel.LAST_Tindx_P3, -1, false, ConfigPanel.LAST_selectable_M, ConfigPanel.LAST_selectable_P1, ConfigPanel.LAST_selectable_P2, ConfigPanel.LAST_selectable_P3, ConfigPanel.LAST_vis_M, ConfigPanel.LAST_vis_P1, ConfigPanel.LAST_vis_P2, ConfigPanel.LAST_vis_P3, true, true, true, ConfigPanel.LAST_ListFilter, false, true, false, num);
    }

    /// <summary>
    /// The PC colour is returned on every platform; Normal_text_mobile is not read.
    /// </summary>
    public Color Normal_text => this.Normal_text_PC;

    /// <summary>
    /// Queues step units of scroll, which Update applies over several frames. Prev adds, so the
    /// list moves right; Next subtracts, so it moves left.
    /// </summary>
    public void Click_Prev(float step = 200f) => ConfigPanel.PushSide += step;

    public void Click_Next(float step = 200f) => ConfigPanel.PushSide -= step;

    public Text PiastrOutput => this.PiastrOutputPC;

    public void Slot_Click(int localF)
    {
        NEW_UI_aditional.singletne.UI_slot_details.SetActive(true);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(true);

        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(true);
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(true);
        this.Close_In_describe.SetActive(!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf && NEW_UI_aditional.singletne.UI_slot_details.activeSelf);
    }

    /// <summary>
    /// Opens the town-visit mail. It leaves the current sub-window, shows the NPC and its camera
    /// when present, hides the button, then runs the delegate. Nothing happens when no delegate is
    /// set.
    /// </summary>
    public void Call_MAIL_townVisit()
    {
        if (ConfigPanel.Twn_Btn_MAIL_TownVisit_delegate == null)
            return;
        this.EnterSubWindow();

        if ((UnityEngine.Object)PirateAnimation.singletone != (UnityEngine.Object)null)
        {
            PirateAnimation.singletone.gameObject.SetActive(true);
            H_camera.ChangeCamera("CameraNPC");
        }

        this.Twn_Btn_MAIL_TownVisit.SetActive(false);
        ConfigPanel.Twn_Btn_MAIL_TownVisit_delegate();
    }

    /// <summary>
    /// Same as Call_MAIL_townVisit for the regular mail button, but logs when no delegate is set.
    /// </summary>
    public void Call_MAIL()
    {
        if (ConfigPanel.Twn_Btn_MAIL_delegate == null)
        {
            Debug.Log((object)"CallMail==null! fail!");
        }
        else
        {
            this.EnterSubWindow();

            if ((UnityEngine.Object)PirateAnimation.singletone != (UnityEngine.Object)null)
            {
                PirateAnimation.singletone.gameObject.SetActive(true);
                H_camera.ChangeCamera("CameraNPC");
            }

            this.Twn_Btn_MAIL.SetActive(false);
            ConfigPanel.Twn_Btn_MAIL_delegate();
        }
    }

    /// <summary>
    /// Offers repair only in town, with the repair service, when hull or Parus is damaged;
    /// otherwise the repair panel is hidden. The slider is resized to the Repair_NOGOLD layout
    /// before Services_Repair recalculates its progress bar.
    /// </summary>
    public void ShowRepairOrNot()
    {
        bool flag1 = Events.Town_Event != null && Events.InTown && Events.InTown_serv_repair;
        bool flag2 = false;

        if (flag1 && (T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get() || T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get()))
            flag2 = true;

        if (flag2)
        {
            NEW_UI_aditional.singletne.UI_RepairServ.SetActive(flag1);
            NEW_UI_aditional.singletne.UI_RepairServPiastr.SetActive(flag1);

            if (flag1)
            {
                NEW_UI_aditional.singletne.UI_RepairSlider.sizeDelta = NEW_UI_aditional.singletne.Repair_NOGOLD.sizeDelta;
                NEW_UI_aditional.singletne.UI_RepairSlider.anchoredPosition = NEW_UI_aditional.singletne.Repair_NOGOLD.anchoredPosition;
            }

            Services_Repair.singletone.ProgerssbarChanging();
        }
        else
            NEW_UI_aditional.singletne.UI_RepairServ.SetActive(false);
    }

    /// <summary>
    /// Toggles the equipment sub-window. Opening first closes any other window through
    /// EnterSubWindow and recalculates stats without a deep refresh. A second call while the window
    /// is open goes back instead.
    /// </summary>
    public void CallEquipment()
    {
        this.SelectorCONFIG.transform.position = this.buttonsCONFIG[5].transform.position;
        if (!NEW_UI_aditional.singletne.UI_conf_equip.activeSelf)
        {
            this.EnterSubWindow();
            this.SelectorCONFIG.SetActive(true);
            ConfigPanel.CalculateShipParametrs(false, true);
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(true);
            NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_9"));
            this.PushBackActionMobile(new Action(this.Call_BACK));
            this.SetBackBtnInteractableMobile(false);
        }
        else
            this.Call_BACK();
    }

    /// <summary>
    /// Toggles the artefact sub-window, opening it after EnterSubWindow and a stat recalculation.
    /// </summary>
    public void CallArtefact()
    {
        this.SelectorCONFIG.transform.position = this.buttonsCONFIG[3].transform.position;
        if (!NEW_UI_aditional.singletne.UI_conf_artef.activeSelf)
        {
            this.EnterSubWindow();
            this.SelectorCONFIG.SetActive(true);
            ConfigPanel.CalculateShipParametrs(false, true);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(true);
        }
        else
            this.Call_BACK();
    }

    /// <summary>
    /// Toggles the decor sub-window. Opening it in town makes the ship show full sails. Closing it
    /// by a second call turns that off again.
    /// </summary>
    public void CallDecor()
    {
        this.SelectorCONFIG.transform.position = this.buttonsCONFIG[0].transform.position;
        if (!NEW_UI_aditional.singletne.UI_conf_decor_by_platform.activeSelf)
        {
            this.EnterSubWindow();
            this.SelectorCONFIG.SetActive(true);
            if (Events.InTown)
                T_Core.MyShip.AlwaysShowFullSails = true;
            NEW_UI_aditional.singletne.UI_conf_decor_by_platform.SetActive(true);
            this.PushBackActionMobile(new Action(this.Call_BACK));
            this.SetBackBtnInteractableMobile(false);
        }
        else
        {
            T_Core.MyShip.AlwaysShowFullSails = false;
            this.Call_BACK();
        }
    }

    /// <summary>
    /// Toggles the captain skill window. In normal play the ship switches to the captain-skills
    /// view and camera; in free explore the cursor is freed instead.
    /// </summary>
    public void CallHeroXP()
    {
        this.SelectorCONFIG.transform.position = this.buttonsCONFIG[1].transform.position;
        if (!NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
        {
            this.EnterSubWindow();
            this.SelectorCONFIG.SetActive(true);
            NEW_UI_aditional.singletne.UI_conf_skill.SetActive(true);
            SingletonMonoBehaviour<Skills>.Instance.RefreshSkillWindow();

            if (!Explore.Singletone.FREE_EXPLORE)
            {
                T_Core.MyShip.SetShipView(Ship.ViewType.CaptainSkills);
                H_camera.ChangeCamera("CameraNPCship");
            }
            else
            {
                H_input.Show_Cursor();
                Cursor.lockState = CursorLockMode.None;
            }
        }
        else
            this.Call_BACK();
    }

    /// <summary>
    /// Toggles the team window. Opening closes the equipment, artefact and decor panels. When the
    /// platform team panel is the PC one, a tavern service shows the tavern backgrounds; without it
    /// the panel is placed at x 410 and the backgrounds are hidden. The window then shows only ship
    /// crew and refreshes the slot icons.
    /// </summary>
    public void Call_TeamWindow()
    {
        Analytics.singletone.UseTransactionBuffer();
        this.SelectorCONFIG.transform.position = this.buttonsCONFIG[4].transform.position;
        NEW_UI_aditional singletne = NEW_UI_aditional.singletne;
        Team_managment_new singletone = Team_managment_new.singletone;
        if (!singletne.UI_conf_team_by_platform.activeSelf)
        {
            this.EnterSubWindow();
            this.SelectorCONFIG.SetActive(true);
            singletne.UI_conf_equip.SetActive(false);
            singletne.UI_conf_artef.SetActive(false);
            singletne.UI_conf_decor.SetActive(false);
            if ((UnityEngine.Object)singletne.UI_conf_team_by_platform == (UnityEngine.Object)singletne.UI_conf_team)
            {
                if (Events.InTown_serv_tabern)
                {
                    singletone.TabernBG.SetActive(true);
                    singletone.TabernBG_2.SetActive(true);
                    singletone.TabernBG_3.SetActive(true);
                }
                else
                {
                    Team_managment_new.OffsetX = 410f;
                    Team_managment_new.TargOffsetX = 410f;
                    Vector3 anchoredPosition = (Vector3)singletone.GetComponent<RectTransform>().anchoredPosition;
                    anchoredPosition.x = 410f;
                    singletone.GetComponent<RectTransform>().anchoredPosition = (Vector2)anchoredPosition;
                    singletone.TabernBG.SetActive(false);
                    singletone.TabernBG_2.SetActive(false);
                    singletone.TabernBG_3.SetActive(false);
                }
            }
            singletne.UI_conf_team_by_platform.SetActive(true);
            singletne.UI_trum_storage_market.SetActive(false);
            if ((UnityEngine.Object)singletne.UI_conf_team_by_platform == (UnityEngine.Object)singletne.UI_conf_team)
            {
                Team_managment_new.SetTabern = false;
                Team_managment_new.SetShipOnly = true;
            }
            this.HideEquipmentDialog();
            ConfigPanel.Singleton.RefreshAllSlotsIcons();
            this.SetBackBtnInteractableMobile(false);
        }
        else
            this.Call_BACK();
    }

    /// <summary>
    /// Toggles the Trum/storage/market window. In town, the storage and market parts follow the
    /// town's services, and the panel's x depends on them: 0 with a market, 428 with storage only,
    /// 295 with neither. Outside town it sits at 295 with both parts hidden.
    /// </summary>
    public void Call_Trum_Store_Storage()
    {
        Analytics.singletone.UseTransactionBuffer();
        this.SelectorCONFIG.transform.position = this.buttonsCONFIG[6].transform.position;
        if (!NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf)
        {
            this.EnterSubWindow();
            this.SelectorCONFIG.SetActive(true);
            ConfigPanel.CalculateShipParametrs(false, true);
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            if ((UnityEngine.Object)Events.Singletone != (UnityEngine.Object)null && Events.InTown)
            {
                Trum_managment_new.singletone.Storage.SetActive(Events.InTown_serv_storage);
                Trum_managment_new.singletone.NoStoreText.SetActive(true);
                Trum_managment_new.singletone.Market.SetActive(Events.InTown_serv_market);
                if (Events.InTown_serv_market)
                {
                    Trum_managment_new.OffsetX = 0.0f;
                    Trum_managment_new.TargOffsetX = 0.0f;
                }
                else if (Events.InTown_serv_storage)
                {
                    Trum_managment_new.OffsetX = 428f;
                    Trum_managment_new.TargOffsetX = 428f;
                }
                else
                {
                    Trum_managment_new.OffsetX = 295f;
                    Trum_managment_new.TargOffsetX = 295f;
                }
                Vector3 anchoredPosition = (Vector3)Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition;
                anchoredPosition.x = Trum_managment_new.TargOffsetX;
                Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition = (Vector2)anchoredPosition;
            }
            else
            {
                Trum_managment_new.OffsetX = 295f;
                Trum_managment_new.TargOffsetX = 295f;
                Vector3 anchoredPosition = (Vector3)Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition;
                anchoredPosition.x = 295f;
                Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition = (Vector2)anchoredPosition;
                Trum_managment_new.singletone.Storage.SetActive(false);
                Trum_managment_new.singletone.NoStoreText.SetActive(false);
                Trum_managment_new.singletone.Market.SetActive(false);
            }
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(true);
            this.HideEquipmentDialog();
            this.RefreshAllSlotsIcons();
        }
        else
            this.Call_BACK();
    }

    /// <summary>
    /// Closes every config window and opens the global map. Nothing happens while the boarding
    /// result is showing. Call_BACK runs first only when the back button is showing.
    /// </summary>
    public void Call_Exit()
    {
        if (NewControlling.singletone.BoardingResult.activeSelf)
            return;
        if (this.BackBtn.activeSelf)
            this.Call_BACK();
        // Unused assets are unloaded and a garbage collection is forced before the map opens.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_skill.SetActive(false);
        NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
        NewGlobalMap.singletone.ShowMap(true);
    }

    public void CallFactionChange()
    {
        NEW_UI_aditional.singletne.UI_fracBtnChange.ClickME();
    }

    /// <summary>
    /// The back button's Button component is child 0 of BackBtn.
    /// </summary>
    public Button BackBtnSelf
    {
        get { return this.BackBtn.transform.GetChild(0).GetComponent<Button>(); }
    }

    public bool BackBtnInteractable
    {
        get { return this.BackBtnSelf.interactable; }
        set { this.BackBtnSelf.interactable = true; }
    }

    /// <summary>
    /// Mobile back actions are not stored here: the pushed action is ignored.
    /// </summary>
    public void PushBackActionMobile(Action backAction)
    {
    }

    /// <summary>
    /// Always returns null, so the loop in Call_BACK_All stops at once.
    /// </summary>
    public Action PopBackActionMobile()
    {
        return null;
    }

    /// <summary>
    /// True while the PC back button is showing; Update pauses the quest countdown then.
    /// </summary>
    public bool AnyBackButtonsActive => this.BackBtn.activeSelf;

    public GameObject BuyShopPartButton => this.buyShopPartButton;

    public GameObject TownUpgradeBtn => this.townUpgradeBtn;

    public GameObject TownUpgradeBtnBack => this.townUpgradeBtnBack;

    public void SetBackBtnInteractableMobile(bool interactable)
    {
    }

    public void RestoreBackBtnInteractableMobile()
    {
    }

    /// <summary>
    /// Common preparation before any sub-window opens. It closes screens, hides the item dialog and
    /// redraws slot icons. It closes every sub-window, leaving first-person mode and recalculating
    /// stats if the skill window was open. It then shows the back button, hides the mail buttons
    /// and checks repair again.
    /// </summary>
    public void EnterSubWindow()
    {
        this.Call_BACK_All();
        this.HideEquipmentDialog();
        this.RefreshAllSlotsIcons();
        NEW_UI_aditional.singletne.UI_conf_decor_by_platform.SetActive(false);
        if (NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
        {
            NEW_UI_aditional.singletne.UI_conf_skill.SetActive(false);
            H_camera.CurCamera.Exit_firstPerson();
            ConfigPanel.CalculateShipParametrs(true);
        }
        NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
        NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
        this.BackBtn.SetActive(true);
        this.Twn_Btn_MAIL.SetActive(false);
        this.Twn_Btn_MAIL_TownVisit.SetActive(false);
        this.ShowRepairOrNot();
    }

    public void CallSettings() => H_Menu.singletone.MM_CallMenu();

    /// <summary>
    /// Closes screens and always reports false through result, without the town save that
    /// Call_BACK() does.
    /// </summary>
    public void Call_BACK(ref bool result)
    {
        this.CloseScreens();
        result = false;
    }

    /// <summary>
    /// Closes screens and, once back at the plain town view, flushes the analytics transaction list
    /// and saves the game. The save runs only when saving is allowed, in town, and when every
    /// listed sub-window is closed after CloseScreens.
    /// </summary>
    public void Call_BACK()
    {
        this.CloseScreens();

        if (!SaveLoadUtils.isDisabledSave && Events.InTown && !SaveLoadUtils.isDisabledSavePreviewQuest && !NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && !NEW_UI_aditional.singletne.UI_conf_team_by_platform.activeSelf && !NEW_UI_aditional.singletne.UI_conf_skill.activeSelf && !NEW_UI_aditional.singletne.UI_conf_equip.activeSelf && !NEW_UI_aditional.singletne.UI_conf_decor_by_platform.activeSelf && !NEW_UI_aditional.singletne.UI_conf_artef.activeSelf)
        {
            Analytics.singletone.PushTransactionList();
            H_Core.GLOBAL_SAVE(true, true, true, true);
        }

        M_Event_ResultWin.singletone.HideCloseWinText();
    }

    /// <summary>
    /// Runs every queued back action, then closes screens.
    /// </summary>
    public void Call_BACK_All()
    {
        for (Action action = this.PopBackActionMobile(); action != null; action = this.PopBackActionMobile())
            action();

        this.CloseScreens();
    }

    /// <summary>
    /// Leaves the windows alone while H_input reports movement, or when neither back button is
    /// interactable. If the item list is open, only that dialog closes. Otherwise, with a back
    /// button active, it closes every sub-window, restores the main camera outside map and explore
    /// mode, leaves the skill view and resets the town quest countdown. In free explore the cursor
    /// is locked again unless the exit prompt, the Trum window, the team window or the skill window
    /// is open.
    /// </summary>
    private void CloseScreens()
    {
        if (this.TeamEffectivityObject && this.TeamEffectivityObject.activeSelf)
            this.TeamEffectivityObject.SetActive(false);

        if (!H_input.Moving[0] && (this.BackBtnSelf.interactable || this.BackBtnMobile.interactable))
        {
            this.SelectorCONFIG.SetActive(false);

            if (NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf)
            {
                this.HideEquipmentDialog();
                this.RefreshAllSlotsIcons();
            }
            else if (this.BackBtn.activeSelf || this.BackBtnMobile.interactable)
            {
                if ((UnityEngine.Object)PirateAnimation.singletone != (UnityEngine.Object)null)
                    PirateAnimation.singletone.gameObject.SetActive(false);
                if (NEW_UI_aditional.singletne.UI_conf_equip.activeSelf)
                    NewControlling.singletone.UpdatemainPanel();
                if (NEW_UI_aditional.singletne.UI_conf_decor_by_platform.activeSelf)
                    T_Core.MyShip.AlwaysShowFullSails = false;
                this.BackBtn.SetActive(false);
                NEW_UI_aditional.singletne.UI_conf_decor_by_platform.SetActive(false);
                NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
                NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
                NEW_UI_aditional.singletne.UI_conf_team_by_platform.SetActive(false);
                NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
                NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);

                NEW_UI_aditional.singletne.UI_faction_change_mobile.SetActive(false);

                if (!NewGlobalMap.MapShowed && !Explore.ExploreMode)
                    H_camera.ChangeCamera("H_Camera_Main");
                T_Core.MyShip.PirateOnShip.SetActive(false);
                if (NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
                {
                    NEW_UI_aditional.singletne.UI_conf_skill.SetActive(false);
                    H_camera.CurCamera.Exit_firstPerson();
                    ConfigPanel.CalculateShipParametrs(true);
                }
                this.Twn_Btn_MAIL.SetActive(false);
                this.Twn_Btn_MAIL_TownVisit.SetActive(false);
                this.InTownRefreshQwests = 0.01f;
            }
        }

        if (Explore.Singletone.FREE_EXPLORE && !Explore.Singletone.ExitToShipFromFreeLanding.activeSelf && (!NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && !NEW_UI_aditional.singletne.UI_conf_team.activeSelf) && !NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
        {
            H_input.Hide_Cursor();
            Cursor.lockState = CursorLockMode.Locked;
        }
    }

    /// <summary>
    /// Points the global map at the town that holds the inspected item. The location of entry
    /// TowIndex is read as a save index. The first event with that SaveIndex is searched for a Town
    /// command on the current map, whose first two float parameters give the point. If no such
    /// command is found, or nothing is inspected, a message is shown.
    /// </summary>
    public void Button_GoTo()
    {
        NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(false);
        NEW_UI_aditional.singletne.FF_PANEL.SetActive(false);
        bool flag1 = false;
        bool flag2 = false;
        int num = 0;

        if (ConfigPanel.LAST_T_MP123 != null)
        {
            flag2 = true;
            num = this.profile.itemWhere[ConfigPanel.TowIndex];
        }

        if (flag2)
        {
            foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
            {
                if (newEvent.SaveIndex == num)
                {
                    UnityEngine.Vector2 pointToShow = new UnityEngine.Vector2(0.0f, 0.0f);

                    for (int index2 = 0; index2 < newEvent.SCR.Count; ++index2)
                    {
                        if (newEvent.SCR[index2].type == CommandTypes.Town && newEvent.SCR[index2].param_int[0] == this.profile.map.currentMapNumber)
                        {
                            flag1 = true;
                            pointToShow = new Vector2(newEvent.SCR[index2].param_flo[0], newEvent.SCR[index2].param_flo[1]);

                            // Turning child 8 off and on again makes Unity run its OnDisable and
                            // OnEnable, even when it was already active.
                            newEvent.SCR[index2].visualComponent.transform.GetChild(8).gameObject.SetActive(false);
                            newEvent.SCR[index2].visualComponent.transform.GetChild(8).gameObject.SetActive(true);
                            break;
                        }
                    }

                    // The search stops at the first event with the matching SaveIndex, whether or
                    // not it had a command for this map.
                    if (!flag1)
                        break;

                    if (!NewGlobalMap.MapShowed)
                        NewGlobalMap.singletone.ShowMap(true);

                    NewGlobalMap.FallowShip = true;
                    NewGlobalMap.ShowPoint = true;
                    NewGlobalMap.PointToShow = pointToShow;
                    Journal.singletone.Close_Journal();
                    break;
                }
            }
        }

        if (!flag1)
            H_Message.ShowMessage("NotOnThisMap", "ok", (Action)null, (Transform)null);
    }

    /// <summary>
    /// Icon lookup order: XP points use the notification XP icon; otherwise the item's GetIconHere
    /// icon, then its own spriteIcon, then TowarsListSprite at _IconID. If none applies, the
    /// previous sprite stays. With SetRot, Flag and Fraction icons turn -90 degrees about z;
    /// everything else gets zero rotation. A null item shows NullSprite and returns before the
    /// rotation is touched.
    /// </summary>
    public static void SetIconTovar(Tovar t, SpriteRenderer where, bool SetRot = true)
    {
        int localRotation = 0;

        if (t == null)
        {
            where.sprite = ConfigPanel.Singleton.NullSprite;
            return;
        }
        else
        {
            if (t._Type == AWE_global.SlotType.XP_poin)
                where.sprite = H_Notify.singletone.XP_Icon;
            else
            {
                if (t.GetIconHere != null)
                    where.sprite = t.GetIconHere.spriteIcon;
                else
                {
                    if (t.spriteIcon != null)
                        where.sprite = t.spriteIcon;
                    else
                    {
                        if (t._IconID >= 0)
                            where.sprite = ConfigPanel.Singleton.TowarsListSprite[t._IconID];
                    }
                }
            }

            if (t._Type == AWE_global.SlotType.Flag || t._Type == AWE_global.SlotType.Fraction)
                localRotation = -90;
        }

        if (SetRot && localRotation != 0)
            where.transform.rotation = Quaternion.Euler(0f, 0, localRotation);
        else
            where.transform.rotation = H_math.ZeroAngle;
    }

    /// <summary>
    /// Same lookup order as SetIconTovar, returning the sprite. Returns null for a null item or
    /// when nothing applies.
    /// </summary>
    public static Sprite GetIconTovar(Tovar t)
    {
        if (t == null)
        {
            return null;
        }
        else
        {
            if (t._Type == AWE_global.SlotType.XP_poin)
                return H_Notify.singletone.XP_Icon;
            else
            {
                if (t.GetIconHere != null)
                    return t.GetIconHere.spriteIcon;
                else
                {
                    if (t.spriteIcon != null)
                        return t.spriteIcon;
                    else
                    {
                        if (t._IconID >= 0)
                            return ConfigPanel.Singleton.TowarsListSprite[t._IconID];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Image version of SetIconTovar. It also hides the image for a null item and shows it
    /// otherwise.
    /// </summary>
    public static void SetIconTovar(Tovar t, Image where, bool SetRot = true)
    {
        int localRotation = 0;

        if (t == null)
        {
            where.sprite = ConfigPanel.Singleton.NullSprite;
            where.gameObject.SetActive(false);
            return;
        }
        else
        {
            where.gameObject.SetActive(true);
            if (t._Type == AWE_global.SlotType.XP_poin)
                where.sprite = H_Notify.singletone.XP_Icon;
            else
            {
                if (t.GetIconHere != null)
                    where.sprite = t.GetIconHere.spriteIcon;
                else
                {
                    if (t.spriteIcon != null)
                        where.sprite = t.spriteIcon;
                    else
                    {
                        if (t._IconID >= 0)
                            where.sprite = ConfigPanel.Singleton.TowarsListSprite[t._IconID];
                    }
                }
            }

            if (t._Type == AWE_global.SlotType.Flag || t._Type == AWE_global.SlotType.Fraction)
                localRotation = -90;
        }

        if (SetRot && localRotation != 0)
            where.transform.rotation = Quaternion.Euler(0f, 0, localRotation);
        else
            where.transform.rotation = H_math.ZeroAngle;
    }

    /// <summary>
    /// Appends one line "value ending   name" when param is nonzero; zero adds nothing. SmallNumber
    /// shows param in tenths, and VerySmallNumber in hundredths. A whole result gets ".0" added, so
    /// 120 in tenths shows "12.0" and 125 shows "12.5". HavePlus puts + before positive values.
    /// Ending always gets a leading space.
    /// </summary>
    public static void param(ref string intout, int param, string lang, string Ending = "", bool HavePlus = true, bool SmallNumber = false, bool VerySmallNumber = false)
    {
        Ending = " " + Ending;

        if (param != 0)
        {
            if (!SmallNumber)
            {
                if ((param > 0 ? 1 : 0) != 0 & HavePlus)
                    intout = intout + "+" + param.ToString() + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                else
                    intout = intout + param.ToString() + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
            }
            else
            {
                if (VerySmallNumber)
                {
                    // param - param / 100 * 100 is the remainder by 100 under integer division, so
                    // it is zero exactly when the hundredths value is whole.
                    if (param - param / 100 * 100 != 0)
                    {
                        if ((param > 0 ? 1 : 0) != 0 & HavePlus)
                            intout = intout + "+" + ((float)param * 0.01f).ToString() + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                        else
                            intout = intout + ((float)param * 0.01f).ToString() + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                    }
                    else
                    {
                        if ((param > 0 ? 1 : 0) != 0 & HavePlus)
                            intout = intout + "+" + ((float)param * 0.01f).ToString() + ".0" + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                        else
                            intout = intout + ((float)param * 0.01f).ToString() + ".0" + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                    }
                }
                else
                {
                    if (param - param / 10 * 10 != 0)
                    {
                        if ((param > 0 ? 1 : 0) != 0 & HavePlus)
                            intout = intout + "+" + ((float)param * 0.1f).ToString() + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                        else
                            intout = intout + ((float)param * 0.1f).ToString() + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                    }
                    else
                    {
                        if ((param > 0 ? 1 : 0) != 0 & HavePlus)
                            intout = intout + "+" + ((float)param * 0.1f).ToString() + ".0" + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                        else
                            intout = intout + ((float)param * 0.1f).ToString() + ".0" + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same formatting as param, but the localized name goes to intout_Name and the value to
    /// intout1, one line each. Two texts placed side by side therefore line up row by row.
    /// </summary>
    public static void paramDual(ref string intout_Name, ref string intout1, int param1, string lang, string Ending = "", bool HavePlus = true, bool SmallNumber = false, bool VerySmallNumber = false)
    {
        Ending = " " + Ending;

        if (param1 != 0)
        {
            intout_Name = intout_Name + H_Localization.GetTextLang(lang) + "\n";
            if (!SmallNumber)
            {
                if ((param1 > 0 ? 1 : 0) != 0 & HavePlus)
                    intout1 = intout1 + "+" + param1.ToString() + Ending + "\n";
                else
                    intout1 = intout1 + param1.ToString() + Ending + "\n";
            }
            else
            {
                if (VerySmallNumber)
                {
                    if ((double)param1 - (double)(param1 / 100) * 100.0 != 0.0)
                    {
                        if ((param1 > 0 ? 1 : 0) != 0 & HavePlus)
                            intout1 = intout1 + "+" + ((float)param1 * 0.01f).ToString() + Ending + "\n";
                        else
                            intout1 = intout1 + ((float)param1 * 0.01f).ToString() + Ending + "\n";
                    }
                    else
                    {
                        if ((param1 > 0 ? 1 : 0) != 0 & HavePlus)
                            intout1 = intout1 + "+" + ((float)param1 * 0.01f).ToString() + ".0" + Ending + "\n";
                        else
                            intout1 = intout1 + ((float)param1 * 0.01f).ToString() + ".0" + Ending + "\n";
                    }
                }
                else
                {
                    if ((double)param1 - (double)(param1 / 10) * 10.0 != 0.0)
                    {
                        if ((param1 > 0 ? 1 : 0) != 0 & HavePlus)
                            intout1 = intout1 + "+" + ((float)param1 * 0.1f).ToString() + Ending + "\n";
                        else
                            intout1 = intout1 + ((float)param1 * 0.1f).ToString() + Ending + "\n";
                    }
                    else
                    {
                        if ((param1 > 0 ? 1 : 0) != 0 & HavePlus)
                            intout1 = intout1 + "+" + ((float)param1 * 0.1f).ToString() + ".0" + Ending + "\n";
                        else
                            intout1 = intout1 + ((float)param1 * 0.1f).ToString() + ".0" + Ending + "\n";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills three texts for desc_CURRENT: its name, a column of stat names and a matching column
    /// of values built by paramDual. Each nonzero stat in an enabled group adds one row, and the
    /// flags switch whole groups off. With no item, all three texts are blanked.
    /// </summary>
    public void GenerateDescription_NEW(
      ref Text TovName,
      ref Text Out_Title,
      ref Text Out_1,
      bool Movement = true,
      bool ShootParam = true,
      bool TelegraphParam = true,
      bool TeamAbordageInfo = true,
      bool DefenceInfo = true,
      bool TeamCountParams = true,
      bool ArtefactInfo = true,
      bool ShipParams = true,
      bool Effectivity = true,
      bool Zoom = true,
      bool mass = true)
    {
        string intout_Name = "";
        string intout1 = "";

        if (ConfigPanel.desc_CURRENT != null)
        {
            // Items of type SHIP, Canonballs, Artefact or Zoom with perk category 0 show positive
            // values without a plus sign; all other items show +.
            bool HavePlus = ConfigPanel.desc_CURRENT == null || (ConfigPanel.desc_CURRENT._PerkSlotCategory != 0 || ConfigPanel.desc_CURRENT._Type != AWE_global.SlotType.SHIP && ConfigPanel.desc_CURRENT._Type != AWE_global.SlotType.Canonballs && ConfigPanel.desc_CURRENT._Type != AWE_global.SlotType.Artefact && ConfigPanel.desc_CURRENT._Type != AWE_global.SlotType.Zoom);

            // Item IDs containing "2020Herb" share the name key "Herb_1".
            if (ConfigPanel.desc_CURRENT._ID.Contains("2020Herb"))
                TovName.text = H_Localization.GetTextLang("Herb_1", "...");
            else
                TovName.text = H_Localization.GetTextLang(ConfigPanel.desc_CURRENT._ID, "...");

            if (Movement)
            {
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._Speed, "_Speed", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._Maneur, "_Maneur", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._ParusOpening, "_ParusOpening", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._TrumExtension, "_TrumExtension", "", HavePlus);
                // Loot searching keeps the default HavePlus, so positive values always show +.
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._LootSearching, "_LootSearching", "%");
            }

            if (ShootParam)
            {
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._damage_case, "_damage_case", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._damage_parus, "_damage_parus", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._damage_team, "_damage_team", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._ReloadSpeed, "_ReloadSpeed", H_Localization.GetTextLang("sec"), HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._distance, "_distance", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._CanonsShootCount, "_CanonsShootCount", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._Rotate_limit, "_Rotate_limit", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._Rotate_speed, "_Rotate_speed", "", HavePlus, true);
            }

            if (TelegraphParam)
            {
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._ShootZone_Wide, "_ShootZone_Wide", "", HavePlus, true);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._Precision, "_Shoot_Precis", "%", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._ShootZone_PrecisTime, "_ShootZone_PrecisTime", H_Localization.GetTextLang("sec"), HavePlus, true);
            }

            if (TeamAbordageInfo)
            {
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._AbordDmg_shoot, "_AbordReload", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._AbordDamage_min, "_AbordDamage_min", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._AbordDamage_max, "_AbordDamage_max", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._TeamXP, "_TeamXP", "", HavePlus);
            }

            if (DefenceInfo)
            {
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._ParuHP, "_ParuHP", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._TeamHP, "_TeamHP", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._CaseHP, "_CaseHP", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._Def_pars, "_Def_pars", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._Def_team, "_Def_team", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._Def_case, "_Def_case", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._RepairCase, "_RepairCase", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._RepairPars, "_RepairPars", "", HavePlus);
            }

            if (TeamCountParams)
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._TeamMAX, "_TeamMAX", "", HavePlus);

            if (ArtefactInfo)
            {
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._ArtefEnergyCost, "_ArtefEnergyCost", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._ArtefMagicMax, "_ArtefMagicMax", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._ArtefMagicPow, "_ArtefMagicRes", "%", HavePlus);
                // Artefact cooldown always shows + and is shown in tenths.
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._ArtefCulldown, "_ArtefCulldown", H_Localization.GetTextLang("sec"), true, true);
            }

            if (ShipParams)
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._PrecissionOnUs, "_PrecissionOnUs", "%", HavePlus);

            if (Effectivity)
            {
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._ReqEffect_pars, "_ReqEffect_pars", "", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._ReqEffect_case, "_ReqEffect_case", "", HavePlus);
            }
            if (Zoom)
            {
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._Zoom, "_Zoom", "x", HavePlus);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._ScanSpeed, "_ScanSpeed", H_Localization.GetTextLang("sec"), HavePlus, true);
            }
            if (mass)
            {
                // A blank line in both columns separates mass and prices. Mass is shown in
                // hundredths, matching RecalcMass, and prices never get a plus sign.
                intout_Name += "\n";
                intout1 += "\n";
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._Mass, "_Mass", "", false, true, true);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._Price.Get(), "_PriceBuy", "", false);
                ConfigPanel.paramDual(ref intout_Name, ref intout1, ConfigPanel.desc_CURRENT._Price_SELL.Get(), "_Price", "", false);
            }

            Out_Title.text = intout_Name;
            Out_1.text = intout1;
        }
        else
        {
            TovName.text = "";
            Out_Title.text = " ";
            Out_1.text = " ";
        }
    }

    /// <summary>
    /// Single-string form of the description for item T: optional name and description lines, then
    /// one line per nonzero stat as formatted by param. The groups and the sign rule are the same
    /// as in GenerateDescription_NEW.
    /// </summary>
    public string GenerateDescription(
      Tovar T,
      bool name = true,
      bool desc = true,
      bool Movement = true,
      bool ShootParam = true,
      bool TelegraphParam = true,
      bool TeamAbordageInfo = true,
      bool DefenceInfo = true,
      bool TeamCountParams = true,
      bool ArtefactInfo = true,
      bool ShipParams = true,
      bool Effectivity = true,
      bool Zoom = true,
      bool mass = true)
    {
        string intout1 = "";
        bool HavePlus = T._PerkSlotCategory != 0 || T._Type != AWE_global.SlotType.SHIP && T._Type != AWE_global.SlotType.Canonballs && T._Type != AWE_global.SlotType.Artefact && T._Type != AWE_global.SlotType.Zoom;

        if (name)
            intout1 = intout1 + H_Localization.GetTextLang(T._ID, "...") + "\n";
        if (desc && T._Desc.Length > 0)
            intout1 = intout1 + H_Localization.GetTextLang(T._Desc) + "\n\n";

        if (Movement)
        {
            ConfigPanel.param(ref intout1, T._Speed, "_Speed", "", HavePlus);
            ConfigPanel.param(ref intout1, T._Maneur, "_Maneur", "", HavePlus);
            ConfigPanel.param(ref intout1, T._ParusOpening, "_ParusOpening", "", HavePlus);
            ConfigPanel.param(ref intout1, T._TrumExtension, "_TrumExtension", "", HavePlus);
            ConfigPanel.param(ref intout1, T._LootSearching, "_LootSearching", "%");
        }

        if (ShootParam)
        {
            ConfigPanel.param(ref intout1, T._damage_case, "_damage_case", "", HavePlus);
            ConfigPanel.param(ref intout1, T._damage_parus, "_damage_parus", "", HavePlus);
            ConfigPanel.param(ref intout1, T._damage_team, "_damage_team", "", HavePlus);
            ConfigPanel.param(ref intout1, T._ReloadSpeed, "_ReloadSpeed", "sec", HavePlus);
            ConfigPanel.param(ref intout1, T._distance, "_distance", "", HavePlus);
            ConfigPanel.param(ref intout1, T._CanonsShootCount, "_CanonsShootCount", "", HavePlus);
            ConfigPanel.param(ref intout1, T._Rotate_limit, "_Rotate_limit", "", HavePlus);
            ConfigPanel.param(ref intout1, T._Rotate_speed, "_Rotate_speed", "", HavePlus, true);
        }

        if (TelegraphParam)
        {
            ConfigPanel.param(ref intout1, T._ShootZone_Wide, "_ShootZone_Wide", "", HavePlus, true);
            ConfigPanel.param(ref intout1, T._Precision, "_Shoot_Precis", "%", HavePlus);
            ConfigPanel.param(ref intout1, T._ShootZone_PrecisTime, "_ShootZone_PrecisTime", H_Localization.GetTextLang("sec"), HavePlus, true);
        }

        if (TeamAbordageInfo)
        {
            ConfigPanel.param(ref intout1, T._AbordDmg_shoot, "_AbordReload", "", HavePlus);
            ConfigPanel.param(ref intout1, T._AbordDamage_min, "_AbordDamage_min", "", HavePlus);
            ConfigPanel.param(ref intout1, T._AbordDamage_max, "_AbordDamage_max", "", HavePlus);
            ConfigPanel.param(ref intout1, T._TeamXP, "_TeamXP", "", HavePlus);
        }

        if (DefenceInfo)
        {
            ConfigPanel.param(ref intout1, T._ParuHP, "_ParuHP", "", HavePlus);
            ConfigPanel.param(ref intout1, T._TeamHP, "_TeamHP", "", HavePlus);
            ConfigPanel.param(ref intout1, T._CaseHP, "_CaseHP", "", HavePlus);
            ConfigPanel.param(ref intout1, T._Def_pars, "_Def_pars", "", HavePlus);
            ConfigPanel.param(ref intout1, T._Def_team, "_Def_team", "", HavePlus);
            ConfigPanel.param(ref intout1, T._Def_case, "_Def_case", "", HavePlus);
            ConfigPanel.param(ref intout1, T._RepairCase, "_RepairCase", "", HavePlus);
            ConfigPanel.param(ref intout1, T._RepairPars, "_RepairPars", "", HavePlus);
        }

        if (TeamCountParams)
            ConfigPanel.param(ref intout1, T._TeamMAX, "_TeamMAX", "", HavePlus);

        if (ArtefactInfo)
        {
            ConfigPanel.param(ref intout1, T._ArtefEnergyCost, "_ArtefEnergyCost", "", HavePlus);
            ConfigPanel.param(ref intout1, T._ArtefMagicMax, "_ArtefMagicMax", "", HavePlus);
            ConfigPanel.param(ref intout1, T._ArtefMagicPow, "_ArtefMagicRes", "%", HavePlus);
            ConfigPanel.param(ref intout1, T._ArtefCulldown, "_ArtefCulldown", H_Localization.GetTextLang("sec"), HavePlus, true);
        }

        if (ShipParams)
            ConfigPanel.param(ref intout1, T._PrecissionOnUs, "_PrecissionOnUs", "%", HavePlus);

        if (Effectivity)
        {
            ConfigPanel.param(ref intout1, T._ReqEffect_pars, "_ReqEffect_pars", "", HavePlus);
            ConfigPanel.param(ref intout1, T._ReqEffect_case, "_ReqEffect_case", "", HavePlus);
        }

        if (Zoom)
        {
            ConfigPanel.param(ref intout1, T._Zoom, "_Zoom", "x", HavePlus);
            ConfigPanel.param(ref intout1, T._ScanSpeed, "_ScanSpeed", H_Localization.GetTextLang("sec"), HavePlus, true);
        }

        if (mass)
        {
            intout1 += "\n";
            ConfigPanel.param(ref intout1, T._Mass, "_Mass", "", false, true, true);
            ConfigPanel.param(ref intout1, T._Price.Get(), "_PriceBuy", "", false);
            ConfigPanel.param(ref intout1, T._Price_SELL.Get(), "_Price", "", false);
        }

        return intout1;
    }

    /// <summary>
    /// Recomputes the load from location-0 items, then updates the load multiplier, the overload
    /// notice and the load text. Mass is kept in hundredths, so the load ratio is mass / 100 /
    /// __TrumExtension.
    /// </summary>
    public static void RecalcMass()
    {
        SaveDataProfile profile = ConfigPanel.Singleton.profile;

        // Throws when the profile is missing, because every count below comes from it.
        if (profile == null)
            throw new ArgumentNullException("Profile is null");

        ConfigPanel.__Mass = 0;

        for (int index = 0; index < profile.itemProduct.Length; ++index)
        {
            if (profile.itemCount[index] > 0 && profile.itemWhere[index] == 0 && profile.itemProduct[index] >= 0)
            {
                Tovar T = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[index]];
                ConfigPanel.__Mass += T._Mass * (int)profile.itemCount[index];
            }
        }

        // Example: mass 3000 and capacity 60 give 30 / 60 = 0.5, and a multiplier of 1.1 − 0.15 =
        // 0.95. Ratios up to 1/3 give 1 after the cap, a ratio of 1.0 gives 0.8, and any ratio
        // above 1.0 gives 0.
        float num = (float)ConfigPanel.__Mass * 0.01f / (float)ConfigPanel.__TrumExtension;
        ConfigPanel.GRUZOPODJOMmul = 1.1f - num * 0.3f;

        if ((double)num > 1.0)
            ConfigPanel.GRUZOPODJOMmul = 0.0f;

        if ((double)ConfigPanel.GRUZOPODJOMmul > 1.0)
            ConfigPanel.GRUZOPODJOMmul = 1f;

        // Ratios up to 1 keep the multiplier at 0.8 or more, so this branch fires exactly when the
        // ratio passed 1 above, and it posts the overload notice.
        if ((double)ConfigPanel.GRUZOPODJOMmul <= 0)
        {
            ConfigPanel.GRUZOPODJOMmul = 0.0f;

            if ((UnityEngine.Object)H_Notify.singletone != (UnityEngine.Object)null)
                H_Notify.AddNotify(H_Notify.singletone.Overload, 7f, true, "notf_overload", false);
        }

        // Analytics receives the capacity and the load in whole units.
        Analytics.singletone.EventShipOverload(ConfigPanel.__TrumExtension, (float)ConfigPanel.__Mass * 0.01f);
        ConfigPanel.Singleton.___info_Tov_Gruzopod.text = ((float)ConfigPanel.__Mass * 0.01f).ToString() + " / " + (object)ConfigPanel.__TrumExtension;
        ConfigPanel.Singleton.___info_Tov_Gruzopod_percent.text = Mathf.RoundToInt(num * 100f).ToString() + "%";
        string text = ConfigPanel.Singleton.___info_Tov_Gruzopod.text;
        // When the mass has a decimal part, the text from the point to the slash is coloured:
        // "30.5 / 60" becomes "30<color=#665544>.5 </color>/ 60". The closing tag is added only
        // when a point was found, which keeps the markup balanced.
        ConfigPanel.Singleton.___info_Tov_Gruzopod.text = ConfigPanel.Singleton.___info_Tov_Gruzopod.text.Replace(".", "<color=#665544>.");

        if (text != ConfigPanel.Singleton.___info_Tov_Gruzopod.text)
            ConfigPanel.Singleton.___info_Tov_Gruzopod.text = ConfigPanel.Singleton.___info_Tov_Gruzopod.text.Replace("/", "</color>/");

        // The text turns red at a ratio of 1.0, while the multiplier drops to 0 only above it.
        if ((double)num >= 1.0)
            ConfigPanel.Singleton.___info_Tov_Gruzopod.color = Color.red;
        else
            ConfigPanel.Singleton.___info_Tov_Gruzopod.color = new Color32((byte)212, (byte)179, (byte)131, (byte)171);
    }

    /// <summary>
    /// Rebuilds every aggregate ship stat from skills, totem buffs and equipped items, and pushes
    /// appearance and artefacts to the player ship. Depending on context it then refreshes the info
    /// texts, swaps the ship model, trims the crew and clamps HP. DeepRefresh forces the info
    /// refresh away from the map and town; RedGreenMechanic colours changed values against the last
    /// snapshot. Nothing happens without a player ship.
    /// </summary>
    public static void CalculateShipParametrs(bool DeepRefresh = false, bool RedGreenMechanic = true)
    {
        SaveDataProfile profile = ConfigPanel.Singleton.profile;

        if (!((UnityEngine.Object)T_Core.MyShip != (UnityEngine.Object)null))
            return;

        // The previous fraction and ship index are kept so changes can be detected at the end.
        int lastFracIndex = ConfigPanel.FracIndex;
        float caseHpRatio = 1f;
        float parusHpRatio = 1f;

        // HP fractions are captured only when both maxima exceed 250, so current HP can be
        // rescaled after the maxima are rebuilt. Example: hull 300 of 600 keeps 0.5, so a new
        // maximum of 800 gives 400.
        if (T_Core.MyShip.Max_HP_case.Get() > 250 && T_Core.MyShip.Max_HP_parus.Get() > 250)
        {
            caseHpRatio = (float)T_Core.MyShip.case_HP.Get() / (float)T_Core.MyShip.Max_HP_case.Get();
            parusHpRatio = (float)T_Core.MyShip.parus_HP.Get() / (float)T_Core.MyShip.Max_HP_parus.Get();
        }

        int lastSHIPFROMLIST = ConfigPanel.__SHIP_FROM_LIST;
        // Capacity starts at 1, not 0, before the items' _TrumExtension values are added, which
        // keeps the RecalcMass division away from zero while no item adds capacity.
        ConfigPanel.__TrumExtension = 1;
        ConfigPanel.__Mass = 0;
        ConfigPanel.__LootSearching = 0;
        ConfigPanel.FlagIndex = 10;
        ConfigPanel.FracIndex = -1;
        ConfigPanel.HerbIndex = 0;
        ConfigPanel.CaseColorIndex = 2;

        ConfigPanel.Decor_Index_Nose = -1;
        ConfigPanel.Decor_Index_Bort = -1;
        ConfigPanel.Decor_Index_Aura = -1;
        ConfigPanel.Decor_Index_Watr = -1;
        ConfigPanel.Decor_Index_Patch = -1;
        ConfigPanel.__SHIP_FROM_LIST = 0;
        ConfigPanel.__TeamMAX = 0;
        ConfigPanel.__PrecissionOnUs = 0;
        // Skill bases: speed and maneuver come from sail skills, boarding defence and damage from
        // boarding skills, distance from shot distance, and precision is four per precision skill
        // point.
        ConfigPanel.__Speed = (int)SavesManager.Skills.sailsSpeed;
        ConfigPanel.__Maneur = (int)SavesManager.Skills.sailsManeurity;

        ConfigPanel.__ParusOpening = 0;
        ConfigPanel.__ArtefMagicMax = 0;
        ConfigPanel.__ArtefTovarLink[0] = (Tovar)null;
        ConfigPanel.__ArtefTovarLink[1] = (Tovar)null;
        ConfigPanel.__ArtefTovarLink[2] = (Tovar)null;
        ConfigPanel.__ArtefTovarLink[3] = (Tovar)null;
        ConfigPanel.__ReqEffect_pars = 0;
        ConfigPanel.__ReqEffect_case = 0;
        ConfigPanel.__Def_pars = 0;
        ConfigPanel.__Def_team = (int)SavesManager.Skills.abordageDefence;
        ConfigPanel.__Def_case = 0;
        ConfigPanel.__RepairCase = 0;
        ConfigPanel.__RepairPars = 0;

        // While active, totem buff 4 adds 2 to each defence, and buff 0 (below) adds 15 to
        // precision.
        if (profile.totemBuffs[4].Get() > 0)
        {
            ConfigPanel.__Def_case += 2;
            ConfigPanel.__Def_pars += 2;
            ConfigPanel.__Def_team += 2;
        }

        // Maximum HP is rebuilt from scratch: hull and Parus from 0, team from 20.
        T_Core.MyShip.Max_HP_case.Set(0);
        T_Core.MyShip.Max_HP_parus.Set(0);
        T_Core.MyShip.Max_HP_team.Set(20);
        ConfigPanel.__AbordReload = 0;
        ConfigPanel.__AbordDamage_min = 0;
        ConfigPanel.__AbordDamage_max = (int)SavesManager.Skills.abordageDamage;
        ConfigPanel.__distance_addon = (int)SavesManager.Skills.shootDistance;
        ConfigPanel.__CanonsShootCount = 0;

        ConfigPanel.__ShootZone_Precis = (int)SavesManager.Skills.shootPrecision * 4;

        if (profile.totemBuffs[0].Get() > 0)
        {
            ConfigPanel.__ShootZone_Precis += 15;
        }

        ConfigPanel.__ShootZone_PrecisTime = 0;
        ConfigPanel.__ShootZone_Wide = 0;
        ConfigPanel.__ReloadSpeed = 0;
        ConfigPanel.__Rotate_speed = 0;
        ConfigPanel.__Rotate_limit = 0;
        ConfigPanel.__TeamXP_case = 0;
        ConfigPanel.__TeamXP_pars = 0;
        ConfigPanel.__ScanSpeed = 0;
        ConfigPanel.__ScanPARAMS = "000000";

        int counter = 0;
        // Starts at -1 so that after n filled artefacts it equals n − 1.
        ConfigPanel.ActiveArtefacts = -1;
        int num4 = 0;

        // Clears the artefact HUD and per-artefact perk totals for all four positions. Base power
        // is six per artefactPower skill point, and a result of 24 is raised to 25.
        for (int index = 0; index < 4; ++index)
        {
            NewControlling.singletone.Artefact_ICON[index].gameObject.SetActive(false);
            NewControlling.singletone.Atefact_BG[index].gameObject.SetActive(false);
            ConfigPanel.Artef_perk_EnCost[index] = 0;
            ConfigPanel.Artef_perk_Power[index] = (int)SavesManager.Skills.artefactPower * 6;
            if (ConfigPanel.Artef_perk_Power[index] == 24)
                ConfigPanel.Artef_perk_Power[index] = 25;
            ConfigPanel.Artef_perk_Culldown[index] = 0;
            T_Core.MyShip.ArtefactOnBoard[index] = 0;
            T_Core.MyShip.ArtefactTovar[index] = (Tovar)null;
            ConfigPanel.__ArtefTovarLink[index] = (Tovar)null;
        }

        // Artefact slot visibility is set before the scan, because only visible main slots count.
        ConfigPanel.Singleton.RefreshArtefSlotsIcons();

        // Single pass over every slot. Visible main artefact slots, counted up to ArtefactsLimit,
        // get consecutive positions through counter whether or not they hold an item. A filled one
        // is shown on the HUD and linked on the ship.
        for (int index = 0; index < profile.allSlotsEqIndx.Length; ++index)
        {
            if ((ConfigPanel.Singleton.AllSlots_New[index].Visible && ConfigPanel.Singleton.AllSlots_New[index].Auto_InedxNumber == ConfigPanel.Singleton.AllSlots_New[index].MyMainLink && ConfigPanel.Singleton.AllSlots_New[index].EquipType == AWE_global.SlotType.Artefact && counter < T_Core.MyShip.ArtefactsLimit))
            {
                if (profile.allSlotsEqIndx[index].Get() >= 0)
                {
                    Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[profile.allSlotsEqIndx[index]]];
                    ConfigPanel.SetIconTovar(tovar, NewControlling.singletone.Artefact_ICON[counter].GetComponent<Image>());
                    NewControlling.singletone.Artefact_ICON[counter].gameObject.SetActive(true);
                    NewControlling.singletone.Atefact_BG[counter].gameObject.SetActive(true);
                    T_Core.MyShip.ArtefactOnBoard[counter] = (int)tovar._UnvrsalSysIndex;
                    T_Core.MyShip.ArtefactTovar[counter] = tovar;
                    ConfigPanel.__ArtefTovarLink[counter] = tovar;
                    ++ConfigPanel.ActiveArtefacts;
                }

                ++counter;
            }
            // Non-main artefact slots add their item's energy cost, power and cooldown to position
            // counter − 1, the main slot scanned most recently. Each main slot must therefore come
            // before its perk slots in AllSlots_New.
            if (counter > 0 && ConfigPanel.Singleton.AllSlots_New[index].Auto_InedxNumber != ConfigPanel.Singleton.AllSlots_New[index].MyMainLink && ConfigPanel.Singleton.AllSlots_New[index].EquipType == AWE_global.SlotType.Artefact && profile.allSlotsEqIndx[index].Get() >= 0)
            {
                Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[profile.allSlotsEqIndx[index]]];
                ConfigPanel.Artef_perk_EnCost[counter - 1] += tovar._ArtefEnergyCost;
                ConfigPanel.Artef_perk_Power[counter - 1] += tovar._ArtefMagicPow;
                ConfigPanel.Artef_perk_Culldown[counter - 1] += tovar._ArtefCulldown;
            }
            // Every enabled, filled slot adds its item's stats to the totals. Appearance items
            // also push their index to the ship.
            if (profile.allSlotsEqIndx[index].Get() >= 0 && ConfigPanel.Singleton.AllSlots_New[index].Enabled && profile.itemProduct[profile.allSlotsEqIndx[index]] >= 0)
            {
                Tovar T = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[profile.allSlotsEqIndx[index]]];
                ConfigPanel.__TrumExtension += T._TrumExtension;
                if (T._Type == AWE_global.SlotType.Flag)
                {
                    ConfigPanel.FlagIndex = T._UnvrsalSysIndex;
                    T_Core.MyShip.SetFlag(ConfigPanel.FlagIndex, false);
                }
                else if (T._Type == AWE_global.SlotType.Fraction)
                {
                    ConfigPanel.FracIndex = T._UnvrsalSysIndex;
                    T_Core.MyShip.SetFlag(ConfigPanel.FracIndex, true);
                }
                else if (T._Type == AWE_global.SlotType.Herb)
                {
                    ConfigPanel.HerbIndex = T._UnvrsalSysIndex;
                    T_Core.MyShip.SetHerb(ConfigPanel.HerbIndex);
                }
                else if (T._Type == AWE_global.SlotType.Case_color)
                {
                    ConfigPanel.CaseColorIndex = T._UnvrsalSysIndex;
                    T_Core.MyShip.SetCaseColor(ConfigPanel.CaseColorIndex);
                }
                else if (T._Type == AWE_global.SlotType.decor_aura)
                {
                    ConfigPanel.Decor_Index_Aura = T._UnvrsalSysIndex;
                    T_Core.MyShip.SetDecor_Aura(ConfigPanel.Decor_Index_Aura);
                }
                else if (T._Type == AWE_global.SlotType.decor_water)
                {
                    ConfigPanel.Decor_Index_Watr = T._UnvrsalSysIndex;
                    T_Core.MyShip.SetDecor_Water(ConfigPanel.Decor_Index_Watr);
                }
                else if (T._Type == AWE_global.SlotType.decor_patch)
                {
                    ConfigPanel.Decor_Index_Patch = T._UnvrsalSysIndex;
                    T_Core.MyShip.SetDecor_Patch(ConfigPanel.Decor_Index_Patch);
                }
                else if (T._Type == AWE_global.SlotType.decor_bort)
                {
                    ConfigPanel.Decor_Index_Bort = T._UnvrsalSysIndex;
                    T_Core.MyShip.SetDecor_Bort(ConfigPanel.Decor_Index_Bort);
                }
                else if (T._Type == AWE_global.SlotType.decor_nose)
                {
                    ConfigPanel.Decor_Index_Nose = T._UnvrsalSysIndex;
                    T_Core.MyShip.SetDecor_Nose(ConfigPanel.Decor_Index_Nose);
                }

                if (T._Type == AWE_global.SlotType.SHIP)
                    ConfigPanel.__SHIP_FROM_LIST = T._UnvrsalSysIndex;

                ConfigPanel.__TeamMAX += T._TeamMAX;
                ConfigPanel.__PrecissionOnUs += T._PrecissionOnUs;
                ConfigPanel.__LootSearching += T._LootSearching;
                ConfigPanel.__Speed += T._Speed;
                ConfigPanel.__Maneur += T._Maneur;
                ConfigPanel.__ParusOpening += T._ParusOpening;
                ConfigPanel.__ArtefMagicMax += T._ArtefMagicMax;
                ConfigPanel.__ReqEffect_pars += T._ReqEffect_pars;
                ConfigPanel.__ReqEffect_case += T._ReqEffect_case;
                ConfigPanel.__Def_pars += T._Def_pars;
                ConfigPanel.__Def_team += T._Def_team;
                ConfigPanel.__Def_case += T._Def_case;
                ConfigPanel.__RepairCase += T._RepairCase;
                ConfigPanel.__RepairPars += T._RepairPars;

                // Crew items are skipped here because a slot counts only one unit; their HP is
                // added later per unit owned.
                if (T._Type != AWE_global.SlotType.Team_Abordage && T._Type != AWE_global.SlotType.Team_Parus && T._Type != AWE_global.SlotType.Team_Canon)
                {
                    T_Core.MyShip.Max_HP_case += T._CaseHP;
                    T_Core.MyShip.Max_HP_parus += T._ParuHP;
                    T_Core.MyShip.Max_HP_team += T._TeamHP;
                }

                ConfigPanel.__AbordReload += T._AbordDmg_shoot;
                ConfigPanel.__AbordDamage_min += T._AbordDamage_min;
                ConfigPanel.__AbordDamage_max += T._AbordDamage_max;
                ConfigPanel.__CanonsShootCount += T._CanonsShootCount;
                ConfigPanel.__ShootZone_Precis += T._Precision;
                ConfigPanel.__ShootZone_PrecisTime += T._ShootZone_PrecisTime;

                // Officer XP feeds the effectiveness of the matching deck.
                if (T._Type == AWE_global.SlotType.Officer_Parus)
                    ConfigPanel.__TeamXP_pars += T._TeamXP;

                if (T._Type == AWE_global.SlotType.Officer_Canon)
                    ConfigPanel.__TeamXP_case += T._TeamXP;

                ConfigPanel.__ShootZone_Wide += T._ShootZone_Wide;
                ConfigPanel.__distance_addon += T._distance;
                ConfigPanel.__ReloadSpeed += T._ReloadSpeed;
                ConfigPanel.__Rotate_speed += T._Rotate_speed;
                ConfigPanel.__Rotate_limit += T._Rotate_limit;
                ConfigPanel.__ScanSpeed += T._ScanSpeed;

                // A later item with a longer scan string replaces earlier ones, and the count of
                // '1' characters is redone each time; "101100" gives 3. The string must have at
                // least six characters.
                if (T._ScanPARAMS.Length > 2)
                    ConfigPanel.__ScanPARAMS = T._ScanPARAMS;

                ConfigPanel.ScanParamCnt = 0;

                if (ConfigPanel.__ScanPARAMS[0] == '1')
                    ConfigPanel.ScanParamCnt++;

                if (ConfigPanel.__ScanPARAMS[1] == '1')
                    ConfigPanel.ScanParamCnt++;

                if (ConfigPanel.__ScanPARAMS[2] == '1')
                    ConfigPanel.ScanParamCnt++;

                if (ConfigPanel.__ScanPARAMS[3] == '1')
                    ConfigPanel.ScanParamCnt++;

                if (ConfigPanel.__ScanPARAMS[4] == '1')
                    ConfigPanel.ScanParamCnt++;

                if (ConfigPanel.__ScanPARAMS[5] == '1')
                    ConfigPanel.ScanParamCnt++;
            }
            else if (ConfigPanel.Singleton.AllSlots_New[index].EquipType == AWE_global.SlotType.Canonballs)
                ++num4;
        }

        ConfigPanel.RecalcMass();

        // Both reload values are floored at 1.
        if (ConfigPanel.__AbordReload < 1)
            ConfigPanel.__AbordReload = 1;
        if (ConfigPanel.__ReloadSpeed < 1)
            ConfigPanel.__ReloadSpeed = 1;

        // Crew HP: each crew unit at location 0 adds its HP contributions, so 10 units with 5 team
        // HP each add 50.
        for (int index = 0; index < profile.itemCount.Length; ++index)
        {
            if (profile.itemCount[index] > 0 && profile.itemWhere[index] == 0 && profile.itemProduct[index] >= 0)
            {
                Tovar T = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[index]];

                if (T._Type == AWE_global.SlotType.Team_Abordage || T._Type == AWE_global.SlotType.Team_Parus || T._Type == AWE_global.SlotType.Team_Canon)
                {
                    int num5 = (int)profile.itemCount[index];
                    T_Core.MyShip.Max_HP_case += num5 * T._CaseHP;
                    T_Core.MyShip.Max_HP_parus += num5 * T._ParuHP;
                    T_Core.MyShip.Max_HP_team += num5 * T._TeamHP;
                }
            }
        }

        // Seven energy per artefactEnergy skill point.
        ConfigPanel.__ArtefMagicMax += (int)profile.skills.artefactEnergy * 7;

        if (T_Core.MyShip != null)
        {
            for (int index = 0; index < counter; ++index)
            {
                if (T_Core.MyShip.ArtefactTovar[index] != null)
                {
                    // The HUD figures combine the artefact's own power and cost with its perk
                    // totals.
                    NewControlling.singletone.Artefact_txt_power[index].text = (T_Core.MyShip.ArtefactTovar[index]._ArtefMagicPow + ConfigPanel.Artef_perk_Power[index]).ToString() + "%";
                    NewControlling.singletone.Artefact_txt_energycost[index].text = "-" + (T_Core.MyShip.ArtefactTovar[index]._ArtefEnergyCost + ConfigPanel.Artef_perk_EnCost[index]).ToString();
                }
            }
        }

        // The info texts, effectiveness, slot icons and crew alert update only on the map, in
        // town, or when DeepRefresh is set. Otherwise only the stats and the artefact HUD change.
        if ((NewGlobalMap.MapShowed || Events.InTown) | DeepRefresh)
        {
            if (RedGreenMechanic)
            {
                // Red-green colouring compares each value with the one shown last: higher is
                // green, lower is red, and equal or first-time is normal. Reload speed and
                // precision time are reversed, with lower shown green.
                if (ConfigPanel.was___info_SHIP_speed == -1000)
                    ConfigPanel.Singleton.___info_SHIP_speed.color = ConfigPanel.Singleton.Normal_text;
                else if (ConfigPanel.was___info_SHIP_speed < ConfigPanel.__Speed)
                    ConfigPanel.Singleton.___info_SHIP_speed.color = ConfigPanel.Singleton.Greeny_text;
                else if (ConfigPanel.was___info_SHIP_speed > ConfigPanel.__Speed)
                    ConfigPanel.Singleton.___info_SHIP_speed.color = ConfigPanel.Singleton.Reddy_text;
                else
                    ConfigPanel.Singleton.___info_SHIP_speed.color = ConfigPanel.Singleton.Normal_text;

                if (ConfigPanel.was___info_SHIP_maneur == -1000)
                    ConfigPanel.Singleton.___info_SHIP_maneur.color = ConfigPanel.Singleton.Normal_text;
                else if (ConfigPanel.was___info_SHIP_maneur < ConfigPanel.__Maneur)
                    ConfigPanel.Singleton.___info_SHIP_maneur.color = ConfigPanel.Singleton.Greeny_text;
                else if (ConfigPanel.was___info_SHIP_maneur > ConfigPanel.__Maneur)
                    ConfigPanel.Singleton.___info_SHIP_maneur.color = ConfigPanel.Singleton.Reddy_text;
                else
                    ConfigPanel.Singleton.___info_SHIP_maneur.color = ConfigPanel.Singleton.Normal_text;

                if (ConfigPanel.was___info_SHIP_parusOpen == -1000)
                    ConfigPanel.Singleton.___info_SHIP_parusOpen.color = ConfigPanel.Singleton.Normal_text;
                else if (ConfigPanel.was___info_SHIP_parusOpen < ConfigPanel.__ParusOpening)
                    ConfigPanel.Singleton.___info_SHIP_parusOpen.color = ConfigPanel.Singleton.Greeny_text;
                else if (ConfigPanel.was___info_SHIP_parusOpen > ConfigPanel.__ParusOpening)
                    ConfigPanel.Singleton.___info_SHIP_parusOpen.color = ConfigPanel.Singleton.Reddy_text;
                else
                    ConfigPanel.Singleton.___info_SHIP_parusOpen.color = ConfigPanel.Singleton.Normal_text;

                if (ConfigPanel.was___info_SHIP_shootCount == -1000)
                    ConfigPanel.Singleton.___info_SHIP_shootCount.color = ConfigPanel.Singleton.Normal_text;
                else if (ConfigPanel.was___info_SHIP_shootCount < ConfigPanel.__CanonsShootCount)
                    ConfigPanel.Singleton.___info_SHIP_shootCount.color = ConfigPanel.Singleton.Greeny_text;
                else if (ConfigPanel.was___info_SHIP_shootCount > ConfigPanel.__CanonsShootCount)
                    ConfigPanel.Singleton.___info_SHIP_shootCount.color = ConfigPanel.Singleton.Reddy_text;
                else
                    ConfigPanel.Singleton.___info_SHIP_shootCount.color = ConfigPanel.Singleton.Normal_text;

                if (ConfigPanel.was___info_SHIP_reloSpeed == -1000)
                    ConfigPanel.Singleton.___info_SHIP_reloSpeed.color = ConfigPanel.Singleton.Normal_text;
                else if (ConfigPanel.was___info_SHIP_reloSpeed > ConfigPanel.__ReloadSpeed)
                    ConfigPanel.Singleton.___info_SHIP_reloSpeed.color = ConfigPanel.Singleton.Greeny_text;
                else if (ConfigPanel.was___info_SHIP_reloSpeed < ConfigPanel.__ReloadSpeed)
                    ConfigPanel.Singleton.___info_SHIP_reloSpeed.color = ConfigPanel.Singleton.Reddy_text;
                else
                    ConfigPanel.Singleton.___info_SHIP_reloSpeed.color = ConfigPanel.Singleton.Normal_text;

                if (ConfigPanel.was___info_SHIP_distance == -1000)
                    ConfigPanel.Singleton.___info_SHIP_distance.color = ConfigPanel.Singleton.Normal_text;
                else if (ConfigPanel.was___info_SHIP_distance < ConfigPanel.__distance_addon)
                    ConfigPanel.Singleton.___info_SHIP_distance.color = ConfigPanel.Singleton.Greeny_text;
                else if (ConfigPanel.was___info_SHIP_distance > ConfigPanel.__distance_addon)
                    ConfigPanel.Singleton.___info_SHIP_distance.color = ConfigPanel.Singleton.Reddy_text;
                else
                    ConfigPanel.Singleton.___info_SHIP_distance.color = ConfigPanel.Singleton.Normal_text;

                if (ConfigPanel.was___info_SHIP_def_par == -1000)
                    ConfigPanel.Singleton.___info_SHIP_def_par.color = ConfigPanel.Singleton.Normal_text;
                else if (ConfigPanel.was___info_SHIP_def_par < ConfigPanel.__Def_pars)
                    ConfigPanel.Singleton.___info_SHIP_def_par.color = ConfigPanel.Singleton.Greeny_text;
                else if (ConfigPanel.was___info_SHIP_def_par > ConfigPanel.__Def_pars)
                    ConfigPanel.Singleton.___info_SHIP_def_par.color = ConfigPanel.Singleton.Reddy_text;
                else
                    ConfigPanel.Singleton.___info_SHIP_def_par.color = ConfigPanel.Singleton.Normal_text;

                if (ConfigPanel.was___info_SHIP_def_abo == -1000)
                    ConfigPanel.Singleton.___info_SHIP_def_abo.color = ConfigPanel.Singleton.Normal_text;
                else if (ConfigPanel.was___info_SHIP_def_abo < ConfigPanel.__Def_team)
                    ConfigPanel.Singleton.___info_SHIP_def_abo.color = ConfigPanel.Singleton.Greeny_text;
                else if (ConfigPanel.was___info_SHIP_def_abo > ConfigPanel.__Def_team)
                    ConfigPanel.Singleton.___info_SHIP_def_abo.color = ConfigPanel.Singleton.Reddy_text;
                else
                    ConfigPanel.Singleton.___info_SHIP_def_abo.color = ConfigPanel.Singleton.Normal_text;

                if (ConfigPanel.was___info_SHIP_def_case == -1000)
                    ConfigPanel.Singleton.___info_SHIP_def_case.color = ConfigPanel.Singleton.Normal_text;
                else if (ConfigPanel.was___info_SHIP_def_case < ConfigPanel.__Def_case)
                    ConfigPanel.Singleton.___info_SHIP_def_case.color = ConfigPanel.Singleton.Greeny_text;
                else if (ConfigPanel.was___info_SHIP_def_case > ConfigPanel.__Def_case)
                    ConfigPanel.Singleton.___info_SHIP_def_case.color = ConfigPanel.Singleton.Reddy_text;
                else
                    ConfigPanel.Singleton.___info_SHIP_def_case.color = ConfigPanel.Singleton.Normal_text;

                if ((double)ConfigPanel.was___info_SHIP_abordageDmg == -1000.0)
                    ConfigPanel.Singleton.___info_SHIP_abordageDmg.color = ConfigPanel.Singleton.Normal_text;
                else if ((double)ConfigPanel.was___info_SHIP_abordageDmg < (double)((float)(ConfigPanel.__AbordDamage_min + ConfigPanel.__AbordDamage_max) / 2f))
                    ConfigPanel.Singleton.___info_SHIP_abordageDmg.color = ConfigPanel.Singleton.Greeny_text;
                else if ((double)ConfigPanel.was___info_SHIP_abordageDmg > (double)((float)(ConfigPanel.__AbordDamage_min + ConfigPanel.__AbordDamage_max) / 2f))
                    ConfigPanel.Singleton.___info_SHIP_abordageDmg.color = ConfigPanel.Singleton.Reddy_text;
                else
                    ConfigPanel.Singleton.___info_SHIP_abordageDmg.color = ConfigPanel.Singleton.Normal_text;

                if (ConfigPanel.was___info_SHIP_abordageRelo == -1000)
                    ConfigPanel.Singleton.___info_SHIP_abordageRelo.color = ConfigPanel.Singleton.Normal_text;
                else if (ConfigPanel.was___info_SHIP_abordageRelo < ConfigPanel.__AbordReload)
                    ConfigPanel.Singleton.___info_SHIP_abordageRelo.color = ConfigPanel.Singleton.Greeny_text;
                else if (ConfigPanel.was___info_SHIP_abordageRelo > ConfigPanel.__AbordReload)
                    ConfigPanel.Singleton.___info_SHIP_abordageRelo.color = ConfigPanel.Singleton.Reddy_text;
                else
                    ConfigPanel.Singleton.___info_SHIP_abordageRelo.color = ConfigPanel.Singleton.Normal_text;

                if (ConfigPanel.was___info_SHIP_precis == -1000)
                    ConfigPanel.Singleton.___info_SHIP_Precis.color = ConfigPanel.Singleton.Normal_text;
                else if (ConfigPanel.was___info_SHIP_precis < ConfigPanel.__ShootZone_Precis)
                    ConfigPanel.Singleton.___info_SHIP_Precis.color = ConfigPanel.Singleton.Greeny_text;
                else if (ConfigPanel.was___info_SHIP_precis > ConfigPanel.__ShootZone_Precis)
                    ConfigPanel.Singleton.___info_SHIP_Precis.color = ConfigPanel.Singleton.Reddy_text;
                else
                    ConfigPanel.Singleton.___info_SHIP_Precis.color = ConfigPanel.Singleton.Normal_text;

                if (ConfigPanel.was___info_SHIP_precisTime == -1000)
                    ConfigPanel.Singleton.___info_SHIP_PrecisTime.color = ConfigPanel.Singleton.Normal_text;
                else if (ConfigPanel.was___info_SHIP_precisTime > ConfigPanel.__ShootZone_PrecisTime)
                    ConfigPanel.Singleton.___info_SHIP_PrecisTime.color = ConfigPanel.Singleton.Greeny_text;
                else if (ConfigPanel.was___info_SHIP_precisTime < ConfigPanel.__ShootZone_PrecisTime)
                    ConfigPanel.Singleton.___info_SHIP_PrecisTime.color = ConfigPanel.Singleton.Reddy_text;
                else
                    ConfigPanel.Singleton.___info_SHIP_PrecisTime.color = ConfigPanel.Singleton.Normal_text;

                if (ConfigPanel.was___info_SHIP_energy == -1000)
                    ConfigPanel.Singleton.___info_SHIP_Energy.color = ConfigPanel.Singleton.Normal_text;
                else if (ConfigPanel.was___info_SHIP_energy < ConfigPanel.__ArtefMagicMax)
                    ConfigPanel.Singleton.___info_SHIP_Energy.color = ConfigPanel.Singleton.Greeny_text;
                else if (ConfigPanel.was___info_SHIP_energy > ConfigPanel.__ArtefMagicMax)
                    ConfigPanel.Singleton.___info_SHIP_Energy.color = ConfigPanel.Singleton.Reddy_text;
                else
                    ConfigPanel.Singleton.___info_SHIP_Energy.color = ConfigPanel.Singleton.Normal_text;

                // Snapshot for the next comparison. It is taken only while colouring is on, so
                // later comparisons are made against the most recent coloured refresh.
                ConfigPanel.was___info_SHIP_speed = ConfigPanel.__Speed;
                ConfigPanel.was___info_SHIP_maneur = ConfigPanel.__Maneur;
                ConfigPanel.was___info_SHIP_parusOpen = ConfigPanel.__ParusOpening;
                ConfigPanel.was___info_SHIP_trumExtension = ConfigPanel.__TrumExtension;
                ConfigPanel.was___info_SHIP_shootCount = ConfigPanel.__CanonsShootCount;
                ConfigPanel.was___info_SHIP_rotateLimit = ConfigPanel.__Rotate_limit;
                ConfigPanel.was___info_SHIP_rotateSpeed = ConfigPanel.__Rotate_speed;
                ConfigPanel.was___info_SHIP_shootZoneWide = ConfigPanel.__ShootZone_Wide;
                ConfigPanel.was___info_SHIP_reloSpeed = ConfigPanel.__ReloadSpeed;
                ConfigPanel.was___info_SHIP_distance = ConfigPanel.__distance_addon;
                ConfigPanel.was___info_SHIP_def_par = ConfigPanel.__Def_pars;
                ConfigPanel.was___info_SHIP_def_abo = ConfigPanel.__Def_team;
                ConfigPanel.was___info_SHIP_def_case = ConfigPanel.__Def_case;
                ConfigPanel.was___info_SHIP_paruHP = T_Core.MyShip.Max_HP_parus.Get();
                ConfigPanel.was___info_SHIP_teamHP = T_Core.MyShip.Max_HP_team.Get();
                ConfigPanel.was___info_SHIP_caseHP = T_Core.MyShip.Max_HP_case.Get();
                ConfigPanel.was___info_SHIP_repairPars = ConfigPanel.__RepairPars;
                ConfigPanel.was___info_SHIP_repairCase = ConfigPanel.__RepairCase;
                ConfigPanel.was___info_SHIP_teamMAX = ConfigPanel.__TeamMAX;
                ConfigPanel.was___info_SHIP_abordageDmg = (float)(ConfigPanel.__AbordDamage_min + ConfigPanel.__AbordDamage_max) / 2f;
                ConfigPanel.was___info_SHIP_abordageRelo = ConfigPanel.__AbordReload;
                ConfigPanel.was___info_SHIP_precis = ConfigPanel.__ShootZone_Precis;
                ConfigPanel.was___info_SHIP_precisTime = ConfigPanel.__ShootZone_PrecisTime;
                ConfigPanel.was___info_SHIP_energy = ConfigPanel.__ArtefMagicMax;
            }

            ConfigPanel.Singleton.___info_SHIP_speed.text = ConfigPanel.__Speed.ToString();
            ConfigPanel.Singleton.___info_SHIP_maneur.text = ConfigPanel.__Maneur.ToString();
            ConfigPanel.Singleton.___info_SHIP_parusOpen.text = ConfigPanel.__ParusOpening.ToString();
            ConfigPanel.Singleton.___info_SHIP_shootCount.text = ConfigPanel.__CanonsShootCount.ToString();
            ConfigPanel.Singleton.___info_SHIP_reloSpeed.text = ConfigPanel.__ReloadSpeed.ToString() + H_Localization.GetTextLang("sec");
            // The shown distance adds a base of 10 to the bonus.
            ConfigPanel.Singleton.___info_SHIP_distance.text = (10 + ConfigPanel.__distance_addon).ToString();
            ConfigPanel.Singleton.___info_SHIP_def_par.text = ConfigPanel.__Def_pars.ToString();
            ConfigPanel.Singleton.___info_SHIP_def_abo.text = ConfigPanel.__Def_team.ToString();
            ConfigPanel.Singleton.___info_SHIP_def_case.text = ConfigPanel.__Def_case.ToString();
            ConfigPanel.Singleton.___info_SHIP_abordageDmg.text = ConfigPanel.__AbordDamage_min.ToString() + "-" + (object)ConfigPanel.__AbordDamage_max;
            ConfigPanel.Singleton.___info_SHIP_abordageRelo.text = ConfigPanel.__AbordReload.ToString();
            ConfigPanel.Singleton.___info_SHIP_Precis.text = ConfigPanel.__ShootZone_Precis.ToString() + "%";
            // Precision time is stored in tenths: 25 shows "2.5" followed by the localized seconds
            // word.
            ConfigPanel.Singleton.___info_SHIP_PrecisTime.text = ((float)ConfigPanel.__ShootZone_PrecisTime * 0.1f).ToString("0.0") + H_Localization.GetTextLang("sec");
            ConfigPanel.Singleton.___info_SHIP_Energy.text = ConfigPanel.__ArtefMagicMax.ToString();

            // HP percentage over hull plus Parus: 300 of 400 and 100 of 200 give 400/600, which
            // rounds to 67%. The result is capped at 100.
            float num6 = (float)T_Core.MyShip.case_HP.Get() + (float)T_Core.MyShip.parus_HP.Get();
            float num7 = (float)T_Core.MyShip.Max_HP_case.Get() + (float)T_Core.MyShip.Max_HP_parus.Get();
            int num8 = Mathf.RoundToInt(100f / num7 * num6);
            if (num8 > 100)
                num8 = 100;
            ConfigPanel.Singleton.___info_SHIP_HP.text = num8.ToString() + "%";

            // Crew XP is added to officer XP before effectiveness is computed.
            ConfigPanel.__TeamXP_case += profile.GetTowarCountAsTeamXP(AWE_global.SlotType.Team_Canon);
            ConfigPanel.__TeamXP_pars += profile.GetTowarCountAsTeamXP(AWE_global.SlotType.Team_Parus);

            int cnt_parus = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus);
            int cnt_abord = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage);
            int cnt_canon = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon);
            int cnt_wunded = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded);

            // Effectiveness = 0.01 + 0.99 × XP / required, capped at 1.2; with required 0 it is
            // 0.01. Example: required 100 and XP 50 give 0.505.
            if (ConfigPanel.__ReqEffect_pars != 0)
                ConfigPanel.Efective_Parus = 0.01f + 0.99f / (float)ConfigPanel.__ReqEffect_pars * (float)ConfigPanel.__TeamXP_pars;
            else
                ConfigPanel.Efective_Parus = 0.01f;

            if (ConfigPanel.__ReqEffect_case != 0)
                ConfigPanel.Efective_Case = 0.01f + 0.99f / (float)ConfigPanel.__ReqEffect_case * (float)ConfigPanel.__TeamXP_case;
            else
                ConfigPanel.Efective_Case = 0.01f;

            if ((double)ConfigPanel.Efective_Parus > 1.20000004768372)
                ConfigPanel.Efective_Parus = 1.2f;

            if ((double)ConfigPanel.Efective_Case > 1.20000004768372)
                ConfigPanel.Efective_Case = 1.2f;

            ConfigPanel.Singleton.RefreshAllSlotsIcons();
            T_Core.MyShip.ResetMyArtefacts();
            // The alert shows when the crew is below capacity or any wounded are aboard.
            ConfigPanel.Singleton.AvailableTeamProblems.gameObject.SetActive(cnt_parus + cnt_canon + cnt_abord + cnt_wunded < ConfigPanel.__TeamMAX || cnt_wunded > 0);
        }

        // A different ship index means the ship object is rebuilt. It is destroyed, and a new
        // player ship is spawned with the same unique id, x and z position, heading and layer;
        // outside main gameplay the heading is -180. HP then comes from the profile's per-ship
        // arrays for the new index.
        if (lastSHIPFROMLIST != ConfigPanel.__SHIP_FROM_LIST)
        {
            int uniqueId = T_Core.MyShip.UniqueID;
            int layer = ((UnityEngine.Component)T_Core.MyShip).gameObject.layer;
            float x1 = ((UnityEngine.Component)T_Core.MyShip).transform.position.x;
            float x2 = ((UnityEngine.Component)T_Core.MyShip).transform.position.z;
            float localRotation = T_Core.MyShip.Ship_RotationCurr360;

            if (!H_Core.Main_Gameplay)
                localRotation = -180f;

            UnityEngine.Object.DestroyImmediate((UnityEngine.Object)((UnityEngine.Component)T_Core.MyShip).gameObject);
            T_Core.MySelf.InitShipAsPlayer(ConfigPanel.__SHIP_FROM_LIST, uniqueId, ConfigPanel.FlagIndex, ConfigPanel.FracIndex, x1, x2, localRotation, true, false);
            ((UnityEngine.Component)T_Core.LastSpounedShip).gameObject.layer = layer;
            T_Core.MyShip.case_HP = profile.shipCaseHP[ConfigPanel.__SHIP_FROM_LIST];
            T_Core.MyShip.parus_HP = profile.shipSailsHP[ConfigPanel.__SHIP_FROM_LIST];
        }
        // Slot 59's item sets the config button icon, without rotation.
        if (profile.allSlotsEqIndx[59].Get() >= 0)
        {
            Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[profile.allSlotsEqIndx[59]]];
            ConfigPanel.SetIconTovar(tovar, ConfigPanel.Singleton.ConfigShipBtn_icon, false);

            if (NewGlobalMap.MapShowed || Events.InTown)
            {
                int wasShip = ConfigPanel.WasShip;
                // Offset by one and negated, so index 0 is stored as -1.
                ConfigPanel.WasShip = -(tovar._UnvrsalSysIndex + 1);

                // On a ship change in town, slots the new ship no longer enables or shows are
                // emptied, and crew over the new capacity is removed.
                if (wasShip != ConfigPanel.WasShip && Events.InTown)
                {
                    ConfigPanel.Singleton.RefreshAllSlotsIcons();

                    for (int index = 0; index < ConfigPanel.Singleton.AllSlots_New.Length; ++index)
                    {
                        if (profile.allSlotsEqIndx[index].Get() >= 0)
                        {
                            if (!ConfigPanel.Singleton.AllSlots_New[index].Enabled || !ConfigPanel.Singleton.AllSlots_New[index].Visible)
                                profile.allSlotsEqIndx[index].Set(-1);
                        }
                    }

                    int num11 = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage) + profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon) + profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus) + profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded);

                    // Excess crew leaves one unit per rank per pass. A1–A5 go to town storage
                    // unchanged. C1–C5 and P1–P5 are stored as the A rank of the same number.
                    // Wounded 1–5 are removed without being stored. The pass repeats once per unit
                    // of excess, and each rank is skipped once the count fits. Example: capacity
                    // 10 with 12 aboard, owning one A1 and one A2, moves both in the first pass.
                    if (num11 > tovar._TeamMAX)
                    {
                        int num12 = num11 - tovar._TeamMAX;

                        for (int index = 0; index < num12; ++index)
                        {
                            if (num11 > tovar._TeamMAX)
                            {
                                int sysIndex = TowarListLoad.TEAM_rank_A1._SysIndex;

                                if (profile.GetTowarCountUNIVERSAL(sysIndex) > 0)
                                {
                                    profile.DecTowarUNIVERSAL(sysIndex, 1);
                                    profile.AddTovarUNIVERSAL(sysIndex, 1, Events.InTown_SAVEINDEX, false, false);
                                    --num11;
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    sysIndex = TowarListLoad.TEAM_rank_A2._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex, 1);
                                        profile.AddTovarUNIVERSAL(sysIndex, 1, Events.InTown_SAVEINDEX, false, false);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    sysIndex = TowarListLoad.TEAM_rank_A3._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex, 1);
                                        profile.AddTovarUNIVERSAL(sysIndex, 1, Events.InTown_SAVEINDEX, false, false);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    sysIndex = TowarListLoad.TEAM_rank_A4._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex, 1);
                                        profile.AddTovarUNIVERSAL(sysIndex, 1, Events.InTown_SAVEINDEX, false, false);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    sysIndex = TowarListLoad.TEAM_rank_A5._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex, 1);
                                        profile.AddTovarUNIVERSAL(sysIndex, 1, Events.InTown_SAVEINDEX, false, false);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    int sysIndex1 = TowarListLoad.TEAM_rank_C1._SysIndex;
                                    int sysIndex2 = TowarListLoad.TEAM_rank_A1._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex1) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex1, 1);
                                        profile.AddTovarUNIVERSAL(sysIndex2, 1, Events.InTown_SAVEINDEX, false, false);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    int sysIndex1 = TowarListLoad.TEAM_rank_C2._SysIndex;
                                    int sysIndex2 = TowarListLoad.TEAM_rank_A2._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex1) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex1, 1);
                                        profile.AddTovarUNIVERSAL(sysIndex2, 1, Events.InTown_SAVEINDEX, false, false);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    int sysIndex1 = TowarListLoad.TEAM_rank_C3._SysIndex;
                                    int sysIndex2 = TowarListLoad.TEAM_rank_A3._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex1) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex1, 1);
                                        profile.AddTovarUNIVERSAL(sysIndex2, 1, Events.InTown_SAVEINDEX, false, false);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    int sysIndex1 = TowarListLoad.TEAM_rank_C4._SysIndex;
                                    int sysIndex2 = TowarListLoad.TEAM_rank_A4._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex1) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex1, 1);
                                        profile.AddTovarUNIVERSAL(sysIndex2, 1, Events.InTown_SAVEINDEX, false, false);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    int sysIndex1 = TowarListLoad.TEAM_rank_C5._SysIndex;
                                    int sysIndex2 = TowarListLoad.TEAM_rank_A5._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex1) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex1, 1);
                                        profile.AddTovarUNIVERSAL(sysIndex2, 1, Events.InTown_SAVEINDEX, false, false);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    int sysIndex1 = TowarListLoad.TEAM_rank_P1._SysIndex;
                                    int sysIndex2 = TowarListLoad.TEAM_rank_A1._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex1) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex1, 1);
                                        profile.AddTovarUNIVERSAL(sysIndex2, 1, Events.InTown_SAVEINDEX, false, false);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    int sysIndex1 = TowarListLoad.TEAM_rank_P2._SysIndex;
                                    int sysIndex2 = TowarListLoad.TEAM_rank_A2._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex1) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex1, 1);
                                        profile.AddTovarUNIVERSAL(sysIndex2, 1, Events.InTown_SAVEINDEX, false, false);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    int sysIndex1 = TowarListLoad.TEAM_rank_P3._SysIndex;
                                    int sysIndex2 = TowarListLoad.TEAM_rank_A3._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex1) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex1, 1);
                                        profile.AddTovarUNIVERSAL(sysIndex2, 1, Events.InTown_SAVEINDEX, false, false);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    int sysIndex1 = TowarListLoad.TEAM_rank_P4._SysIndex;
                                    int sysIndex2 = TowarListLoad.TEAM_rank_A4._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex1) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex1, 1);
                                        profile.AddTovarUNIVERSAL(sysIndex2, 1, Events.InTown_SAVEINDEX, false, false);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    int sysIndex1 = TowarListLoad.TEAM_rank_P5._SysIndex;
                                    int sysIndex2 = TowarListLoad.TEAM_rank_A5._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex1) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex1, 1);
                                        profile.AddTovarUNIVERSAL(sysIndex2, 1, Events.InTown_SAVEINDEX, false, false);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    sysIndex = TowarListLoad.TEAM_rank_Wund1._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex, 1);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    sysIndex = TowarListLoad.TEAM_rank_Wund2._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex, 1);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    sysIndex = TowarListLoad.TEAM_rank_Wund3._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex, 1);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    sysIndex = TowarListLoad.TEAM_rank_Wund4._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex, 1);
                                        --num11;
                                    }
                                }

                                if (num11 > tovar._TeamMAX)
                                {
                                    sysIndex = TowarListLoad.TEAM_rank_Wund5._SysIndex;

                                    if (profile.GetTowarCountUNIVERSAL(sysIndex) > 0)
                                    {
                                        profile.DecTowarUNIVERSAL(sysIndex, 1);
                                        --num11;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // When the ship is unchanged and both maxima exceed 250, HP keeps its earlier fraction. A
        // new ship keeps the stored HP read above.
        if (ConfigPanel.__SHIP_FROM_LIST == lastSHIPFROMLIST && T_Core.MyShip.Max_HP_case.Get() > 250 && T_Core.MyShip.Max_HP_parus.Get() > 250)
        {
            T_Core.MyShip.case_HP.Set(Mathf.RoundToInt((float)T_Core.MyShip.Max_HP_case.Get() * caseHpRatio));
            T_Core.MyShip.parus_HP.Set(Mathf.RoundToInt((float)T_Core.MyShip.Max_HP_parus.Get() * parusHpRatio));
        }

        // Current HP is clamped to its maximum.
        bool flag1 = T_Core.MyShip.Max_HP_case.Get() <= T_Core.MyShip.case_HP.Get();
        bool flag2 = T_Core.MyShip.Max_HP_parus.Get() <= T_Core.MyShip.parus_HP.Get();
        bool flag3 = T_Core.MyShip.Max_HP_team.Get() <= T_Core.MyShip.team_HP.Get();

        if (flag1)
            T_Core.MyShip.case_HP.Set(T_Core.MyShip.Max_HP_case.Get());
        if (flag2)
            T_Core.MyShip.parus_HP.Set(T_Core.MyShip.Max_HP_parus.Get());
        if (flag3)
            T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());
        if (Events.InTown)
            ConfigPanel.Singleton.ShowRepairOrNot();
        // Outside a fight the team is always set to full HP.
        if (!NEW_UI_aditional.singletne.UI_fight.activeSelf)
            T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());

        // A fraction change updates which AI ships show as allies.
        if (ConfigPanel.FracIndex != lastFracIndex)
            ConfigPanel.ChangeRelationships();
    }

    /// <summary>
    /// Shifts AI ship fraction indices between a base value below 100 and offset bands, then
    /// refreshes each ship's ally or enemy look. A ship below 100 whose InitialFracIndex is in
    /// 100–199 or 200–299 gets 100 or 200 added. A ship at 100 or more drops by 100 or 200 when
    /// that equals the player ship's FracIndex. Example: with the player at 3, a ship at 103
    /// becomes 3. The player's own ship and ships named with "Rank13" are untouched, and nothing
    /// runs while the map is shown.
    /// </summary>
    private static void ChangeRelationships()
    {
        if (NewGlobalMap.MapShowed)
            return;

        foreach (Ship Realoader in Ship.ShipsArray)
        {
            Ship component = ((UnityEngine.Component)Realoader).GetComponent<Ship>();

            if (component && !component.is_Me && (component.is_AI && !((UnityEngine.Object)((UnityEngine.Component)component).gameObject).name.Contains("Rank13")))
            {
                if (component.FracIndex < 100)
                {
                    if (component.InitialFracIndex >= 100 && component.InitialFracIndex < 200)
                        component.FracIndex += 100;
                    else if (component.InitialFracIndex >= 200 && component.InitialFracIndex < 300)
                        component.FracIndex += 200;
                }
                else if (component.FracIndex - 100 == T_Core.MyShip.FracIndex)
                    component.FracIndex -= 100;
                else if (component.FracIndex - 200 == T_Core.MyShip.FracIndex)
                    component.FracIndex -= 200;

                component.SetAllayOrEnemyView();
            }
        }
    }

    public static void NotEnoughtPiastrsMessage() => H_Message.ShowMessage("no_gold", "ok", (Action)null, (Transform)null);

    public void RefreshXpPointsView()
    {
    }

    /// <summary>
    /// Returns the item in slot 59, or null when that slot is empty.
    /// </summary>
    public Tovar GetMyShipTovar()
    {
        if (this.profile.allSlotsEqIndx[59].Get() < 0)
            return null;

        return ConfigPanel.Singleton.TowarListLoad.Tovars[this.profile.itemProduct[this.profile.allSlotsEqIndx[59]]];
    }

    /// <summary>
    /// The badge shows the owned skill currency count and is visible once that count reaches
    /// Skills.SkillPrice.
    /// </summary>
    public void RefreshAvailableSkillPoint()
    {
        int c = this.profile.GetTowarCountUNIVERSAL(Skills.SkillCurrency._SysIndex);

        this.AvailableSkillPoint.gameObject.SetActive(c >= Skills.SkillPrice);
        this.AvailableSkillPoint.Text = c.ToString();
    }

    public void BuyShopPart()
    {
    }

    /// <summary>
    /// With set, gives each describe object a Canvas with overridden sorting and a
    /// GraphicRaycaster, so it draws above other UI and still takes clicks. Without set, both
    /// components are removed.
    /// </summary>
    private void SetSlotDescribeOnTop(bool set)
    {
        var sortingLayer = initialSortingLayer;

        foreach (GameObject describeObject in describeObjects)
        {
            if (set)
            {
                if (describeObject.GetComponent<Canvas>() == null)
                {
                    // The object is activated around AddComponent and deactivated afterwards, so
                    // it ends inactive whatever its earlier state. The sorting order advances only
                    // for objects that got a new Canvas.
                    describeObject.SetActive(true);
                    var comp = describeObject.AddComponent<Canvas>();
                    comp.overrideSorting = true;
                    comp.sortingOrder = (sortingLayer);
                    describeObject.SetActive(false);
                    ++sortingLayer;
                }

                if (describeObject.GetComponent<GraphicRaycaster>() == null)
                {
                    describeObject.AddComponent<GraphicRaycaster>();
                }
            }
            else
            {
                // GraphicRaycaster depends on Canvas, so it is destroyed first.
                if (describeObject.GetComponent<GraphicRaycaster>() != null)
                {
                    GameObject.Destroy(describeObject.GetComponent<GraphicRaycaster>());
                }

                if (describeObject.GetComponent<Canvas>() != null)
                {
                    GameObject.Destroy(describeObject.GetComponent<Canvas>());
                }
            }
        }
    }
}
