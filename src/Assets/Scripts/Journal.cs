/*
 * Drives a five-tab journal screen for quests, legends, goods, faction standing and statistics.
 * Each refresh method moves the SelectorDownMenu marker onto its tab button, shows its own panel
 * and hides the others, then rebuilds its rows from Events.Singletone.NewEventsList, the loaded
 * profile, its statistics or SavesManager.Fractions. Quest and legend rows map back to their
 * events through the static OnThisPage array, so a row click must come after a refresh of the same
 * tab. Goods rows map through TovarList either to inventory slots or to catalog system indexes,
 * depending on Goods_ShowType. Page counters are static and are changed by the next/prev handlers
 * or by horizontal swipes read in Update; each of these re-runs the matching refresh. The profile
 * and statistics references come from the SavesManager callback registered in Awake, so the goods,
 * statistic and reputation views need a loaded profile first.
 */
using SimpleFogOfWar;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static ConfigPanel;

public class Journal : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened Journal.
    /// </summary>
    public static Journal singletone;

    /// <summary>
    /// Tab highlight marker. Each refresh moves it to the world position of its tab button, and
    /// Close_Journal shifts it by a fixed offset.
    /// </summary>
    public Transform SelectorDownMenu;
    public Transform Btn_Task;
    public Transform Btn_Lege;
    public Transform Btn_Immu;
    public Transform Btn_Frac;
    public Transform Btn_Stat;
    public Transform Btn2_Task;
    public Transform Btn2_Lege;
    public Transform Btn2_Immu;
    public Transform Btn2_Frac;
    public Transform Btn2_Stat;

    /// <summary>
    /// Row highlight lines. Each is placed 8 units below the local y of the row it marks.
    /// </summary>
    public RectTransform SelectorLINE_task;
    public RectTransform SelectorLINE_legend;
    public RectTransform SelectorLINE_goods;

    public GameObject Task;

    public GameObject Task_describe;
    /// <summary>
    /// Quest rows. Child 0 is the faction flag image, child 1 is the "new" marker, and the row's
    /// own Text shows the localized quest name. Paging uses 10 rows per page, matching the 10 slots
    /// of OnThisPage.
    /// </summary>
    public GameObject[] Task_List;
    public Button Task_next;
    public Button Task_prev;
    /// <summary>
    /// Zero-based and static, so it survives between openings. Task_refresh resets it to 0 only
    /// when the Task panel is switched on from another tab.
    /// </summary>
    public static int Task_Page = 0;
    public Text Task_pages_out;
    public Text Task_ev_desc;
    public Text Task_ev_choose;
    public Button[] Task_ev_ChoseBG;

    /// <summary>
    /// Hidden in Awake. Its value handler writes ShowOnMap into the selected quest's event.
    /// </summary>
    public Toggle Task_show_on_map;

    /// <summary>
    /// Row index in OnThisPage of the selected quest, or -1 when none is selected.
    /// OnTaskShowOnMapValueChanged reads it.
    /// </summary>
    int currentTaskIndex = -1;

    /// <summary>
    /// Fog-of-war opened share, recomputed on every read. Statistic_Refresh rounds it and shows it
    /// with a percent sign.
    /// </summary>
    public float AreaDiscovered
    {
        get
        {
            return FogOfWarSystem.Instance.CalculateOpennedPercentage();
        }
    }

    /// <summary>
    /// Handles a click on the reward button at position loca of the current ShowText event. Buttons
    /// map in order to the run of item-amount commands that directly follows Events.ShowText_EXE.
    /// The chosen item then either opens the equipment dialog, or, when a choice is required, is
    /// first marked as the selected trophy and opens the dialog on a second click.
    /// </summary>
    public void Choose_Btn_Act(int loca)
    {
        Tovar Opa = null;
        int Index_t = -1;
        int Tov_Count = 0;
        int FL = 0;
        // Walks the commands after the one being shown. Only an unbroken run of ChangeItemAmount
        // or ChangeItemAmountForWarehouse commands counts; the first other command ends the search
        // with no item found.
        for (int i = Events.ShowText_EXE+1; i < Events.ShowText_Event.SCR.Count; i++)
        {
            if(Events.ShowText_Event.SCR[i].type != CommandTypes.ChangeItemAmount && Events.ShowText_Event.SCR[i].type != CommandTypes.ChangeItemAmountForWarehouse)
            {
                break;
            }
            // FL is the position of the command within that run. Example: with loca 1 and two item
            // commands after ShowText_EXE, the second one is used.
            if(FL == loca)
            {
                // A negative item index means the command gives no item, except -201 and -202,
                // which are let through to the lookup below.
                if(Events.ShowText_Event.SCR[i].param_int[0] < 0 && Events.ShowText_Event.SCR[i].param_int[0] != -201 && Events.ShowText_Event.SCR[i].param_int[0] != -202)
                {
                    break;
                }
                // While the reward window is open, its own ChooseTov/ChooseCOUNT arrays give the
                // item and count for this position. Otherwise the command's first two integer
                // parameters do.
                if (NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf)
                {
                    Index_t = M_Event_ResultWin.ChooseTov[loca]._SysIndex;
                    Tov_Count = M_Event_ResultWin.ChooseCOUNT[loca];
                }
                else
                {
                    Index_t = Events.ShowText_Event.SCR[i].param_int[0];
                    Tov_Count = Events.ShowText_Event.SCR[i].param_int[1];
                }
                break;
            }
            FL++;
        }
        // Only a non-negative index is looked up in the item table, so Opa stays null for the
        // allowed negative values.
        if (Index_t >= 0)
        {
            Opa = ConfigPanel.Singleton.TowarListLoad.Tovars[Index_t];
        }
        if (M_Event_ResultWin.RequireChoose)
        {
            // Two-step choice: the first click on a position only selects it as the trophy.
            // Clicking the already selected position with a valid item opens the item dialog with
            // the reward count.
            if(M_Event_ResultWin.singletone.SelectedTrophy == loca && Opa != null)
            {
                ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, Opa, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, true, false, false, false, true, false, false, AWE_global.SlotType.NONE, false, false, false, Tov_Count);
            }
            else
            {
                M_Event_ResultWin.singletone.SelectedTrophy = loca;
            }
        }
        else
        {
            // Without a required choice, a single click opens the dialog straight away, if an item
            // was found.
            if (Opa != null)
            {
                ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, Opa, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, true, false, false, false, true, false, false, AWE_global.SlotType.NONE, false, false, false, Tov_Count);
            }
        }
    }
    /// <summary>
    /// Shows the text of quest row local, or clears the selection when local is -1. The row must
    /// have been filled by the latest Task_refresh, since it is read from OnThisPage.
    /// </summary>
    public void Task_List_Click(int local)
    {
        currentTaskIndex = local;
        if (local == -1)
        {
            Task_describe.SetActive(false);
            SelectorLINE_task.gameObject.SetActive(false);
            return;
        }
        string aboba = "";
        // Only commands already run (index below EXE) count, and the last MakeNoteInJournal among
        // them wins. The shown note therefore follows how far the quest has progressed.
        for (int x = 0; x < OnThisPage[local].EXE.Get(); x++)
        {
            if (OnThisPage[local].SCR[x].type == CommandTypes.MakeNoteInJournal)
            {
                aboba = OnThisPage[local].SCR[x].param_str[0];
            }
        }
        // The note is stored as a localization key, and '#' in the localized text marks a line
        // break.
        Task_ev_desc.text = H_Localization.GetTextLang(aboba, "").Replace('#', '\n');
        // Opening a quest clears its "new" flag and hides the row's marker (child 1). The events
        // system is then asked to re-check for unread journal entries.
        if (OnThisPage[local].NewQwestInJournal)
        {
            OnThisPage[local].NewQwestInJournal = false;
            Task_List[local].transform.GetChild(1).gameObject.SetActive(false);
            Events.Singletone.CheckNewJournalMessage();
        }

        Task_describe.SetActive(true);
        Task_describe.SetActive(true);
        // Days until the quest blocks are appended only while the counter is positive.
        if(OnThisPage[local].DaysTo_Block.Get() > 0)
        {
            Task_ev_desc.text += "\n" + H_Localization.GetTextLang("days_remain", "") + ": " + OnThisPage[local].DaysTo_Block.Get().ToString();
        }
        SelectorLINE_task.gameObject.SetActive(true);
        // The highlight line sits at x 27, 8 units below the clicked row.
        SelectorLINE_task.localPosition = new Vector3(27f, Task_List[local].GetComponent<RectTransform>().localPosition.y - 8f, 0f);
    }
    /// <summary>
    /// Hides the journal UI and turns the current camera's Camera component back on.
    /// </summary>
    public void Close_Journal()
    {
        NEW_UI_aditional.singletne.UI_Journal.SetActive(false);
        H_camera.CurCamera.GetComponent<Camera>().enabled = true;
        SelectorDownMenu.transform.position += new Vector3(0.1f, 0.2f, 0.2f);
    }
    /// <summary>
    /// Rebuilds the visible page of active quests and clears any quest selection. Rows are counted
    /// over all qualifying events, so the page count and the next button reflect the whole list,
    /// not just the 10 rows shown.
    /// </summary>
    public void Task_refresh()
    {
        
        // Quest states are processed before the event list is read, so the list reflects their
        // results.
        NewGlobalMap.ProcessQuests(true);

        SelectorDownMenu.transform.position = Btn_Task.transform.position;
        SelectorLINE_task.gameObject.SetActive(false);
        // Switching in from another tab resets paging to the first page and hides the other panels
        // and the quest description. Refreshing while already on this tab keeps the current page.
        if (!Task.activeSelf)
        {
            Task_Page = 0;
            Task.SetActive(true);
            Legend.SetActive(false);
            Goods.SetActive(false);
            Status.SetActive(false);
            Statistic.SetActive(false);
            Task_describe.SetActive(false);

        }
        for (int i = 0; i < Task_List.Length; i++)
        {
            Task_List[i].gameObject.SetActive(false);
        }
        Task_next.gameObject.SetActive(false);
        // The previous button and page label show from the second page on. The next button is
        // switched on below only when rows exist past this page.
        Task_pages_out.gameObject.SetActive(Task_Page > 0);
        Task_prev.gameObject.SetActive(Task_Page > 0);
        int c = 0;
        foreach (NewEvent a in Events.Singletone.NewEventsList)
        {
            // Only events that carry a quest and whose ENABLE value is exactly 1 are considered.
            if (a.HAVE_QWEST && a.ENABLE.Get() == 1)
            {
                bool quest_V = false;
                CommandTypes command = CommandTypes.None;
                // Finds the type of the last journal command among the commands already run.
                for (int x = 0; x < a.EXE.Get(); x++)
                {
                    if (a.SCR[x].type == CommandTypes.MakeNoteInJournal || a.SCR[x].type == CommandTypes.RemoveAnyNoteFromJournal)
                    {
                        command = a.SCR[x].type;
                        quest_V = true;
                    }
                }
                // A quest is listed only if its latest journal command added a note. A later
                // RemoveAnyNoteFromJournal hides it again.
                if (quest_V && command == CommandTypes.RemoveAnyNoteFromJournal)
                {
                    quest_V = false;
                }
                if (quest_V)
                {
                    // c counts listed quests across all pages, and c - Task_Page*10 is the row on
                    // this page. Example: on page 1, the 13th listed quest (c = 12) lands in row
                    // 2.
                    if (c - Task_Page * 10 >= 0 && c - Task_Page * 10 < 10)
                    {
                        Task_List[c - Task_Page * 10].SetActive(true);
                        Task_List[c - Task_Page * 10].transform.GetChild(0).gameObject.SetActive(false);

                        // For "Frac_" IDs the character at index 5 picks the Status_Flags sprite:
                        // digits 0 and 2 to 8 map to the flag with that number, and any other
                        // character leaves the icon hidden. In "DLCFrac_" IDs index 5 is always
                        // 'a', so those only get a flag through the '7' check at index 8 below.
                        if (a.ID.StartsWith("Frac_") || a.ID.StartsWith("DLCFrac_"))
                        {
                            if (a.ID[5] == '0')
                            {
                                Task_List[c - Task_Page * 10].transform.GetChild(0).GetComponent<Image>().sprite = Status_Flags[0].sprite;
                                Task_List[c - Task_Page * 10].transform.GetChild(0).gameObject.SetActive(true);
                            }
                            else if(a.ID[5] == '2')
                            {
                                Task_List[c - Task_Page * 10].transform.GetChild(0).GetComponent<Image>().sprite = Status_Flags[2].sprite;
                                Task_List[c - Task_Page * 10].transform.GetChild(0).gameObject.SetActive(true);
                            }
                            else if (a.ID[5] == '3')
                            {
                                Task_List[c - Task_Page * 10].transform.GetChild(0).GetComponent<Image>().sprite = Status_Flags[3].sprite;
                                Task_List[c - Task_Page * 10].transform.GetChild(0).gameObject.SetActive(true);
                            }
                            else if (a.ID[5] == '4')
                            {
                                Task_List[c - Task_Page * 10].transform.GetChild(0).GetComponent<Image>().sprite = Status_Flags[4].sprite;
                                Task_List[c - Task_Page * 10].transform.GetChild(0).gameObject.SetActive(true);
                            }
                            else if (a.ID[5] == '5')
                            {
                                Task_List[c - Task_Page * 10].transform.GetChild(0).GetComponent<Image>().sprite = Status_Flags[5].sprite;
                                Task_List[c - Task_Page * 10].transform.GetChild(0).gameObject.SetActive(true);
                            }
                            else if (a.ID[5] == '6')
                            {
                                Task_List[c - Task_Page * 10].transform.GetChild(0).GetComponent<Image>().sprite = Status_Flags[6].sprite;
                                Task_List[c - Task_Page * 10].transform.GetChild(0).gameObject.SetActive(true);
                            }
                            else if (a.ID[5] == '7' || (a.ID.StartsWith("DLC") && a.ID[8] == '7'))
                            {
                                Task_List[c - Task_Page * 10].transform.GetChild(0).GetComponent<Image>().sprite = Status_Flags[7].sprite;
                                Task_List[c - Task_Page * 10].transform.GetChild(0).gameObject.SetActive(true);
                            }
                            else if (a.ID[5] == '8')
                            {
                                Task_List[c - Task_Page * 10].transform.GetChild(0).GetComponent<Image>().sprite = Status_Flags[8].sprite;
                                Task_List[c - Task_Page * 10].transform.GetChild(0).gameObject.SetActive(true);
                            }
                        }

                        // The "new" marker mirrors the event flag that Task_List_Click clears.
                        Task_List[c - Task_Page * 10].transform.GetChild(1).gameObject.SetActive(a.NewQwestInJournal);


                        Task_List[c - Task_Page * 10].GetComponent<Text>().text = H_Localization.GetTextLang(a.NAME, "");
                        // Records which event sits in this row so that clicks and the map toggle
                        // can reach it.
                        OnThisPage[c - Task_Page * 10] = a;
                    }
                    c++;
                    // Once c passes the last row of this page by one, a further page exists.
                    // Example: page 0 with 11 quests gives c = 11 > 10, so next is shown; exactly
                    // 10 quests keep it hidden.
                    if (c - Task_Page * 10 > 10)
                    {
                        Task_pages_out.gameObject.SetActive(true);
                        Task_next.gameObject.SetActive(true);
                    }
                }
            }
        }
        // Clears the selection, since row contents may have changed.
        Task_List_Click(-1);
        // (c - 1 + 10) / 10 rounds c/10 up. Example: 23 quests give 32 / 10 = 3 pages, shown as
        // "page 1/3" on the first page.
        Task_pages_out.text = H_Localization.GetTextLang("page", "") + " " + (Task_Page + 1).ToString() + "/" + ((c - 1 + 10) / 10).ToString();
    }
    /// <summary>
    /// No bounds check: the caller relies on the next button, or the swipe in Update, being active
    /// only when another page exists.
    /// </summary>
    public void Task_next_ACT()
    {
        Task_Page++;
        Task_refresh();
    }
    /// <summary>
    /// Same reliance on the previous button being active only after the first page.
    /// </summary>
    public void Task_prev_ACT()
    {
        Task_Page--;
        Task_refresh();
    }

    public GameObject Legend;
    public GameObject[] Legend_List;
    public Button Legend_next;
    public Button Legend_prev;
    public static int Legend_Page = 0;
    public Text Legend_pages_out;
    public Image Legend_Image;
    /// <summary>
    /// Sprite and texture built for the selected legend's picture. Both are replaced on each
    /// LegendClick.
    /// </summary>
    Sprite Legend_Image_sprite;
    Texture2D texArt;
    public Text Legend_Describe;
    NewEvent Legend_Event;
    /// <summary>
    /// Static buffer that LegendClick rebuilds from scratch on every click.
    /// </summary>
    static string Legend_Text = "";

    /// <summary>
    /// Shows legend row local: its picture, if a texture with the event's NAME exists under
    /// Resources, and a dated log of its shown windows. The row must come from the latest
    /// Legend_refresh, since it is read from OnThisPage.
    /// </summary>
    public void LegendClick(int local)
    {
        Legend_Event = OnThisPage[local];
        Legend_Image.gameObject.SetActive(false);
        Legend_Image_sprite = null;
        texArt = null;
        // The event NAME doubles as the Resources path. When nothing loads, the image stays
        // hidden.
        texArt = Resources.Load<Texture2D>(Legend_Event.NAME);
        if (texArt != null)
        {
            // The sprite covers the whole texture with a centered pivot.
            Legend_Image_sprite = Sprite.Create(texArt, new Rect(0, 0, texArt.width, texArt.height), new Vector2(0.5f, 0.5f));
            Legend_Image.sprite = Legend_Image_sprite;
            Legend_Image.gameObject.SetActive(true);
        }
        SelectorLINE_legend.gameObject.SetActive(true);
        SelectorLINE_legend.localPosition = new Vector3(0f, Legend_List[local].GetComponent<RectTransform>().localPosition.y - 8f, 0f);
        Legend_Text = "";
        // Walks from index EXE down to 0, so the newest entries come first. The x < Count guard
        // keeps index EXE inside the script when EXE equals its length.
        for (int x = Legend_Event.EXE.Get(); x >= 0; x--)
        {
            
            if(x < OnThisPage[local].SCR.Count && OnThisPage[local].SCR[x].type == CommandTypes.ShowWindow)
            {
                // Only ShowWindow commands with a non-zero saved date are logged. The date is
                // packed as year*10000 + month*100 + day. Example: 17230415 gives year 1723, month
                // 172304 - 172300 = 4, and day 17230415 - 17230000 - 400 = 15. A month of 0 is
                // shown as 1, and a day of 0 as 30.
                int date = OnThisPage[local].SCR[x].param_journ_save.Get();
                if (date != 0)
                {
                    int Year = (date) / 10000;
                    int mounch = ((date) / 100) - Year * 100;
                    if (mounch == 0)
                    {
                        mounch = 1;
                    }
                    int day = (date) - Year*10000 - mounch*100;
                    if(day == 0)
                    {
                        day = 30;
                    }
                    // The month name comes from the key "month" plus its number. The window text
                    // is localized from the command's first string parameter, with '#' turned into
                    // line breaks.
                    Legend_Text += day.ToString() + " " + H_Localization.GetTextLang("month" + mounch.ToString(), "") + " " + Year.ToString() + ":\n" + H_Localization.GetTextLang(Legend_Event.SCR[x].param_str[0], "").Replace('#', '\n') + "\n\n";
                }
            }
        }
        Legend_Describe.text = Legend_Text;
        // Curly braces in the localized text mark highlighted spans and become red rich-text color
        // tags.
        string aboba4 = Legend_Describe.text.Replace("{", "<color=#c90000>");
        aboba4 = aboba4.Replace("}", "</color>");
        Legend_Describe.text = aboba4;

        Legend_Describe.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = -6f;
    }


    /// <summary>
    /// Rebuilds the visible page of legends, 10 per page, and then opens the first row if there is
    /// one. The paging rules match Task_refresh.
    /// </summary>
    public void Legend_refresh()
    {
        
        SelectorDownMenu.transform.position = Btn_Lege.transform.position;
        SelectorLINE_legend.gameObject.SetActive(false);
        // Only switching in from another tab resets the page to 0.
        if (!Legend.activeSelf)
        {
            Legend_Page = 0;
            Task.SetActive(false);
            Legend.SetActive(true);
            Goods.SetActive(false);
            Status.SetActive(false);
            Statistic.SetActive(false);
        }
        Legend_next.gameObject.SetActive(false);
        Legend_pages_out.gameObject.SetActive(Legend_Page > 0);
        Legend_prev.gameObject.SetActive(Legend_Page > 0);

        Legend_Image.gameObject.SetActive(false);

        for (int i = 0; i < Legend_List.Length; i++)
        {
            Legend_List[i].gameObject.SetActive(false);
        }
        int c = 0;
        foreach (NewEvent a in Events.Singletone.NewEventsList)
        {
            if (a.IS_LEGEND)
            {
                // A legend qualifies if it is disabled and its EXE equals the script's last index
                // (r2). It also qualifies if it is still enabled and an already run ShowWindow
                // command has a saved date other than -1.
                bool r1 = a.ENABLE.Get() != 0;
                bool r2 = a.ENABLE.Get() == 0 && a.EXE.Get() == a.SCR.Count - 1;
                if (r1)
                {
                    for (int x = 0; x < a.EXE.Get(); x++)
                    {
                        if (a.SCR[x].type == CommandTypes.ShowWindow && a.SCR[x].param_journ_save.Get() != -1)
                        {
                            r2 = true;                            
                            break;
                        }
                    }
                }
                if (r2)
                {
                    // The row on this page is c - Legend_Page*10, as in the quest list.
                    if (c - Legend_Page * 10 >= 0 && c - Legend_Page * 10 < 10)
                    {
                        Legend_List[c - Legend_Page * 10].SetActive(true);
                        Legend_List[c - Legend_Page * 10].GetComponent<Text>().text = H_Localization.GetTextLang(a.NAME, "");
                        OnThisPage[c - Legend_Page * 10] = a;
                    }
                    c++;
                    // Next appears once more legends exist than fit up to this page, e.g. 11 on
                    // page 0.
                    if (c - Legend_Page * 10 > 10)
                    {
                        Legend_next.gameObject.SetActive(true);
                        Legend_pages_out.gameObject.SetActive(true);
                    }
                }
            }
        }
        // The page total rounds c/10 up. Then the first row is opened, so a page with legends
        // always shows one.
        Legend_pages_out.text = H_Localization.GetTextLang("page", "") + " " + (Legend_Page + 1).ToString() + "/" + ((c - 1 + 10) / 10).ToString(); if (Legend_List[0].activeSelf)
        {
            LegendClick(0);
        }
    }
    public void Legend_next_act()
    {
        Legend_Page++;
        Legend_refresh();
    }
    public void Legend_prev_act()
    {
        Legend_Page--;
        Legend_refresh();
    }



    /// <summary>
    /// Goods_Tovars are item cells: child 0 holds a Text, child 1 the icon Image. Paging uses 9
    /// cells per page, matching TovarList and TownList.
    /// </summary>
    public GameObject Goods;
    public GameObject[] Goods_List;
    public Button Goods_next;
    public Button Goods_prev;
    public static int Goods_Page = 0;
    public Text Goods_pages_out;
    public GameObject[] Goods_Tovars;
    /// <summary>
    /// 0 lists inventory slots whose itemWhere is 0, 1 lists slots whose itemWhere is above 0, and
    /// 2 lists the catalog built from events.
    /// </summary>
    public int Goods_ShowType = 0;

    /// <summary>
    /// Both the page buttons and Goods_category route through here, and it always uses the PC
    /// layout logic.
    /// </summary>
    public void Goods_refresh()
    {
        Goods_refresh_pc();

    }
    /// <summary>
    /// Variant that rebuilds the catalog on every call, whatever the display type. For types 0 and
    /// 1 it also records in TownList the town index of each shown item that also appears in the
    /// catalog.
    /// </summary>
    public void Goods_refresh_mob()
    {
        SelectorDownMenu.transform.position = Btn_Immu.transform.position;
        Goods_next.gameObject.SetActive(false);
        Goods_prev.gameObject.SetActive(Goods_Page > 0);
        Goods_pages_out.gameObject.SetActive(Goods_Page > 0);
        Task.SetActive(false);
        Legend.SetActive(false);
        Goods.SetActive(true);
        Status.SetActive(false);
        Statistic.SetActive(false);
        Task_describe.SetActive(false);
        for (int i = 0; i < Goods_Tovars.Length; i++)
        {
            Goods_Tovars[i].gameObject.SetActive(false);
        }
        SelectorLINE_goods.gameObject.SetActive(true);
        SelectorLINE_goods.localPosition = new Vector3(0, Goods_List[Goods_ShowType].GetComponent<RectTransform>().localPosition.y - 8f, 0f);
        // cx counts listed items across all pages; cx - Goods_Page*9 is the cell on this page.
        int cx = 0;
        for (int m = 0; m < FullListTownList.Length; m++)
        {
            FullListTownList[m] = "";
        }
        foreach (NewEvent a in Events.Singletone.NewEventsList)
        {
            // Only events with SaveIndex from 500 to 6000 count, and only when the profile holds a
            // positive count of the I_was_Here item for that save index. The first command's item
            // list is then read as that event's offer.
            if (a.SaveIndex >= 500 && a.SaveIndex <= 6000 && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.I_was_Here._SysIndex, a.SaveIndex) > 0)
            {
                for (int x = 0; x < a.SCR[0].param_tovar.Count; x++)
                {
                    if (a.SCR[0].param_tovar[x]._Type != AWE_global.SlotType.Team_Abordage && a.SCR[0].param_tovar[x]._Type != AWE_global.SlotType.Team_Canon && a.SCR[0].param_tovar[x]._Type != AWE_global.SlotType.Team_Parus)
                    {
                        int idd = -1;
                        // Linear search of the catalog by item ID. idd ends as the match position,
                        // or -1.
                        for (int z = 0; z < FullList.Length; z++)
                        {
                            if (FullList[z]._ID == a.SCR[0].param_tovar[x]._ID)
                            {
                                idd = z;
                                break;
                            }
                            else
                            {
                                idd = -1;
                            }
                        }
                        if (idd >= 0)
                        {
                            // A known item gets the event's localized name appended to its entry
                            // in the parallel town-text array.
                            FullListTownList[idd] += (H_Localization.GetTextLang(a.NAME, "") + "\n");
                        }
                        else
                        {
                            // A new item grows FullList and FullListTownList together by one,
                            // which keeps their indexes paired. The catalog is static and keeps
                            // growing across calls, while the town texts are wiped and refilled
                            // each time.
                            int Size = FullList.Length;
                            System.Array.Resize(ref FullList, Size + 1);
                            System.Array.Resize(ref FullListTownList, Size + 1);
                            FullList[Size] = a.SCR[0].param_tovar[x];
                            FullListTownList[Size] = H_Localization.GetTextLang("YouCanBuyHere", "") + "\n";
                            FullListTownList[Size] += H_Localization.GetTextLang(a.NAME, "") + ",";
                        }
                    }
                }
            }
        }
        // Catalog view: cell i on page p shows FullList[p*9 + i], and its TovarList entry holds
        // the item's system index.
        if (Goods_ShowType == 2)
            for (int x = 0; x < FullList.Length; x++)
            {
                if (x - Goods_Page * 9 >= 0 && x - Goods_Page * 9 < 9)
                {
                    TovarList[cx - Goods_Page * 9] = FullList[x]._SysIndex;
                    Goods_Tovars[cx - Goods_Page * 9].gameObject.SetActive(true);
                    ConfigPanel.SetIconTovar(FullList[x], Goods_Tovars[cx - Goods_Page * 9].transform.GetChild(1).GetComponent<Image>());
                    Goods_Tovars[cx - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(FullList[x]._ID, "");
                    // Names longer than 16 characters are cut to 16 and given "...", so a
                    // 20-character name keeps its first 16.
                    if (Goods_Tovars[cx - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text.Length > 16)
                    {
                        Goods_Tovars[cx - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text = Goods_Tovars[cx - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text.Remove(16) + "...";
                    }
                }
                cx++;
                if (cx - Goods_Page * 9 > 9)
                {
                    Goods_next.gameObject.SetActive(true);
                    Goods_pages_out.gameObject.SetActive(true);
                }
            }
        // Inventory view over the profile's parallel item arrays. Slots with a zero count or a
        // negative product index are skipped.
        for (int i = 0; i < profile.itemProduct.Length; i++)
        {
            if (profile.itemCount[i] > 0 && profile.itemProduct[i] >= 0)
            {
                if ( (Goods_ShowType == 0 && profile.itemWhere[i] == 0) || (Goods_ShowType == 1 && profile.itemWhere[i] > 0))
                {
                    Tovar aaa = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[i]];
                    // Only items with an icon count, and ship, crew, officer, decoration, flag,
                    // herb, faction and XP kinds are excluded.
                    if (aaa._Type != AWE_global.SlotType.Case_color &&
                        aaa._Type != AWE_global.SlotType.decor_aura &&
                        aaa._Type != AWE_global.SlotType.decor_bort &&
                        aaa._Type != AWE_global.SlotType.decor_nose &&
                        aaa._Type != AWE_global.SlotType.decor_patch &&
                        aaa._Type != AWE_global.SlotType.decor_water &&
                        aaa._Type != AWE_global.SlotType.XP_poin &&
                        aaa._Type != AWE_global.SlotType.SHIP &&
                        aaa._Type != AWE_global.SlotType.Team_Abordage &&
                        aaa._Type != AWE_global.SlotType.Team_Canon &&
                        aaa._Type != AWE_global.SlotType.Team_Parus &&
                        aaa._Type != AWE_global.SlotType.Team_wunded &&
                        aaa._Type != AWE_global.SlotType.Officer_Abordage &&
                        aaa._Type != AWE_global.SlotType.Officer_Canon &&
                        aaa._Type != AWE_global.SlotType.Officer_Parus &&
                        aaa._Type != AWE_global.SlotType.Herb &&
                        aaa._Type != AWE_global.SlotType.Flag &&
                        aaa._Type != AWE_global.SlotType.Fraction &&
                        aaa._IconID >= 0
                        )
                    {
                        if (cx - Goods_Page * 9 >= 0 && cx - Goods_Page * 9 < 9)
                        {
                            for (int a = 0; a < FullList.Length; a++)
                            {
                                if (aaa._ID == FullList[a]._ID)
                                {
                                    // In type 1 the slot's itemWhere is stored against the
                                    // matching catalog position. The cell's TownList entry then
                                    // takes the value stored for that item.
                                    if(Goods_ShowType == 1 && profile.itemWhere[i] > 0)
                                    {
                                        town_indexes[a] = profile.itemWhere[i];
                                    }
                                    TownList[cx - Goods_Page * 9] = town_indexes[a];
                                    break;
                                }

                            }
                            // In these views TovarList holds the inventory slot index, not the
                            // item's system index. Goods_Show_Descr depends on this.
                            TovarList[cx - Goods_Page * 9] = i;
                            Goods_Tovars[cx - Goods_Page * 9].gameObject.SetActive(true);
                            ConfigPanel.SetIconTovar(aaa, Goods_Tovars[cx - Goods_Page * 9].transform.GetChild(1).GetComponent<Image>());
                            // The cell label shows the owned count instead of the name.
                            Goods_Tovars[cx - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text = profile.itemCount[i].Get().ToString();
                        }
                        cx++;
                        if (cx - Goods_Page * 9 > 9)
                        {
                            Goods_next.gameObject.SetActive(true);
                            Goods_pages_out.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
        // The page total rounds cx/9 up. Example: 19 items give (18 + 9) / 9 = 3.
        Goods_pages_out.text = H_Localization.GetTextLang("page", "") + " " + (Goods_Page + 1).ToString() + "/" + ((cx - 1 + 9) / 9).ToString();
    }
    /// <summary>
    /// Rebuilds the goods page. The catalog is rebuilt only when type 2 is shown; otherwise the
    /// matching inventory slots are listed. Unlike the other variant, it writes no TownList
    /// entries.
    /// </summary>
    public void Goods_refresh_pc()
    {

        SelectorDownMenu.transform.position = Btn_Immu.transform.position;
        Goods_next.gameObject.SetActive(false);
        Goods_prev.gameObject.SetActive(Goods_Page > 0);
        Goods_pages_out.gameObject.SetActive(Goods_Page > 0);

        Task.SetActive(false);
        Legend.SetActive(false);
        Goods.SetActive(true);
        Status.SetActive(false);
        Statistic.SetActive(false);
        Task_describe.SetActive(false);
        for (int i = 0; i < Goods_Tovars.Length; i++)
        {
            Goods_Tovars[i].gameObject.SetActive(false);
        }
        SelectorLINE_goods.gameObject.SetActive(true);
        SelectorLINE_goods.localPosition = new Vector3(0, Goods_List[Goods_ShowType].GetComponent<RectTransform>().localPosition.y - 8f, 0f);
        int cx = 0;
        // The town texts are wiped at the start, and each entry gets its "YouCanBuyHere" header
        // again on first use below.
        if (Goods_ShowType == 2)
        {
            for (int m = 0; m < FullListTownList.Length; m++)
            {
                FullListTownList[m] = "";
            }
            foreach (NewEvent a in Events.Singletone.NewEventsList)
            {
                if (a.SaveIndex >= 500 && a.SaveIndex <= 6000 && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.I_was_Here._SysIndex, a.SaveIndex) > 0)
                {
                    for (int x = 0; x < a.SCR[0].param_tovar.Count; x++)
                    {
                        if (a.SCR[0].param_tovar[x]._Type != AWE_global.SlotType.Team_Abordage && a.SCR[0].param_tovar[x]._Type != AWE_global.SlotType.Team_Canon && a.SCR[0].param_tovar[x]._Type != AWE_global.SlotType.Team_Parus)
                        {
                            int idd = -1;
                            for (int z = 0; z < FullList.Length; z++)
                            {

                                if (FullList[z]._ID == a.SCR[0].param_tovar[x]._ID)
                                {
                                    idd = z;
                                    break;
                                }
                                else
                                {
                                    idd = -1;
                                }
                            }
                            if (idd >= 0)
                            {
                                // An entry shorter than 5 characters counts as empty and gets the
                                // localized header plus a line break. Town names then follow, each
                                // ending in ", ", which Goods_Show_Descr trims at the end.
                                if (FullListTownList[idd] == null || FullListTownList[idd].Length < 5)
                                {
                                    FullListTownList[idd] = H_Localization.GetTextLang("YouCanBuyHere", "") + "\n";
                                }
                                FullListTownList[idd] += (H_Localization.GetTextLang(a.NAME, "") + ", ");
                            }
                            else
                            {
                                int Size = FullList.Length;
                                System.Array.Resize(ref FullList, Size + 1);
                                System.Array.Resize(ref FullListTownList, Size + 1);
                                FullList[Size] = a.SCR[0].param_tovar[x];
                                if (FullListTownList[Size] == null || FullListTownList[Size].Length < 5)
                                {
                                    FullListTownList[Size] = H_Localization.GetTextLang("YouCanBuyHere", "") + "\n";
                                }
                                FullListTownList[Size] += H_Localization.GetTextLang(a.NAME, "") + ", ";
                            }
                        }
                    }
                }
            }
            // cx rises with x on every pass, so cx - Goods_Page*9 and x - Goods_Page*9 name the
            // same cell.
            for (int x = 0; x < FullList.Length; x++)
            {
                if (x - Goods_Page * 9 >= 0 && x - Goods_Page * 9 < 9)
                {
                    TovarList[cx - Goods_Page * 9] = FullList[x]._SysIndex;
                    Goods_Tovars[cx - Goods_Page * 9].gameObject.SetActive(true);
                    ConfigPanel.SetIconTovar(FullList[x], Goods_Tovars[cx - Goods_Page * 9].transform.GetChild(1).GetComponent<Image>());
                    Goods_Tovars[cx - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(FullList[x]._ID, "");
                    if (Goods_Tovars[cx - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text.Length > 16)
                    {
                        Goods_Tovars[cx - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text = Goods_Tovars[cx - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text.Remove(16) + "...";
                    }
                }
                cx++;
                if (cx - Goods_Page * 9 > 9)
                {
                    Goods_next.gameObject.SetActive(true);
                    Goods_pages_out.gameObject.SetActive(true);
                }
            }
        }
        else
        for (int i = 0; i < profile.itemProduct.Length; i++)
        {
            if (profile.itemCount[i] > 0 && profile.itemProduct[i] >= 0)
            {
                if ((Goods_ShowType == 0 && profile.itemWhere[i] == 0) || (Goods_ShowType == 1 && profile.itemWhere[i] > 0))
                {
                    {
                        Tovar aaa = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[i]];
                        if (aaa._Type != AWE_global.SlotType.Case_color &&
                            aaa._Type != AWE_global.SlotType.decor_aura &&
                            aaa._Type != AWE_global.SlotType.decor_bort &&
                            aaa._Type != AWE_global.SlotType.decor_nose &&
                            aaa._Type != AWE_global.SlotType.decor_patch &&
                            aaa._Type != AWE_global.SlotType.decor_water &&
                            aaa._Type != AWE_global.SlotType.XP_poin &&
                            aaa._Type != AWE_global.SlotType.SHIP &&
                            aaa._Type != AWE_global.SlotType.Team_Abordage &&
                            aaa._Type != AWE_global.SlotType.Team_Canon &&
                            aaa._Type != AWE_global.SlotType.Team_Parus &&
                            aaa._Type != AWE_global.SlotType.Team_wunded &&
                            aaa._Type != AWE_global.SlotType.Officer_Abordage &&
                            aaa._Type != AWE_global.SlotType.Officer_Canon &&
                            aaa._Type != AWE_global.SlotType.Officer_Parus &&
                            aaa._Type != AWE_global.SlotType.Herb &&
                            aaa._Type != AWE_global.SlotType.Flag &&
                            aaa._Type != AWE_global.SlotType.Fraction &&
                            aaa._IconID >= 0
                            )
                        {
                            if (cx - Goods_Page * 9 >= 0 && cx - Goods_Page * 9 < 9)
                            {
                                TovarList[cx - Goods_Page * 9] = i;
                                Goods_Tovars[cx - Goods_Page * 9].gameObject.SetActive(true);
                                ConfigPanel.SetIconTovar(aaa, Goods_Tovars[cx - Goods_Page * 9].transform.GetChild(1).GetComponent<Image>());
                                Goods_Tovars[cx - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text = profile.itemCount[i].Get().ToString();
                            }
                            cx++;
                            if (cx - Goods_Page * 9 > 9)
                            {
                                Goods_next.gameObject.SetActive(true);
                                Goods_pages_out.gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }
        }
        Goods_pages_out.text = H_Localization.GetTextLang("page", "") + " " + (Goods_Page + 1).ToString() + "/" + ((cx - 1 + 9) / 9).ToString();
    }

    /// <summary>
    /// Registered as the mobile back action by Goods_Show_Descr. It hides the equipment dialog and
    /// redraws all slot icons.
    /// </summary>
    private void Push_Goods_Show_Descr()
    {
        ConfigPanel.Singleton.HideEquipmentDialog();
        ConfigPanel.Singleton.RefreshAllSlotsIcons();

    }
    public void Pop_Goods_Show_Descr()
    {
    }

    /// <summary>
    /// Opens the item dialog for goods cell localTT on the current page, and registers
    /// Push_Goods_Show_Descr as the back action first. It assumes TovarList and FullList were
    /// filled by the latest goods refresh for the same type and page.
    /// </summary>
    public void Goods_Show_Descr(int localTT)
    {
        ConfigPanel.Singleton.PushBackActionMobile(Push_Goods_Show_Descr);

        if (Goods_ShowType == 2)
        {
            // Catalog items come from FullList by absolute position, with a count of 0. The
            // describe area is cleared and then shows the town list instead of item parameters.
            Tovar tov = FullList[Goods_Page * 9 + localTT];
            int count = 0;
            ConfigPanel.TowIndex = TovarList[localTT];
            ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, tov, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, true, false, false, false, true, false, false, tov._Type, false, false, false, count, null, true, false);
            ConfigPanel.Singleton.DescribeParam_1.text = "";
            ConfigPanel.Singleton.DescribeParam_title.text = "";
            ConfigPanel.Singleton.Describe.text = FullListTownList[Goods_Page * 9 + localTT];
            // Drops the ", " left after the last town name.
            if (ConfigPanel.Singleton.Describe.text.EndsWith(", "))
            {
                ConfigPanel.Singleton.Describe.text = ConfigPanel.Singleton.Describe.text.Remove(ConfigPanel.Singleton.Describe.text.Length - 2);
            }
        }
        else
        {
            // TovarList holds an inventory slot here. The slot gives the product index, which
            // gives the item, and the slot's count is passed along.
            Tovar tov = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[TovarList[localTT]]];
            int count = profile.itemCount[TovarList[localTT]];
            ConfigPanel.TowIndex = TovarList[localTT];
            ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, tov, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, true, false, false, false, true, false, false, tov._Type, false, false, false, count, null, true, false);
        }
    }

    /// <summary>
    /// Relies on the next button or swipe being active only when another page exists.
    /// </summary>
    public void Goods_next_act()
    {
        Goods_Page++;
        Goods_refresh();
    }
    public void Goods_prev_act()
    {
        Goods_Page--;
        Goods_refresh();
    }
    /// <summary>
    /// Changing the category always restarts at the first page.
    /// </summary>
    public void Goods_category(int choose)
    {
        Goods_ShowType = choose;
        Goods_Page = 0;
        Goods_refresh();
    }

    /// <summary>
    /// Status_StatePoints, Status_StateName and Status_Progress are indexed by display row.
    /// Status_Flags is indexed by faction, and Task_refresh reuses it for quest icons.
    /// </summary>
    public GameObject Status;
    public Text[] Status_StatePoints;
    public Text[] Status_StateName;
    public Image[] Status_Flags;
    public Slider[] Status_Progress;
    /// <summary>
    /// Band colors by reputation: below -750 uses WARS, below -250 ENEM, below 0 NEUT, below 500
    /// FRND, and anything else ALAY.
    /// </summary>
    public Color Col_ALAY;
    public Color Col_FRND;
    public Color Col_NEUT;
    public Color Col_ENEM;
    public Color Col_WARS;
    /// <summary>
    /// Lists factions from the highest reputation with the player to the lowest. Each row w shows
    /// the next best faction not yet placed and moves that faction's flag onto the row. Faction
    /// index 1 is skipped both as a row and as a candidate.
    /// </summary>
    public void Status_Refresh()
    {
        SelectorDownMenu.transform.position = Btn_Frac.transform.position;
        int temp_val = -100000;
        int locG = -1;
        Task.SetActive(false);
        Legend.SetActive(false);
        Goods.SetActive(false);
        Status.SetActive(true);
        Statistic.SetActive(false);
        Task_describe.SetActive(false);

        // ChooseArr marks factions already placed in a row.
        bool[] ChooseArr = new bool[SavesManager.Fractions.count];
        for (int i = 0; i < SavesManager.Fractions.count; i++)
        {
            if (i == 1) continue;
            ChooseArr[i] = false;
        }


        // Selection sort: each row scans all factions for the best unplaced one. The start value
        // -800000 lies below any reputation that this display maps to a band.
        for (int w = 0; w < SavesManager.Fractions.count; w++)
        {
            if (w == 1) continue;
            temp_val = -800000;
            locG = -1;
            for (int x = 0; x < SavesManager.Fractions.count; x++)
            {
                if (x == 1) continue;
                // With >=, a tie goes to the later faction index.
                if (SavesManager.Fractions.fractionToPlayer[x] >= temp_val && !ChooseArr[x])
                {
                    temp_val = SavesManager.Fractions.fractionToPlayer[x];
                    locG = x;
                }
            }
            ChooseArr[locG] = true;
            if (locG == -1) locG = w;
            int REP_ok = SavesManager.Fractions.fractionToPlayer[locG];
            // Positive reputation gets an explicit plus sign, while zero and negative values print
            // as they are.
            if (SavesManager.Fractions.fractionToPlayer[locG] > 0)
            {
                Status_StatePoints[w].text = "+" + REP_ok.ToString();
            }
            else
            {
                Status_StatePoints[w].text = REP_ok.ToString();
            }
            Status_Progress[w].value = REP_ok;
            // The flag keeps a fixed x and follows the row's y with small downward offsets.
            Vector3 FlagPos = Status_StatePoints[w].transform.localPosition;
            FlagPos.x = -118.3f;
            FlagPos.y += -0.002f;
            Status_Flags[locG].transform.localPosition = FlagPos + new Vector3(0, -0.021f, 0);
            int Rep_IND = SavesManager.Fractions.fractionToPlayer[locG];
            if (Rep_IND < -750)
            {
                // Color.black is (0,0,0,1), so this scales the RGB by 0.334 and sets alpha to (a +
                // 2) * 0.334. Example: (0.9, 0.3, 0.3, 1) becomes about (0.30, 0.10, 0.10, 1.0), a
                // darker shade for the label.
                Status_StateName[w].color = (Col_WARS + Color.black * 2f) * 0.334f;
            }
            else
            if (Rep_IND < -250)
            {
                Status_StateName[w].color = (Col_ENEM + Color.black * 2f) * 0.334f;
            }
            else
            if (Rep_IND < 0)
            {
                Status_StateName[w].color = (Col_NEUT + Color.black * 2f) * 0.334f;
            }
            else
            if (Rep_IND < 500)
            {
                Status_StateName[w].color = (Col_FRND + Color.black * 2f) * 0.334f;
            }
            else
            {
                Status_StateName[w].color = (Col_ALAY + Color.black * 2f) * 0.334f;
            }

            // The bar's fill image (child 1's first child) uses the undarkened band color.
            Color colorX = Color.white;
            if (Rep_IND < -750)
            {
                colorX = Col_WARS;
            }
            else
            if (Rep_IND < -250)
            {
                colorX = Col_ENEM;
            }
            else
            if (Rep_IND < 0)
            {
                colorX = Col_NEUT;
            }
            else
            if (Rep_IND < 500)
            {
                colorX = Col_FRND;
            }
            else
            {
                colorX = Col_ALAY;
            }
            Status_Progress[w].transform.GetChild(1).GetChild(0).GetComponent<Image>().color = colorX;

            // The label text uses eight 250-wide bands, from frac_rate1 below -750 to frac_rate8
            // at 750 and above. Example: -300 gives frac_rate3 in ENEM colors.
            if (SavesManager.Fractions.fractionToPlayer[locG] < -750)
            {
                Status_StateName[w].text = H_Localization.GetTextLang("frac_rate1", "");
            }
            else
            if (SavesManager.Fractions.fractionToPlayer[locG] < -500)
            {
                Status_StateName[w].text = H_Localization.GetTextLang("frac_rate2", "");
            }
            else
            if (SavesManager.Fractions.fractionToPlayer[locG] < -250)
            {
                Status_StateName[w].text = H_Localization.GetTextLang("frac_rate3", "");
            }
            else
            if (SavesManager.Fractions.fractionToPlayer[locG] < 0)
            {
                Status_StateName[w].text = H_Localization.GetTextLang("frac_rate4", "");
            }
            else
            if (SavesManager.Fractions.fractionToPlayer[locG] < 250)
            {
                Status_StateName[w].text = H_Localization.GetTextLang("frac_rate5", "");
            }
            else
            if (SavesManager.Fractions.fractionToPlayer[locG] < 500)
            {
                Status_StateName[w].text = H_Localization.GetTextLang("frac_rate6", "");
            }
            else
            if (SavesManager.Fractions.fractionToPlayer[locG] < 750)
            {
                Status_StateName[w].text = H_Localization.GetTextLang("frac_rate7", "");
            }
            else
            {
                Status_StateName[w].text = H_Localization.GetTextLang("frac_rate8", "");
            }
        }
    }

    /// <summary>
    /// stats and profile are set by OnProfileLoaded. Statistic_Refresh, Recalc_Reputation and the
    /// goods views read them.
    /// </summary>
    public GameObject Statistic;
    public Text[] Statistic_Text;
    private SaveDataStatistics stats;
    private SaveDataProfile profile;

    /// <summary>
    /// Fills 15 fixed text slots from the statistics. Slot order must match the Statistic_Text
    /// array set up in the scene.
    /// </summary>
    public void Statistic_Refresh()
    {
        SelectorDownMenu.transform.position = Btn_Stat.transform.position;
        Task.SetActive(false);
        Legend.SetActive(false);
        Goods.SetActive(false);
        Status.SetActive(false);
        Statistic.SetActive(true);

        Statistic_Text[0].text = stats.distancePassed.Get().ToString();
        // The fog-of-war share is rounded to a whole percent.
        Statistic_Text[1].text = Mathf.RoundToInt(AreaDiscovered).ToString() + "%";
        Statistic_Text[2].text = stats.questsDone.Get().ToString();
        Statistic_Text[3].text = stats.legendsDone.Get().ToString();
        Statistic_Text[4].text = stats.totalGold.Get().ToString();
        Statistic_Text[5].text = stats.totalTrade.Get().ToString();

        Statistic_Text[6].text = stats.canonballsShoot.Get().ToString();
        // The miss percentage comes from the statistics object's own calculation.
        Statistic_Text[7].text = stats.CalculateStatMiss().ToString() + "%";
        Statistic_Text[8].text = stats.kills.Get().ToString();
        Statistic_Text[9].text = stats.lose.Get().ToString();

        Statistic_Text[10].text = stats.abordagesTotal.Get().ToString();
        Statistic_Text[11].text = stats.abordagesFailed.Get().ToString();
        Statistic_Text[12].text = stats.timesEscaped.Get().ToString();
        Statistic_Text[13].text = stats.towersDestroyed.Get().ToString();

        Statistic_Text[14].text = stats.monstersKilled.Get().ToString();
    }

    /// <summary>
    /// Five icons and percent labels, ordered hawk, ram, spider, rabbit, snake as filled by
    /// Recalc_Reputation.
    /// </summary>
    public Button[] ReputationICONS;
    public Text[] Reputation_Percent;
    public Text Reputation_Desc;
    public static NewEvent EveCurr;
    public HelpContentData HelpData;
    /// <summary>
    /// Static percentages, from 0 to 100, kept from the last Recalc_Reputation.
    /// </summary>
    public static int hawk = 0;
    public static int ram = 0;
    public static int spider = 0;
    public static int rabbit = 0;
    public static int snake = 0;

    /// <summary>
    /// Subscribes before anything reads the profile, so the references get filled when the profile
    /// loads.
    /// </summary>
    void Awake()
    {
        SavesManager.Subscribe(OnProfileLoaded);
        Task_show_on_map.gameObject.SetActive(false);
        singletone = this;
    }


    /// <summary>
    /// Shared by the quest and legend tabs. Whichever tab refreshed last decides which events the
    /// 10 row slots point to. Slots of hidden rows are not reset.
    /// </summary>
    private static NewEvent[] OnThisPage = new NewEvent[10];
    /// <summary>
    /// Catalog of purchasable items gathered from events. It stays for the life of the program and
    /// only grows.
    /// </summary>
    private static Tovar[] FullList = new Tovar[0];
    /// <summary>
    /// Per-catalog-entry localized town text, kept the same length as FullList.
    /// </summary>
    private static string[] FullListTownList = new string[0];
    /// <summary>
    /// Stored town index per catalog position, written and read only by Goods_refresh_mob here.
    /// </summary>
    public static int[] town_indexes = new int[0];
    /// <summary>
    /// Per visible goods cell: an inventory slot index for types 0 and 1, or an item system index
    /// for type 2.
    /// </summary>
    private static int[] TovarList = new int[9];
    /// <summary>
    /// Per visible goods cell town index, filled only by Goods_refresh_mob.
    /// </summary>
    private static int[] TownList = new int[9];
    /// <summary>
    /// Shows the title and body for reputation num from the keys "Rep_&lt;num&gt;_title" and
    /// "Rep_&lt;num&gt;". Braces become red rich-text tags, as in legend text.
    /// </summary>
    public void ShowDescribe(int num)
    {
        Reputation_Desc.text = H_Localization.GetTextLang("Rep_" + num.ToString() + "_title", "") + "\n" + H_Localization.GetTextLang("Rep_" + num.ToString(), "");
        string aboba4 = Reputation_Desc.text.Replace("{", "<color=#c90000>");
        aboba4 = aboba4.Replace("}", "</color>");
        Reputation_Desc.text = aboba4;
    }
    /// <summary>
    /// Computes five playstyle percentages from the statistics, each capped at 100, and sets the
    /// labels. An icon becomes clickable only at 100%. A zero denominator gives 0 instead of
    /// dividing.
    /// </summary>
    public void Recalc_Reputation()
    {
        // Share of far shots among cannonballs, times 4. Example: 50 far shots out of 1000
        // cannonballs gives 50 * 4 / 1000 * 100 = 20%.
        hawk = (int)stats.canonballsShoot != 0 ? Mathf.RoundToInt((int)stats.HAWK_far_shoot * 4.0f / (int)stats.canonballsShoot * 100.0f) : 0;
        hawk = hawk > 100 ? 100 : hawk;
        // Hits counted for ram against kills, times 3. Example: 10 hits over 60 kills gives 50%.
        ram = (int)stats.kills != 0 ? Mathf.RoundToInt((int)stats.RAM_hits * 3.0f / (int)stats.kills * 100.0f) : 0;
        ram = ram > 100 ? 100 : ram;
        // Both the spider and snake shares use cannonballs shot as the base, times 3.
        spider = (int)stats.canonballsShoot != 0 ? Mathf.RoundToInt((int)stats.SPIDER_knipp_canonb * 3.0f / (int)stats.canonballsShoot * 100.0f) : 0;
        spider = spider > 100 ? 100 : spider;
        // Escapes over kills, times 1.5 in total. Example: 2 escapes over 10 kills gives 2 * 3 /
        // 10 * 0.5 * 100 = 30%.
        rabbit = (int)stats.kills != 0 ? Mathf.RoundToInt((int)stats.timesEscaped * 3.0f / (int)stats.kills * 0.5f * 100.0f) : 0;        
        rabbit = rabbit > 100 ? 100 : rabbit;
        snake = (int)stats.canonballsShoot != 0 ? Mathf.RoundToInt((int)stats.SNAKE_pois_canonb * 3.0f / (int)stats.canonballsShoot * 100.0f) : 0;
        snake = snake > 100 ? 100 : snake;
        Reputation_Percent[0].text = hawk.ToString() + "%";
        Reputation_Percent[1].text = ram.ToString() + "%";
        Reputation_Percent[2].text = spider.ToString() + "%";
        Reputation_Percent[3].text = rabbit.ToString() + "%";
        Reputation_Percent[4].text = snake.ToString() + "%";
        // Each icon stays disabled until its percentage reaches the cap.
        ReputationICONS[0].interactable = hawk >= 100;
        ReputationICONS[1].interactable = ram >= 100;
        ReputationICONS[2].interactable = spider >= 100;
        ReputationICONS[3].interactable = rabbit >= 100;
        ReputationICONS[4].interactable = snake >= 100;
    }

    /// <summary>
    /// Callback from SavesManager. It caches the current profile and statistics for the views that
    /// need them.
    /// </summary>
    void OnProfileLoaded(object obj)
    {
        profile = SavesManager.Profile;
        stats = SavesManager.Statictics;
    }

    /// <summary>
    /// Switches the global map object on when this component starts.
    /// </summary>
    private void Start()
    {
        NewGlobalMap.singletone.gameObject.SetActive(true);
    }

    /// <summary>
    /// Removes the callback registered in Awake.
    /// </summary>
    void OnDestroy()
    {
        SavesManager.Unsubscribe(OnProfileLoaded);
    }

    private bool block_legends = false;
    /// <summary>
    /// Blocks further page turns until the pointer is pressed again, so one drag turns at most one
    /// page.
    /// </summary>
    private bool swiped = false;
    /// <summary>
    /// While the journal is open, turns pages with horizontal swipes on the tab that is showing.
    /// Only a page button that is currently active can fire, so page bounds follow the buttons.
    /// </summary>
    private void Update()
    {
        if (NEW_UI_aditional.singletne.UI_Journal.activeSelf)
        {
            // A new press re-arms the swipe.
            if(H_input.Down[0])
            {
                swiped = false;
            }
            // A swipe needs an x delta beyond 0.12 while |y| stays under 0.05. A positive x goes
            // to the next page and a negative x to the previous one.
            if(H_input.delta[0].x > 0.12f && Mathf.Abs(H_input.delta[0].y) < 0.05f && !swiped)
            {
                if (Task.activeSelf && Task_next.gameObject.activeSelf)
                {
                    Task_next_ACT();
                }
                if (Legend.activeSelf && Legend_next.gameObject.activeSelf)
                {
                    Legend_next_act();
                }
                if (Goods.activeSelf && Goods_next.gameObject.activeSelf)
                {
                    Goods_next_act();
                }
                swiped = true;
            }
            if (H_input.delta[0].x < -0.12f && Mathf.Abs(H_input.delta[0].y) < 0.05f && !swiped)
            {
                if (Task.activeSelf && Task_prev.gameObject.activeSelf)
                {
                    Task_prev_ACT();
                }
                if (Legend.activeSelf && Legend_prev.gameObject.activeSelf)
                {
                    Legend_prev_act();
                }
                if (Goods.activeSelf && Goods_prev.gameObject.activeSelf)
                {
                    Goods_prev_act();
                }
                swiped = true;
            }
        }
    }

    /// <summary>
    /// Stores the toggle state on the selected quest's event. It does nothing while no quest is
    /// selected.
    /// </summary>
    public void OnTaskShowOnMapValueChanged(bool isOn)
    {
        if(currentTaskIndex != -1)
        {
            OnThisPage[currentTaskIndex].ShowOnMap = isOn;
        }
    }
}
