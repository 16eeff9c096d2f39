/*
 * Runs a Unity UI panel that shows the crew stored in the save profile and lets the player change
 * it. The crew is kept as item counts: five ranks in each of the P, A and C groups, plus five
 * wounded ranks, all held in slot 0, with a second store at Events.InTown_SAVEINDEX used by the
 * tabern. Refresh reads these counts into icons, number labels, button visibility and shared
 * static totals. Click_MOVE_TEAM, GradeIt and HealIt each change counts through the profile's
 * Dec/Add calls and then call Refresh through the static singletone. Update slides the panel
 * between the tabern view (x 0) and the ship-only view (x 410). The profile field is null until
 * SavesManager reports a load or SetSpecialProfile runs, and every refresh method dereferences it.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One instance is expected per scene, because Awake overwrites the static singletone and the
/// static offsets and counters are shared by every instance.
/// </summary>
public class Team_managment_new : MonoBehaviour
{

    /// <summary>
    /// Each officer block is shown only when the profile holds at least one item of the matching
    /// officer slot type; see Refresh_Block_officerst_visiblity.
    /// </summary>
    public GameObject Offic_block_parus;
    public GameObject Offic_block_abord;
    public GameObject Offic_block_canon;
    /// <summary>
    /// Filled by Refresh as "team XP / required effect" for the P and C groups.
    /// </summary>
    public UnityEngine.UI.Text Effect_det_parus;
    public UnityEngine.UI.Text Effect_det_canon;

    /// <summary>
    /// OffsetX is the panel's current anchored x, and TargOffsetX is where Update is moving it. The
    /// value 0 is the tabern view and 410 is the ship-only view, and InTabern and InShip compare
    /// TargOffsetX against exactly these numbers.
    /// </summary>
    public static float OffsetX;
    public static float TargOffsetX;
    /// <summary>
    /// One-shot requests that any code may set. Update consumes them on its next frame: it resets
    /// the flag to false and sets TargOffsetX. If both are set in the same frame, SetShipOnly is
    /// applied last and wins.
    /// </summary>
    public static bool SetTabern;
    public static bool SetShipOnly;
    public GameObject TabernBG;
    public GameObject TabernBG_2;
    public GameObject TabernBG_3;
    /// <summary>
    /// Set in Awake to the instance that woke last. Move, grade and heal actions call Refresh
    /// through it rather than through this.
    /// </summary>
    public static Team_managment_new singletone;

    /// <summary>
    /// Summary labels written only by Refresh, except the XP and medicine labels. OnLanguageChanged
    /// also rewrites those, and each has a shadow copy given identical text.
    /// </summary>
    public UnityEngine.UI.Text ___info_team_all_count;
    public UnityEngine.UI.Text ___info_team_effect_1;
    public UnityEngine.UI.Text ___info_team_effect_3;
    public UnityEngine.UI.Text ___info_team_Strelok;
    public UnityEngine.UI.Text ___info_team_Reserve;
    public UnityEngine.UI.Text ___info_team_count_Wunded;
    public UnityEngine.UI.Text ___info_team_count_Wunded_title;
    public UnityEngine.UI.Text ___info_team_xp_have;    
    public UnityEngine.UI.Text ___info_team_xp_have_shadow;
    public UnityEngine.UI.Text ___info_team_medicine;    
    public UnityEngine.UI.Text ___info_team_medicine_shadow;
    /// <summary>
    /// Icon arrays indexed by rank minus one. team_paru, team_abor, team_case and team_wund hold
    /// five entries each for ranks 1–5. team_rest holds four entries for tabern ranks 2–5.
    /// team_hire holds three entries for P ranks 2–4 offered for sale. Every count_ or price_ array
    /// runs parallel to its icon array at the same index.
    /// </summary>
    public UnityEngine.UI.Image[] team_rest;
    public UnityEngine.UI.Image[] team_hire;
    public UnityEngine.UI.Image[] team_wund;
    public UnityEngine.UI.Image[] team_paru;
    public UnityEngine.UI.Image[] team_abor;
    public UnityEngine.UI.Image[] team_case;
    public GameObject hire_salag;
    public UnityEngine.UI.Text[] count_rest;
    public UnityEngine.UI.Text[] price_hire;
    public UnityEngine.UI.Text[] count_wund;
    public UnityEngine.UI.Text[] count_paru;
    public UnityEngine.UI.Text[] count_abor;
    public UnityEngine.UI.Text[] count_case;

    /// <summary>
    /// Popup with a slider and icon that ShowDragPricer fills and HideDraggingPricer hides.
    /// </summary>
    public GameObject DraggerPricer;
    public UnityEngine.UI.Slider Drag_Slider;
    public UnityEngine.UI.Text Drag_Count;
    public UnityEngine.UI.Image Drag_TovIcon;
    public Sprite PiastresPriceIcon;
    /// <summary>
    /// Null until OnProfileLoaded or SetSpecialProfile assigns it. Refresh, RefreshTabern and every
    /// action method read it without a null check.
    /// </summary>
    private SaveDataProfile profile;

    public SaveDataProfile Profile
    {
        get { return profile; }
    }

    // Flag for lock swipe screens
    public bool lock_swipe;

    /// <summary>
    /// The slider moves to a weighted mix of three parts CountFloat to one part Count. For example,
    /// CountFloat 8 and Count 4 give (24 + 4) / 4 = 7, and Unity's Slider clamps the result to
    /// maxValue, which is limitDrag. The label always shows the integer Count. The icon is set only
    /// when the popup was hidden, so repeated calls while it stays open keep the first item's icon.
    /// </summary>
    public void ShowDragPricer(float CountFloat, int Count, Tovar TovarLink, Sprite TovSprite, int limitDrag)
    {
        Drag_Slider.maxValue = limitDrag;
        Drag_Slider.direction = Slider.Direction.LeftToRight;
        Drag_Slider.value = ((CountFloat * 3.0f) + ((float)Count)) / 4.0f;

        Drag_Count.text = Count.ToString();
        if (DraggerPricer.activeSelf == false)
        {
            Drag_TovIcon.gameObject.SetActive(true);
            Drag_TovIcon.sprite = ConfigPanel.GetIconTovar(TovarLink);
        }
        DraggerPricer.SetActive(true);
    }

    public void HideDraggingPricer()
    {
        DraggerPricer.SetActive(false);
    }

    /// <summary>
    /// Per-group totals rebuilt by every Refresh. cnt_summ counts all four groups, wounded
    /// included. Click_MOVE_TEAM reads it to find free slots, so it reflects the state of the last
    /// Refresh.
    /// </summary>
    private int cnt_prs;
    private int cnt_abr;
    private int cnt_can;
    public static int cnt_wun;
    public static int cnt_summ;

    /// <summary>
    /// Twelve buttons that line up with GradeIt's index: 0–3 are P ranks 1–4, 4–7 are A ranks 1–4
    /// and 8–11 are C ranks 1–4. Rank 5 has no grade button.
    /// </summary>
    public GameObject[] GradeButtons;

    /// <summary>
    /// Entry k is the button for Click_MOVE_TEAM(k + 1), covering moves 1–23. Refresh shows each
    /// one only when its source group has members, and the tabern moves 21–23 also need the town
    /// tabern service.
    /// </summary>
    public GameObject[] MoveBtns;

    /// <summary>
    /// Each copy needs a flyAnim component, with an Image in Myself, and a RectTransform, because
    /// Click_MOVE_TEAM sets both right after instantiating it.
    /// </summary>
    public GameObject FlyPrefab;

    public GameObject HealButton;

    /// <summary>
    /// Clicked move order button
    /// </summary>
    /// <param name="f"></param>
    public void Click_MOVE_TEAM(int f)
    {
        // sys_from and sys_to are item SysIndex values, with -1 meaning none.
        // target_pars_abord_case is a route code used for both the transfer and the animation.
        // Codes 0–4 are A→P, 5–9 are P→A, 10–14 are C→A, 15–19 are A→C, 20 is ship→tabern and 23
        // is tabern→ship. An f outside 1–27 leaves all three at -1, so only the final Refresh
        // runs.
        int sys_from = -1;
        int sys_to = -1;
        int target_pars_abord_case = -1;

        // Free slots come from the last Refresh total. For example, __TeamMAX 20 and cnt_summ 20
        // give 0. For f 24–27 the message is shown and execution continues, but those cases then
        // skip their body on their own free_slot check, so nothing moves.
        int free_slot = ConfigPanel.__TeamMAX - cnt_summ;
        if (free_slot <= 0 && f >= 24 && f <= 27)
        {
            H_Message.ShowMessage("full_team", "ok");
        }

        switch (f)
        {
            // Moves 1–5 take one member of rank f from A to P, keeping the rank. The route code is
            // f - 1, which the animation below uses to pick icon index f - 1.
            case 1:
                {
                    sys_from = TowarListLoad.TEAM_rank_A1._SysIndex;
                    target_pars_abord_case = 0;
                    sys_to = TowarListLoad.TEAM_rank_P1._SysIndex;
                    break;
                }
            case 2:
                {
                    sys_from = TowarListLoad.TEAM_rank_A2._SysIndex;
                    target_pars_abord_case = 1;
                    sys_to = TowarListLoad.TEAM_rank_P2._SysIndex;
                    break;
                }
            case 3:
                {
                    sys_from = TowarListLoad.TEAM_rank_A3._SysIndex;
                    target_pars_abord_case = 2;
                    sys_to = TowarListLoad.TEAM_rank_P3._SysIndex;
                    break;
                }
            case 4:
                {
                    sys_from = TowarListLoad.TEAM_rank_A4._SysIndex;
                    target_pars_abord_case = 3;
                    sys_to = TowarListLoad.TEAM_rank_P4._SysIndex;
                    break;
                }
            case 5:
                {
                    sys_from = TowarListLoad.TEAM_rank_A5._SysIndex;
                    target_pars_abord_case = 4;
                    sys_to = TowarListLoad.TEAM_rank_P5._SysIndex;
                    break;
                }
            // Moves 6–10 do the reverse, taking one member from P to A of rank f - 5.
            case 6:
                {
                    sys_from = TowarListLoad.TEAM_rank_P1._SysIndex;
                    target_pars_abord_case = 5;
                    sys_to = TowarListLoad.TEAM_rank_A1._SysIndex;
                    break;
                }
            case 7:
                {
                    sys_from = TowarListLoad.TEAM_rank_P2._SysIndex;
                    target_pars_abord_case = 6;
                    sys_to = TowarListLoad.TEAM_rank_A2._SysIndex;
                    break;
                }
            case 8:
                {
                    sys_from = TowarListLoad.TEAM_rank_P3._SysIndex;
                    target_pars_abord_case = 7;
                    sys_to = TowarListLoad.TEAM_rank_A3._SysIndex;
                    break;
                }
            case 9:
                {
                    sys_from = TowarListLoad.TEAM_rank_P4._SysIndex;
                    target_pars_abord_case = 8;
                    sys_to = TowarListLoad.TEAM_rank_A4._SysIndex;
                    break;
                }
            case 10:
                {
                    sys_from = TowarListLoad.TEAM_rank_P5._SysIndex;
                    target_pars_abord_case = 9;
                    sys_to = TowarListLoad.TEAM_rank_A5._SysIndex;
                    break;
                }
            // Moves 11–15 take one member from C to A. Moves 16–20 below take one from A to C.
            case 11:
                {
                    sys_from = TowarListLoad.TEAM_rank_C1._SysIndex;
                    target_pars_abord_case = 10;
                    sys_to = TowarListLoad.TEAM_rank_A1._SysIndex;
                    break;
                }
            case 12:
                {
                    sys_from = TowarListLoad.TEAM_rank_C2._SysIndex;
                    target_pars_abord_case = 11;
                    sys_to = TowarListLoad.TEAM_rank_A2._SysIndex;
                    break;
                }
            case 13:
                {
                    sys_from = TowarListLoad.TEAM_rank_C3._SysIndex;
                    target_pars_abord_case = 12;
                    sys_to = TowarListLoad.TEAM_rank_A3._SysIndex;
                    break;
                }
            case 14:
                {
                    sys_from = TowarListLoad.TEAM_rank_C4._SysIndex;
                    target_pars_abord_case = 13;
                    sys_to = TowarListLoad.TEAM_rank_A4._SysIndex;
                    break;
                }
            case 15:
                {
                    sys_from = TowarListLoad.TEAM_rank_C5._SysIndex;
                    target_pars_abord_case = 14;
                    sys_to = TowarListLoad.TEAM_rank_A5._SysIndex;
                    break;
                }
            case 16:
                {
                    sys_from = TowarListLoad.TEAM_rank_A1._SysIndex;
                    target_pars_abord_case = 15;
                    sys_to = TowarListLoad.TEAM_rank_C1._SysIndex;
                    break;
                }
            case 17:
                {
                    sys_from = TowarListLoad.TEAM_rank_A2._SysIndex;
                    target_pars_abord_case = 16;
                    sys_to = TowarListLoad.TEAM_rank_C2._SysIndex;
                    break;
                }
            case 18:
                {
                    sys_from = TowarListLoad.TEAM_rank_A3._SysIndex;
                    target_pars_abord_case = 17;
                    sys_to = TowarListLoad.TEAM_rank_C3._SysIndex;
                    break;
                }
            case 19:
                {
                    sys_from = TowarListLoad.TEAM_rank_A4._SysIndex;
                    target_pars_abord_case = 18;
                    sys_to = TowarListLoad.TEAM_rank_C4._SysIndex;
                    break;
                }
            case 20:
                {
                    sys_from = TowarListLoad.TEAM_rank_A5._SysIndex;
                    target_pars_abord_case = 19;
                    sys_to = TowarListLoad.TEAM_rank_C5._SysIndex;
                    break;
                }
            // Move 21 sends one P member to the tabern and keeps the same item on both sides. The
            // lowest rank with a slot-0 count above zero is chosen first: with P1 = 0 and P2 = 3,
            // a P2 member leaves.
            case 21:
                {
                    if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 0) > 0)
                    {
                        sys_from = TowarListLoad.TEAM_rank_P1._SysIndex;
                    }
                    else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0) > 0)
                    {
                        sys_from = TowarListLoad.TEAM_rank_P2._SysIndex;
                    }
                    else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 0) > 0)
                    {
                        sys_from = TowarListLoad.TEAM_rank_P3._SysIndex;
                    }
                    else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 0) > 0)
                    {
                        sys_from = TowarListLoad.TEAM_rank_P4._SysIndex;
                    }
                    else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 0) > 0)
                    {
                        sys_from = TowarListLoad.TEAM_rank_P5._SysIndex;
                    }
                    target_pars_abord_case = 20;
                    sys_to = sys_from;
                    break;
                }
            // Move 22 works like move 21 but for the A group, again lowest rank first.
            case 22:
                {
                    if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 0) > 0)
                    {
                        sys_from = TowarListLoad.TEAM_rank_A1._SysIndex;
                    }
                    else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0) > 0)
                    {
                        sys_from = TowarListLoad.TEAM_rank_A2._SysIndex;
                    }
                    else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 0) > 0)
                    {
                        sys_from = TowarListLoad.TEAM_rank_A3._SysIndex;
                    }
                    else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, 0) > 0)
                    {
                        sys_from = TowarListLoad.TEAM_rank_A4._SysIndex;
                    }
                    else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 0) > 0)
                    {
                        sys_from = TowarListLoad.TEAM_rank_A5._SysIndex;
                    }
                    target_pars_abord_case = 20;
                    sys_to = sys_from;
                    break;
                }
            // Move 23 works like move 21 but for the C group.
            case 23:
                {
                    if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 0) > 0)
                    {
                        sys_from = TowarListLoad.TEAM_rank_C1._SysIndex;
                    }
                    else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0) > 0)
                    {
                        sys_from = TowarListLoad.TEAM_rank_C2._SysIndex;
                    }
                    else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 0) > 0)
                    {
                        sys_from = TowarListLoad.TEAM_rank_C3._SysIndex;
                    }
                    else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 0) > 0)
                    {
                        sys_from = TowarListLoad.TEAM_rank_C4._SysIndex;
                    }
                    else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 0) > 0)
                    {
                        sys_from = TowarListLoad.TEAM_rank_C5._SysIndex;
                    }
                    target_pars_abord_case = 20;
                    sys_to = sys_from;
                    break;
                }
            // Moves 24–27 bring one rank 2–5 member back from the tabern store, preferring A, then
            // C, then P. The member always arrives as A of that rank. For example, tabern A2 = 0
            // and C2 = 1 with f = 24 turn one C2 in the tabern into one A2 on the ship. Rank 1 has
            // no return move.
            case 24:
                {
                    if (free_slot > 0)
                    {
                        target_pars_abord_case = 23;

                        if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, Events.InTown_SAVEINDEX) > 0)
                        {
                            sys_from = TowarListLoad.TEAM_rank_A2._SysIndex;
                        }
                        else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, Events.InTown_SAVEINDEX) > 0)
                        {
                            sys_from = TowarListLoad.TEAM_rank_C2._SysIndex;
                        }
                        else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, Events.InTown_SAVEINDEX) > 0)
                        {
                            sys_from = TowarListLoad.TEAM_rank_P2._SysIndex;
                        }

                        sys_to = TowarListLoad.TEAM_rank_A2._SysIndex;
                    }
                    break;
                }
            case 25:
                {
                    if (free_slot > 0)
                    {
                        target_pars_abord_case = 23;

                        if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, Events.InTown_SAVEINDEX) > 0)
                        {
                            sys_from = TowarListLoad.TEAM_rank_A3._SysIndex;
                        }
                        else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, Events.InTown_SAVEINDEX) > 0)
                        {
                            sys_from = TowarListLoad.TEAM_rank_C3._SysIndex;
                        }
                        else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, Events.InTown_SAVEINDEX) > 0)
                        {
                            sys_from = TowarListLoad.TEAM_rank_P3._SysIndex;
                        }

                        sys_to = TowarListLoad.TEAM_rank_A3._SysIndex;
                    }
                    break;
                }
            case 26:
                {
                    if (free_slot > 0)
                    {
                        target_pars_abord_case = 23;

                        if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, Events.InTown_SAVEINDEX) > 0)
                        {
                            sys_from = TowarListLoad.TEAM_rank_A4._SysIndex;
                        }
                        else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, Events.InTown_SAVEINDEX) > 0)
                        {
                            sys_from = TowarListLoad.TEAM_rank_C4._SysIndex;
                        }
                        else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, Events.InTown_SAVEINDEX) > 0)
                        {
                            sys_from = TowarListLoad.TEAM_rank_P4._SysIndex;
                        }

                        sys_to = TowarListLoad.TEAM_rank_A4._SysIndex;
                    }
                    break;
                }
            case 27:
                {
                    if (free_slot > 0)
                    {
                        target_pars_abord_case = 23;

                        if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, Events.InTown_SAVEINDEX) > 0)
                        {
                            sys_from = TowarListLoad.TEAM_rank_A5._SysIndex;
                        }
                        else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, Events.InTown_SAVEINDEX) > 0)
                        {
                            sys_from = TowarListLoad.TEAM_rank_C5._SysIndex;
                        }
                        else if (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, Events.InTown_SAVEINDEX) > 0)
                        {
                            sys_from = TowarListLoad.TEAM_rank_P5._SysIndex;
                        }

                        sys_to = TowarListLoad.TEAM_rank_A5._SysIndex;
                    }
                    break;
                }
            default:
                {
                    break;
                }
        }



        // The transfer direction follows the route. Code 23 takes from the tabern store and adds
        // to slot 0. Codes 20–22 take from slot 0 and add to the tabern, though the cases above
        // only produce 20. Every other route moves within slot 0, and runs only when at least one
        // index was set.
        if (target_pars_abord_case == 23)
        {
            profile.DecTowarUNIVERSAL(sys_from, 1, Events.InTown_SAVEINDEX);
            profile.AddTovarUNIVERSAL(sys_to, 1, 0, false);
        }
        else if (target_pars_abord_case == 20 || target_pars_abord_case == 21 || target_pars_abord_case == 22)
        {
            profile.DecTowarUNIVERSAL(sys_from, 1, 0);
            profile.AddTovarUNIVERSAL(sys_to, 1, Events.InTown_SAVEINDEX, false);
        }
        else if (sys_from != -1 || sys_to != -1)
        {
            profile.DecTowarUNIVERSAL(sys_from, 1, 0);
            profile.AddTovarUNIVERSAL(sys_to, 1, 0, false);
        }

        // The animation spawns two flying copies at the source icon, both aimed at the destination
        // icon. The first carries the source sprite. The second is marked InvertAlpha, starts
        // fully transparent because Color.white * 0f zeroes every channel, and carries the
        // destination sprite. Icon positions are read here, before Refresh changes which icons are
        // active.
        if (target_pars_abord_case >= 0 && target_pars_abord_case <= 4)
        {
            GameObject FlyTov = Instantiate(
                FlyPrefab,
                team_abor[target_pars_abord_case].transform.position,
                team_abor[target_pars_abord_case].transform.rotation,
                team_abor[target_pars_abord_case].transform.parent
                );

            FlyTov.GetComponent<flyAnim>().To = team_paru[target_pars_abord_case].transform.position;
            FlyTov.GetComponent<flyAnim>().Myself.sprite = team_abor[target_pars_abord_case].sprite;
            FlyTov.GetComponent<RectTransform>().sizeDelta = team_abor[target_pars_abord_case].GetComponent<RectTransform>().sizeDelta;

            GameObject FlyTovInvert = Instantiate(
                FlyPrefab,
                FlyTov.transform.position,
                FlyTov.transform.rotation,
                FlyTov.transform.parent
                );

            FlyTovInvert.GetComponent<flyAnim>().To = team_paru[target_pars_abord_case].transform.position;
            FlyTovInvert.GetComponent<flyAnim>().InvertAlpha = true;
            FlyTovInvert.GetComponent<flyAnim>().Myself.sprite = team_paru[target_pars_abord_case].sprite;
            FlyTovInvert.GetComponent<flyAnim>().Myself.color = Color.white * 0f;
            FlyTovInvert.GetComponent<RectTransform>().sizeDelta = team_paru[target_pars_abord_case].GetComponent<RectTransform>().sizeDelta;
        }
        else if (target_pars_abord_case >= 5 && target_pars_abord_case <= 9)
        {
            // Route codes 5–9 map back to icon index 0–4. For example, f = 8 gives route 7, then i
            // = 2, which is the rank-3 icons.
            int i = target_pars_abord_case - 5;

            GameObject FlyTov = Instantiate(
                FlyPrefab,
                team_paru[i].transform.position,
                team_paru[i].transform.rotation,
                team_paru[i].transform.parent
                );

            FlyTov.GetComponent<flyAnim>().To = team_abor[i].transform.position;
            FlyTov.GetComponent<flyAnim>().Myself.sprite = team_paru[i].sprite;
            FlyTov.GetComponent<RectTransform>().sizeDelta = team_paru[i].GetComponent<RectTransform>().sizeDelta;

            GameObject FlyTovInvert = Instantiate(
                FlyPrefab,
                FlyTov.transform.position,
                FlyTov.transform.rotation,
                FlyTov.transform.parent
                );

            FlyTovInvert.GetComponent<flyAnim>().To = team_abor[i].transform.position;
            FlyTovInvert.GetComponent<flyAnim>().InvertAlpha = true;
            FlyTovInvert.GetComponent<flyAnim>().Myself.sprite = team_abor[i].sprite;
            FlyTovInvert.GetComponent<flyAnim>().Myself.color = Color.white * 0f;
            FlyTovInvert.GetComponent<RectTransform>().sizeDelta = team_abor[i].GetComponent<RectTransform>().sizeDelta;
        }
        else if (target_pars_abord_case >= 10 && target_pars_abord_case <= 14)
        {
            // Route codes 10–14 fly from the C icon to the A icon of the same rank index.
            int i = target_pars_abord_case - 10;

            GameObject FlyTov = Instantiate(
                FlyPrefab,
                team_case[i].transform.position,
                team_case[i].transform.rotation,
                team_case[i].transform.parent
                );

            FlyTov.GetComponent<flyAnim>().To = team_abor[i].transform.position;
            FlyTov.GetComponent<flyAnim>().Myself.sprite = team_case[i].sprite;
            FlyTov.GetComponent<RectTransform>().sizeDelta = team_case[i].GetComponent<RectTransform>().sizeDelta;

            GameObject FlyTovInvert = Instantiate(
                FlyPrefab,
                FlyTov.transform.position,
                FlyTov.transform.rotation,
                FlyTov.transform.parent
                );

            FlyTovInvert.GetComponent<flyAnim>().To = team_abor[i].transform.position;
            FlyTovInvert.GetComponent<flyAnim>().InvertAlpha = true;
            FlyTovInvert.GetComponent<flyAnim>().Myself.sprite = team_abor[i].sprite;
            FlyTovInvert.GetComponent<flyAnim>().Myself.color = Color.white * 0f;
            FlyTovInvert.GetComponent<RectTransform>().sizeDelta = team_abor[i].GetComponent<RectTransform>().sizeDelta;
        }
        else if (target_pars_abord_case >= 15 && target_pars_abord_case <= 19)
        {
            // Route codes 15–19 fly from the A icon to the C icon, the mirror of the branch above.
            int i = target_pars_abord_case - 15;

            GameObject FlyTov = Instantiate(
                FlyPrefab,
                team_abor[i].transform.position,
                team_abor[i].transform.rotation,
                team_abor[i].transform.parent
                );

            FlyTov.GetComponent<flyAnim>().To = team_case[i].transform.position;
            FlyTov.GetComponent<flyAnim>().Myself.sprite = team_abor[i].sprite;
            FlyTov.GetComponent<RectTransform>().sizeDelta = team_abor[i].GetComponent<RectTransform>().sizeDelta;

            GameObject FlyTovInvert = Instantiate(
                FlyPrefab,
                FlyTov.transform.position,
                FlyTov.transform.rotation,
                FlyTov.transform.parent
                );

            FlyTovInvert.GetComponent<flyAnim>().To = team_case[i].transform.position;
            FlyTovInvert.GetComponent<flyAnim>().InvertAlpha = true;
            FlyTovInvert.GetComponent<flyAnim>().Myself.sprite = team_case[i].sprite;
            FlyTovInvert.GetComponent<flyAnim>().Myself.color = Color.white * 0f;
            FlyTovInvert.GetComponent<RectTransform>().sizeDelta = team_case[i].GetComponent<RectTransform>().sizeDelta;
        }

        // Routes 20 and up touch the tabern store, so its counts are redrawn as well. Routes 0–19
        // change only slot 0.
        if (target_pars_abord_case >= 20)
        {
            Team_managment_new.singletone.RefreshTabern();
        }

        Team_managment_new.singletone.Refresh();
    }

    /// <summary>
    /// Promotes one member of a P, A or C rank to the next rank by spending XP points. The index
    /// follows GradeButtons, and the cost is the source rank: index 4 costs 1 and index 6 costs 3.
    /// No XP check happens here, because Refresh already shows a button only when the points cover
    /// its cost.
    /// </summary>
    public void GradeIt(int index)
    {
        int xp = 1;
        if (index == 1 || index == 5 || index == 9)
        {
            xp = 2;
        }
        if (index == 2 || index == 6 || index == 10)
        {
            xp = 3;
        }
        if (index == 3 || index == 7 || index == 11)
        {
            xp = 4;
        }
        profile.ChangeXpPoints(-xp);

        // For example, index 6 gives A4 here, and the Dec below removes one A3.
        int to_idx = -1;
        if (index == 0)
        {
            to_idx = TowarListLoad.TEAM_rank_P2._SysIndex;
        }
        else if (index == 1)
        {
            to_idx = TowarListLoad.TEAM_rank_P3._SysIndex;
        }
        else if (index == 2)
        {
            to_idx = TowarListLoad.TEAM_rank_P4._SysIndex;
        }
        else if (index == 3)
        {
            to_idx = TowarListLoad.TEAM_rank_P5._SysIndex;
        }
        else if (index == 4)
        {
            to_idx = TowarListLoad.TEAM_rank_A2._SysIndex;
        }
        else if (index == 5)
        {
            to_idx = TowarListLoad.TEAM_rank_A3._SysIndex;
        }
        else if (index == 6)
        {
            to_idx = TowarListLoad.TEAM_rank_A4._SysIndex;
        }
        else if (index == 7)
        {
            to_idx = TowarListLoad.TEAM_rank_A5._SysIndex;
        }
        else if (index == 8)
        {
            to_idx = TowarListLoad.TEAM_rank_C2._SysIndex;
        }
        else if (index == 9)
        {
            to_idx = TowarListLoad.TEAM_rank_C3._SysIndex;
        }
        else if (index == 10)
        {
            to_idx = TowarListLoad.TEAM_rank_C4._SysIndex;
        }
        else if (index == 11)
        {
            to_idx = TowarListLoad.TEAM_rank_C5._SysIndex;
        }

        // The added item comes first, then one is removed from the item whose SysIndex is one
        // below the target. This hits the source rank only while each group's rank items have
        // consecutive SysIndex values. For an index outside 0–11, to_idx stays -1 and both calls
        // receive -1 and -2.
        profile.AddTovarUNIVERSAL(to_idx, 1, 0, false);
        profile.DecTowarUNIVERSAL(to_idx - 1, 1, 0);
        singletone.Refresh();
    }

    /// <summary>
    /// Heals one wounded member of the highest rank whose icon is active. It reads UI state, so
    /// Refresh must have run since the counts last changed. The healed member goes back to a
    /// rank-matched P, A or C group, chosen from the ship's effect values. One medicine item, the
    /// first price item of TEAM_rank_Wund1, is consumed, and a "-1" notice and a sound follow.
    /// </summary>
    public void HealIt()
    {
        int sys_from = -1;
        int sys_wund = -1;
        if (team_wund[4].gameObject.activeSelf)
        {
            sys_from = TowarListLoad.TEAM_rank_Wund5._SysIndex;
            sys_wund = 5;
        }
        else if (team_wund[3].gameObject.activeSelf)
        {
            sys_from = TowarListLoad.TEAM_rank_Wund4._SysIndex;
            sys_wund = 4;
        }
        else if (team_wund[2].gameObject.activeSelf)
        {
            sys_from = TowarListLoad.TEAM_rank_Wund3._SysIndex;
            sys_wund = 3;
        }
        else if (team_wund[1].gameObject.activeSelf)
        {
            sys_from = TowarListLoad.TEAM_rank_Wund2._SysIndex;
            sys_wund = 2;
        }
        else if (team_wund[0].gameObject.activeSelf)
        {
            sys_from = TowarListLoad.TEAM_rank_Wund1._SysIndex;
            sys_wund = 1;
        }

        int sys_to = -1;
        bool if_pars = false;
        bool if_case = true;
        bool if_abord = false;
        // xp_min starts at 1000 and ends as the lowest of Efective_Parus and Efective_Case that is
        // at least 0.01. When the Team_Abordage count is 1–4, it is replaced by 70 (0.7f * 100f).
        float xp_min = 1000.0f;

        int abord_count = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);

        if (ConfigPanel.Efective_Parus < xp_min && ConfigPanel.Efective_Parus >= 0.01f)
        {
            xp_min = ConfigPanel.Efective_Parus;
        }
        if (ConfigPanel.Efective_Case < xp_min && ConfigPanel.Efective_Case >= 0.01f)
        {
            xp_min = ConfigPanel.Efective_Case;
        }
        if (abord_count < 5 && abord_count >= 1) xp_min = 0.7f * 100f;

        // The comparisons below choose the group. A P value equal to xp_min goes to P, so P wins a
        // tie. Otherwise C wins if it matches. A value of 70 sends the member to A. For example, P
        // 0.8, C 0.5 and 6 boarding items give C. The same values with 3 boarding items give A. If
        // neither value reaches 0.01 and A is not forced, nothing matches and the initial if_case
        // = true sends the member to C.
        if (ConfigPanel.Efective_Parus == xp_min)
        {
            if_abord = false;
            if_pars = true;
            if_case = false;
        }
        else if (ConfigPanel.Efective_Case == xp_min)
        {
            if_abord = false;
            if_pars = false;
            if_case = true;
        }
        else if ((0.7f * 100f) == xp_min)
        {
            if_abord = true;
            if_pars = false;
            if_case = false;
        }

        if (if_abord == true)
        {
            if (sys_wund == 1) { sys_to = TowarListLoad.TEAM_rank_A1._SysIndex; }
            if (sys_wund == 2) { sys_to = TowarListLoad.TEAM_rank_A2._SysIndex; }
            if (sys_wund == 3) { sys_to = TowarListLoad.TEAM_rank_A3._SysIndex; }
            if (sys_wund == 4) { sys_to = TowarListLoad.TEAM_rank_A4._SysIndex; }
            if (sys_wund == 5) { sys_to = TowarListLoad.TEAM_rank_A5._SysIndex; }
        }
        else if (if_pars == true)
        {
            if (sys_wund == 1) { sys_to = TowarListLoad.TEAM_rank_P1._SysIndex; }
            if (sys_wund == 2) { sys_to = TowarListLoad.TEAM_rank_P2._SysIndex; }
            if (sys_wund == 3) { sys_to = TowarListLoad.TEAM_rank_P3._SysIndex; }
            if (sys_wund == 4) { sys_to = TowarListLoad.TEAM_rank_P4._SysIndex; }
            if (sys_wund == 5) { sys_to = TowarListLoad.TEAM_rank_P5._SysIndex; }
        }
        else if (if_case == true)
        {
            if (sys_wund == 1) { sys_to = TowarListLoad.TEAM_rank_C1._SysIndex; }
            if (sys_wund == 2) { sys_to = TowarListLoad.TEAM_rank_C2._SysIndex; }
            if (sys_wund == 3) { sys_to = TowarListLoad.TEAM_rank_C3._SysIndex; }
            if (sys_wund == 4) { sys_to = TowarListLoad.TEAM_rank_C4._SysIndex; }
            if (sys_wund == 5) { sys_to = TowarListLoad.TEAM_rank_C5._SysIndex; }
        }

        // The destination gets one member, the chosen wounded item loses one and one medicine item
        // is consumed, all in slot 0.
        profile.AddTovarUNIVERSAL(sys_to, 1, 0, false, false);
        profile.DecTowarUNIVERSAL(sys_from, 1, 0);
        profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex, 1, 0);
        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]), 3.7f, false, "-1");
        singletone.Refresh();
        H_Sound_Music.PlayClipAt(ConfigPanel.Singleton.BuySound, Vector3.zero, 0.6f, 3f, 25);
    }

    /// <summary>
    /// Rebuilds every crew display from the profile's slot-0 counts. It also recomputes the static
    /// totals, recalculates ship parameters and writes the effect and gunner labels. Every action
    /// in this class ends with it.
    /// </summary>
    public void Refresh()
    {
        int[] tmp_parus = new int[5];
        tmp_parus[0] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 0);
        tmp_parus[1] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0);
        tmp_parus[2] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 0);
        tmp_parus[3] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 0);
        tmp_parus[4] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 0);
        cnt_prs = 0;

        int[] tmp_abord = new int[5];
        tmp_abord[0] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 0);
        tmp_abord[1] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0);
        tmp_abord[2] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 0);
        tmp_abord[3] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, 0);
        tmp_abord[4] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 0);
        cnt_abr = 0;

        int[] tmp_case = new int[5];
        tmp_case[0] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 0);
        tmp_case[1] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0);
        tmp_case[2] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 0);
        tmp_case[3] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 0);
        tmp_case[4] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 0);
        cnt_can = 0;

        int[] tmp_wund = new int[5];
        tmp_wund[0] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, 0);
        tmp_wund[1] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, 0);
        tmp_wund[2] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, 0);
        tmp_wund[3] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, 0);
        tmp_wund[4] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, 0);
        cnt_wun = 0;

        // Each Dragable icon is re-linked to its rank item on every Refresh, so dragging always
        // refers to the matching Tovar whatever the scene had assigned.
        team_abor[0].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A1;
        team_abor[1].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A2;
        team_abor[2].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A3;
        team_abor[3].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A4;
        team_abor[4].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A5;

        team_case[0].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_C1;
        team_case[1].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_C2;
        team_case[2].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_C3;
        team_case[3].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_C4;
        team_case[4].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_C5;

        team_paru[0].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_P1;
        team_paru[1].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_P2;
        team_paru[2].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_P3;
        team_paru[3].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_P4;
        team_paru[4].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_P5;
                
        // A count of zero or below hides both the icon and its label, and the label text is
        // written either way. The running sums feed cnt_summ further down.
        for (int i = 0; i < 5; i++)
        {
            cnt_prs += tmp_parus[i];
            team_paru[i].gameObject.SetActive(!(tmp_parus[i] <= 0));
            count_paru[i].gameObject.SetActive(!(tmp_parus[i] <= 0));
            count_paru[i].text = tmp_parus[i].ToString();
            cnt_abr += tmp_abord[i];
            team_abor[i].gameObject.SetActive(!(tmp_abord[i] <= 0));
            count_abor[i].gameObject.SetActive(!(tmp_abord[i] <= 0));
            count_abor[i].text = tmp_abord[i].ToString();
            cnt_can += tmp_case[i];
            team_case[i].gameObject.SetActive(!(tmp_case[i] <= 0));
            count_case[i].gameObject.SetActive(!(tmp_case[i] <= 0));
            count_case[i].text = tmp_case[i].ToString();
            cnt_wun += tmp_wund[i];
            team_wund[i].gameObject.SetActive(!(tmp_wund[i] <= 0));
            count_wund[i].gameObject.SetActive(!(tmp_wund[i] <= 0));
            count_wund[i].text = tmp_wund[i].ToString();
        }

        // A grade button needs its rank icon visible and XP points of at least its cost, which is
        // the rank number: rank 1 needs 1 point and rank 4 needs 4.
        int pnts = profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, 0);
        GradeButtons[0].SetActive(team_paru[0].gameObject.activeSelf && !(pnts < 1));
        GradeButtons[1].SetActive(team_paru[1].gameObject.activeSelf && !(pnts < 2));
        GradeButtons[2].SetActive(team_paru[2].gameObject.activeSelf && !(pnts < 3));
        GradeButtons[3].SetActive(team_paru[3].gameObject.activeSelf && !(pnts < 4));
        GradeButtons[4].SetActive(team_abor[0].gameObject.activeSelf && !(pnts < 1));
        GradeButtons[5].SetActive(team_abor[1].gameObject.activeSelf && !(pnts < 2));
        GradeButtons[6].SetActive(team_abor[2].gameObject.activeSelf && !(pnts < 3));
        GradeButtons[7].SetActive(team_abor[3].gameObject.activeSelf && !(pnts < 4));
        GradeButtons[8].SetActive(team_case[0].gameObject.activeSelf && !(pnts < 1));
        GradeButtons[9].SetActive(team_case[1].gameObject.activeSelf && !(pnts < 2));
        GradeButtons[10].SetActive(team_case[2].gameObject.activeSelf && !(pnts < 3));
        GradeButtons[11].SetActive(team_case[3].gameObject.activeSelf && !(pnts < 4));

        // Buttons 0–19 follow the icon of the group the move takes from, in the same order as
        // Click_MOVE_TEAM's f - 1.
        MoveBtns[0].SetActive(team_abor[0].gameObject.activeSelf);
        MoveBtns[1].SetActive(team_abor[1].gameObject.activeSelf);
        MoveBtns[2].SetActive(team_abor[2].gameObject.activeSelf);
        MoveBtns[3].SetActive(team_abor[3].gameObject.activeSelf);
        MoveBtns[4].SetActive(team_abor[4].gameObject.activeSelf);
        MoveBtns[5].SetActive(team_paru[0].gameObject.activeSelf);
        MoveBtns[6].SetActive(team_paru[1].gameObject.activeSelf);
        MoveBtns[7].SetActive(team_paru[2].gameObject.activeSelf);
        MoveBtns[8].SetActive(team_paru[3].gameObject.activeSelf);
        MoveBtns[9].SetActive(team_paru[4].gameObject.activeSelf);
        MoveBtns[10].SetActive(team_case[0].gameObject.activeSelf);
        MoveBtns[11].SetActive(team_case[1].gameObject.activeSelf);
        MoveBtns[12].SetActive(team_case[2].gameObject.activeSelf);
        MoveBtns[13].SetActive(team_case[3].gameObject.activeSelf);
        MoveBtns[14].SetActive(team_case[4].gameObject.activeSelf);

        MoveBtns[15].SetActive(team_abor[0].gameObject.activeSelf);
        MoveBtns[16].SetActive(team_abor[1].gameObject.activeSelf);
        MoveBtns[17].SetActive(team_abor[2].gameObject.activeSelf);
        MoveBtns[18].SetActive(team_abor[3].gameObject.activeSelf);
        MoveBtns[19].SetActive(team_abor[4].gameObject.activeSelf);
        // The send-to-tabern buttons need a visible member in the group and the player in a town
        // with the tabern service.
        MoveBtns[20].SetActive(
            (
                team_paru[0].gameObject.activeSelf ||
                team_paru[1].gameObject.activeSelf ||
                team_paru[2].gameObject.activeSelf ||
                team_paru[3].gameObject.activeSelf ||
                team_paru[4].gameObject.activeSelf
            ) && (Events.InTown && Events.InTown_serv_tabern)
            );
        MoveBtns[21].SetActive(
            (
                team_abor[0].gameObject.activeSelf ||
                team_abor[1].gameObject.activeSelf ||
                team_abor[2].gameObject.activeSelf ||
                team_abor[3].gameObject.activeSelf ||
                team_abor[4].gameObject.activeSelf
            ) && (Events.InTown && Events.InTown_serv_tabern)
            );
        MoveBtns[22].SetActive(
            (
                team_case[0].gameObject.activeSelf ||
                team_case[1].gameObject.activeSelf ||
                team_case[2].gameObject.activeSelf ||
                team_case[3].gameObject.activeSelf ||
                team_case[4].gameObject.activeSelf
            ) && (Events.InTown && Events.InTown_serv_tabern)
            );

        // Because && binds tighter than ||, a wounded member of ranks 1–4 needs one medicine to
        // show the heal button. A rank-5 wounded member alone needs two. For example, med 1 with
        // only team_wund[4] shown hides the button.
        int med = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex, 0);
        HealButton.SetActive(
            med >= 1 && 
            (
                team_wund[0].gameObject.activeSelf || 
                team_wund[1].gameObject.activeSelf || 
                team_wund[2].gameObject.activeSelf || 
                team_wund[3].gameObject.activeSelf ||
                team_wund[4].gameObject.activeSelf && !(med < 2)
            )
            );

        int xp_token = pnts;
        int med_xp = med;
        ___info_team_xp_have_shadow.text = ___info_team_xp_have.text = H_Localization.GetTextLang("XP_point", "") + "\n" + xp_token.ToString();
        ___info_team_medicine_shadow.text = ___info_team_medicine.text = H_Localization.GetTextLang(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._ID, "") + "\n" + med_xp.ToString();

        // The total includes wounded members, and it is what Click_MOVE_TEAM compares against
        // __TeamMAX. The effect texts below read ConfigPanel values after this recalculation.
        cnt_summ = cnt_prs + cnt_can + cnt_abr + cnt_wun;
        ConfigPanel.CalculateShipParametrs(true, true);

        if (cnt_wun == 0)
        {
            ___info_team_count_Wunded.enabled = false;
            ___info_team_count_Wunded_title.enabled = false;
        }
        else
        {
            ___info_team_count_Wunded.text = cnt_wun.ToString();
            ___info_team_count_Wunded.enabled = true;
            ___info_team_count_Wunded_title.enabled = true;
        }


        ___info_team_all_count.text = cnt_summ.ToString() + "/" + ConfigPanel.__TeamMAX.ToString();

        // The effect is shown as a rounded percentage, for example 0.754 → 75%. It is forced to
        // "0%" whenever the requirement is 0 or less.
        if (ConfigPanel.__ReqEffect_pars > 0)
        {
            ___info_team_effect_1.text = Mathf.RoundToInt(ConfigPanel.Efective_Parus * 100f).ToString() + "%";
        }
        else
        {
            ___info_team_effect_1.text = "0%";
        }

        //Strelok
        int max_strelok = 8;
        // Gunner capacity is the number of spawn points under the ship's CrewSpounPoints, or 8
        // when that is null. The A-group total is capped at the capacity and the excess becomes
        // the reserve. For example, 11 A members and 8 points show "8 / 8" and a reserve of 3.
        if (T_Core.MyShip.CrewSpounPoints != null) max_strelok = T_Core.MyShip.CrewSpounPoints.childCount;
        strelok = (profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 0) +
                  profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0) +
                  profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 0) +
                  profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, 0) +
                  profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 0));
        reserve = strelok - max_strelok;
        if (reserve < 0) reserve = 0;
        if (strelok > max_strelok) strelok = max_strelok;
        ___info_team_Strelok.text = strelok.ToString() + " / " + max_strelok.ToString();
        //Reserve
        ___info_team_Reserve.text = reserve.ToString();

        if (ConfigPanel.__ReqEffect_case > 0)
        {
            ___info_team_effect_3.text = Mathf.RoundToInt(ConfigPanel.Efective_Case * 100f).ToString() + "%";
        }
        else
        {
            ___info_team_effect_3.text = "0%";
        }

        Effect_det_parus.text = (ConfigPanel.__TeamXP_pars).ToString() + " / " + (ConfigPanel.__ReqEffect_pars).ToString();
        Effect_det_canon.text = (ConfigPanel.__TeamXP_case).ToString() + " / " + (ConfigPanel.__ReqEffect_case).ToString();
    }

    /// <summary>
    /// Static results of the last Refresh: gunners placed, capped at the spawn-point count, and A
    /// members beyond that cap.
    /// </summary>
    public static int strelok;
    public static int reserve;

    /// <summary>
    /// Redraws the tabern part of the screen. The hire icons for P ranks 2–4 appear only when that
    /// item is in the town sale list and the town has the tabern service. All three are hidden
    /// otherwise.
    /// </summary>
    public void RefreshTabern()
    {
        if (Events.Singletone != null && Events.InTown_serv_tabern)
        {
            bool found2Common = false;
            bool found3Normal = false;
            bool found4Elite = false;

            foreach (Tovar to in Events.InTown_sale_list)
            {
                if (to == TowarListLoad.TEAM_rank_P2) { found2Common = true; }
                if (to == TowarListLoad.TEAM_rank_P3) { found3Normal = true; }
                if (to == TowarListLoad.TEAM_rank_P4) { found4Elite = true; }
            }

            team_hire[0].gameObject.SetActive(found2Common);
            price_hire[0].gameObject.SetActive(found2Common);
            team_hire[1].gameObject.SetActive(found3Normal);
            price_hire[1].gameObject.SetActive(found3Normal);
            team_hire[2].gameObject.SetActive(found4Elite);
            price_hire[2].gameObject.SetActive(found4Elite);
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                team_hire[i].gameObject.SetActive(false);
                price_hire[i].gameObject.SetActive(false);
            }
        }

        // Each tabern rank 2–5 shows the sum of its A, P and C counts in the tabern store. This
        // matches moves 24–27, which accept any of the three. For example, A3 0, P3 2 and C3 1
        // show 3 at team_rest[1].
        int[] tmp_abord = new int[5];
        tmp_abord[0] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, Events.InTown_SAVEINDEX);
        tmp_abord[0] += profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, Events.InTown_SAVEINDEX);
        tmp_abord[0] += profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, Events.InTown_SAVEINDEX);
        tmp_abord[1] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, Events.InTown_SAVEINDEX);
        tmp_abord[1] += profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, Events.InTown_SAVEINDEX);
        tmp_abord[1] += profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, Events.InTown_SAVEINDEX);
        tmp_abord[2] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, Events.InTown_SAVEINDEX);
        tmp_abord[2] += profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, Events.InTown_SAVEINDEX);
        tmp_abord[2] += profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, Events.InTown_SAVEINDEX);
        tmp_abord[3] = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, Events.InTown_SAVEINDEX);
        tmp_abord[3] += profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, Events.InTown_SAVEINDEX);
        tmp_abord[3] += profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, Events.InTown_SAVEINDEX);

        count_rest[0].text = tmp_abord[0].ToString();
        team_rest[0].gameObject.SetActive(!(tmp_abord[0] <= 0));
        count_rest[1].text = tmp_abord[1].ToString();
        team_rest[1].gameObject.SetActive(!(tmp_abord[1] <= 0));
        count_rest[2].text = tmp_abord[2].ToString();
        team_rest[2].gameObject.SetActive(!(tmp_abord[2] <= 0));
        count_rest[3].text = tmp_abord[3].ToString();
        team_rest[3].gameObject.SetActive(!(tmp_abord[3] <= 0));
    }

    /// <summary>
    /// The refresh runs only once a ship exists, and needs profile already assigned. Subscribing
    /// here and unsubscribing in OnDisable keeps a single language handler while the panel is
    /// enabled.
    /// </summary>
    private void OnEnable()
    {
        if (T_Core.MyShip != null)
        {
            Refresh();
            RefreshTabern();
            Refresh_Block_officerst_visiblity();
        }
        H_Localization.LanguageChanged += OnLanguageChanged;
    }

    private void OnDisable()
    {
        H_Localization.LanguageChanged -= OnLanguageChanged;
    }

    /// <summary>
    /// SavesManager calls OnProfileLoaded when a profile is loaded, and that is what first sets
    /// profile.
    /// </summary>
    void Awake()
    {
        singletone = this;
        SavesManager.Subscribe(OnProfileLoaded);
    }

    bool SlideDetection = false;
    /// <summary>
    /// Reads swipes only when swiping is not locked and the player is in a town with the tabern
    /// service. A touch arms detection, and a visible FF progress slider disarms it. The first
    /// horizontal delta beyond ±0.05 then requests a view: positive → tabern, negative → ship-only.
    /// </summary>
    void Update()
    {
        //Slider Change View Detection
        if (!lock_swipe && Events.Singletone != null && Events.InTown_serv_tabern && Events.InTown)
        {
            if (H_input.Down[0] == true)
            {
                SlideDetection = true;
            }

            if (NEW_UI_aditional.singletne.FF_ProgressbarSlider.gameObject.activeInHierarchy == true)
            {
                SlideDetection = false;
            }

            if (SlideDetection == true)
            {
                if (H_input.delta[0].x > 0.05f)
                {
                    SetTabern = true;
                    SetShipOnly = false;
                    SlideDetection = false;
                }
                if (H_input.delta[0].x < -0.05f)
                {
                    SetTabern = false;
                    SetShipOnly = true;
                    SlideDetection = false;
                }
            }
        }

        // Consumes the requests and turns them into targets. OffsetX is then moved toward the
        // target each frame until it matches exactly, and the RectTransform's anchored x is copied
        // from it.
        if (SetTabern == true)
        {
            SetTabern = false;
            TargOffsetX = 0f;
        }
        if (SetShipOnly == true)
        {
            SetShipOnly = false;
            TargOffsetX = 410f;
        }
        if (OffsetX != TargOffsetX)
        {
            H_math.Flow(ref OffsetX, TargOffsetX, 1, 2);
            H_math.Flow(ref OffsetX, TargOffsetX, 1, 2);
            H_math.Fade(ref OffsetX, TargOffsetX, 5f);
            Vector3 p = GetComponent<RectTransform>().anchoredPosition;
            p.x = OffsetX;
            GetComponent<RectTransform>().anchoredPosition = p;
        }
    }

    // [SM] – Save
    private void OnProfileLoaded(object obj)
    {
        // The event argument is ignored, and the profile is always taken from
        // SavesManager.Profile.
        profile = SavesManager.Profile;
        Log.OutDebug("Team_managment_new::OnProfileLoaded(...);");
    }

    /// <summary>
    /// [SM] – Save
    /// </summary>
    public void SetSpecialProfile(SaveDataProfile profile_)
    {
        // A null argument restores the profile SavesManager currently holds.
        if (profile_ != null)
        {
            profile = profile_;
        }
        else
        {
            OnProfileLoaded(null);
        }
    }

    /// <summary>
    /// Shows each officer block only when the slot-0 count of its officer slot type is non-zero.
    /// </summary>
    public void Refresh_Block_officerst_visiblity()
    {
        int pars_want = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Officer_Parus, 0);
        int abord_want = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Officer_Abordage, 0);
        int case_want = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Officer_Canon, 0);
        Offic_block_parus.SetActive(pars_want != 0);
        Offic_block_abord.SetActive(abord_want != 0);
        Offic_block_canon.SetActive(case_want != 0);
    }

    /// <summary>
    /// Answers from the target offset, not the current position, so it reports the new view as soon
    /// as a slide starts.
    /// </summary>
    public bool InTabern()
    {
        return (TargOffsetX == 0f);
    }

    public bool InShip()
    {
        return (TargOffsetX == 410f);
    }

    /// <summary>
    /// Rewrites only the localized XP and medicine labels, with the same formulas as Refresh, so a
    /// language switch does not need a full Refresh.
    /// </summary>
    public void OnLanguageChanged()
    {
        int xp_token = profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, 0);
        int med = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex, 0);
        int med_xp = med;
        ___info_team_xp_have_shadow.text = ___info_team_xp_have.text = H_Localization.GetTextLang("XP_point", "") + "\n" + xp_token.ToString();
        ___info_team_medicine_shadow.text = ___info_team_medicine.text = H_Localization.GetTextLang(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._ID, "") + "\n" + med_xp.ToString();
    }
}
