/*
 * Drives gamepad control of the UI in each LateUpdate. First it maps remappable gamepad buttons
 * (indices into the saved gamepadMap) to actions such as the journal, time control, rum and the
 * network list, with a wider set on the global map. Then it picks which array of navigable
 * transforms H_input.Link holds, by a fixed panel priority. The choice is tracked in the static
 * CurrLinkList, so the array is swapped only when it changes. Finally it snaps the gamepad cursor
 * onto the button under it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GamepadAddon : MonoBehaviour
{





#pragma warning disable 649
	/// <summary>
	/// Id of the link list now installed: 0 none, 1 network, 2 journal, 3 main menu, 4 event
	/// reward, 5 slot details, 6 system message, 7 map battles, 8 central panel, 9
	/// boarding/pistols. Static, so it is shared by every instance.
	/// </summary>
	public static int CurrLinkList = 0;
	public enum GamepadLinkArea { SlotCanonball = 10 } // the link lists 0..9 are set in LateUpdate
	/// <summary>
	/// Clicked through its onClick when the gamepadMap[10] button is pressed, if it is active in
	/// the hierarchy and interactable.
	/// </summary>
	public Button FracBtnSlot;
#pragma warning restore 649


	void Start()
    {

    }

    /// <summary>
    /// Main-menu cursor memory: LastCoord is the cursor position recorded on each frame the Menu
    /// panel is shown. LastCoordReturn becomes true while that panel is hidden, so the cursor is
    /// put back when it reappears.
    /// </summary>
    public bool LastCoordReturn;
    public Vector3 LastCoord;

    void LateUpdate()
    {
        // Button handling is skipped entirely under the main menu. Each Gamepad_Down lookup goes
        // through Settings.gamepadMap, so the physical button for each action follows the player's
        // remapping.
        if (NewGlobalMap.MapShowed && !H_Menu.UnderMainMenu)
        {
            // Time go/stop fires only with the journal closed and the first child of
            // UI_SwitchToMap both interactable and active in the hierarchy.
            if (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[13]] && !NEW_UI_aditional.singletne.UI_Journal.activeSelf && NEW_UI_aditional.singletne.UI_SwitchToMap.transform.GetChild(0).GetComponent<Button>().interactable && NEW_UI_aditional.singletne.UI_SwitchToMap.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                NEW_UI_aditional.singletne.Ship_Map_TimeGoStop_nodelegat();
            }

            if (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[12]] && !NewControlling.isDisabledJournalCall)
            {
                // The same button toggles the journal: it closes it if open, otherwise opens it
                // only if the journal button is showing. NewControlling.isDisabledJournalCall
                // blocks both.
                if (NEW_UI_aditional.singletne.UI_Journal.activeInHierarchy)
                {
                    Journal.singletone.Close_Journal();
                }
                else if (NEW_UI_aditional.singletne.UI_journBtn.activeSelf)
                {
                    NEW_UI_aditional.singletne.Call_Journal();
                }

            }

            if (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[11]] && !NEW_UI_aditional.singletne.UI_Journal.activeSelf)
            {
                // One button, two jobs: drink rum when the morale prompt is shown; otherwise, if
                // the victory speed-up prompt is up, call SetSlowMo(2f) and hide the prompt so it
                // applies once.
                if (NewControlling.singletone.MoraleDrink.activeInHierarchy)
                {
                    NewControlling.singletone.DringRum();
                }
                else
                {
                    if (NEW_UI_aditional.singletne.UI_fight_victory_speedUP.activeSelf)
                    {
                        H_Core.SetSlowMo(2f);
                        NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
                    }
                }
            }

            if (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[15]] && !NEW_UI_aditional.singletne.UI_Journal.activeSelf)
            {
                // After toggling, a hidden main network list also hides the region list, so that
                // list isn't left open on its own.
                H_Network.singletone.Toggle_LIST_ref();
                if (!H_Network.singletone.MAIN_List.activeInHierarchy)
                {
                    H_Network.singletone.RegionList.SetActive(false);
                }
            }

            if (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[10]] && !NEW_UI_aditional.singletne.UI_Journal.activeSelf && FracBtnSlot.gameObject.activeInHierarchy && FracBtnSlot.interactable)
            {
                FracBtnSlot.onClick.Invoke();
            }
        }
        else if (!NewGlobalMap.MapShowed && !H_Menu.UnderMainMenu)
        {
            if (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[10]] && !NEW_UI_aditional.singletne.UI_Journal.activeSelf && FracBtnSlot.gameObject.activeInHierarchy && FracBtnSlot.interactable)
            {
                FracBtnSlot.onClick.Invoke();
            }

            if (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[11]] && !NEW_UI_aditional.singletne.UI_Journal.activeSelf)
            {
                if (NewControlling.singletone.MoraleDrink.activeInHierarchy)
                {
                    NewControlling.singletone.DringRum();
                }
                else
                {
                    if (NEW_UI_aditional.singletne.UI_fight_victory_speedUP.activeSelf)
                    {
                        H_Core.SetSlowMo(2f);
                        NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
                    }
                }
            }

            if (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[12]] && !NewControlling.isDisabledJournalCall)
            {
                if (NEW_UI_aditional.singletne.UI_Journal.activeInHierarchy)
                {
                    Journal.singletone.Close_Journal();
                }
                else if (NEW_UI_aditional.singletne.UI_journBtn.activeSelf)
                {
                    NEW_UI_aditional.singletne.Call_Journal();
                }

            }

        }


        // Link selection is an if/else chain, so the first open panel in this order wins. For
        // example, a system message over the journal makes list 6 current, and closing it drops
        // back to list 2 on the next frame.
        if (NewControlling.singletone.BoardingResult.activeInHierarchy || Explore.Singletone.UI_PistolsPanel.gameObject.activeInHierarchy)
        {
            if (CurrLinkList != 9)
            {
                CurrLinkList = 9;
                // Built anew on entering list 9: the LinkBoarding entries first, then the buttons
                // under the pistols panel. GetComponentsInChildren without includeInactive returns
                // only active buttons, and the array isn't rebuilt while 9 stays current.
                List<Transform> temp = new List<Transform>();

                temp.AddRange(H_input.singletone.LinkBoarding);

                Button[] allButtons = Explore.Singletone.UI_PistolsPanel.GetComponentsInChildren<Button>();

                foreach (Button butt in allButtons)
                {
                    temp.Add(butt.transform);
                }

                H_input.singletone.Link = temp.ToArray();
            }
        }
        else if (H_Message.singletone.MsgWin.activeInHierarchy)
        {
            if (CurrLinkList != 6)
            {
                CurrLinkList = 6;
                H_input.singletone.Link = H_input.singletone.LinkSysMegssage;
            }
        }
        else if (H_Menu.UnderMainMenu)
        {
            if (CurrLinkList != 3)
            {
                CurrLinkList = 3;
                H_input.singletone.Link = H_input.singletone.LinkMenu;
                // On entering the menu, the cursor starts 10 units right of the first menu link
                // and the under-cursor references are cleared, so the final snap doesn't pull it
                // to a button from the previous list.
                H_input.singletone.Gamepad_Cursor.transform.position = H_input.singletone.LinkMenu[0].position + new Vector3(10.0f, 0.0f, 0.0f);
                H_input.singletone.UnderCursorBtn = null;
                H_input.singletone.UnderCursorRect = null;
                H_input.singletone.UnderCursorSli = null;
                H_input.singletone.UnderCursorTog = null;
            }
            else
            {
                // While staying in the menu: with the cursor at P while Menu is shown, a submenu
                // hiding Menu sets LastCoordReturn. When Menu shows again, the cursor moves to P
                // plus 10 on x, and that point becomes the new LastCoord.
                if (H_Menu.singletone.Menu.activeInHierarchy)
                {
                    if (LastCoordReturn)
                    {
                        H_input.singletone.Gamepad_Cursor.transform.position = LastCoord + new Vector3(10.0f, 0.0f, 0.0f);
                        H_input.singletone.UnderCursorBtn = null;
                        H_input.singletone.UnderCursorRect = null;
                        H_input.singletone.UnderCursorSli = null;
                        H_input.singletone.UnderCursorTog = null;
                    }

                    LastCoord = H_input.singletone.Gamepad_Cursor.transform.position;
                    LastCoordReturn = false;
                }
                else
                {
                    LastCoordReturn = true;
                }


            }
        }
        else if (NEW_UI_aditional.singletne.UI_slot_details.activeInHierarchy)
        {
            // Lists 5, 4, 1 and 2 simply swap in the prepared array for their panel.
            if (CurrLinkList != 5)
            {
                CurrLinkList = 5;
                H_input.singletone.Link = H_input.singletone.LinkTowDescribe;
            }
        }
        else if (NEW_UI_aditional.singletne.UI_evnt_revard.activeInHierarchy)
        {
            if (CurrLinkList != 4)
            {
                CurrLinkList = 4;
                H_input.singletone.Link = H_input.singletone.LinkQwestMessage;
            }
        }
        else if (H_Network.singletone.MAIN_List.activeInHierarchy)
        {
            if (CurrLinkList != 1)
            {
                CurrLinkList = 1;
                H_input.singletone.Link = H_input.singletone.LinkNetwork;
            }
        }
        else if (NEW_UI_aditional.singletne.UI_Journal.activeInHierarchy)
        {
            if (CurrLinkList != 2)
            {
                CurrLinkList = 2;
                H_input.singletone.Link = H_input.singletone.LinkJournal;
            }
        }
        else if
            (NEW_UI_aditional.singletne.UI_conf.activeInHierarchy
            || NEW_UI_aditional.singletne.UI_conf_decor.activeInHierarchy
            || NEW_UI_aditional.singletne.UI_conf_artef.activeInHierarchy
            || NEW_UI_aditional.singletne.UI_conf_team.activeInHierarchy
            || NEW_UI_aditional.singletne.UI_conf_equip.activeInHierarchy
            || NEW_UI_aditional.singletne.UI_trum_storage_market.activeInHierarchy
            )///CentralPanel
        {
            if (CurrLinkList != 8)
            {
                CurrLinkList = 8;
                H_input.singletone.Link = H_input.singletone.LinkCentralPanel;
            }
            else
            {
                // With list 8 already current and the cursor visible (object active and Image
                // enabled), hovering certain entries sets static mode flags on the panel managers.
                // LinkCentralPanel needs at least 186 entries, because the comparisons reach index
                // 185 when nothing matches.
                if (H_input.singletone.Gamepad_Cursor.activeSelf && H_input.singletone.Gamepad_Cursor.GetComponent<Image>().enabled)
                {
                    // On the storage market, entries 164–172 and 184–185 set SetTrumAndStorage,
                    // and 173–183 set SetTrumAndMarket. These flags are only ever set to true
                    // here.
                    if (NEW_UI_aditional.singletne.UI_trum_storage_market.activeInHierarchy && H_input.singletone.UnderCursorBtn != null)
                    {
                        if (H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[164]
                          || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[165]
                          || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[166]
                          || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[167]
                          || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[168]
                          || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[169]
                          || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[170]
                          || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[171]
                          || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[172]

                          || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[184]
                          || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[185])
                        {
                            Trum_managment_new.SetTrumAndStorage = true;
                        }
                        if (H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[173]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[174]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[175]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[176]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[177]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[178]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[179]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[180]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[181]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[182]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[183]
                            )
                        {
                            Trum_managment_new.SetTrumAndMarket = true;
                        }
                    }

                    // On the team panel, entries 137–144, 172, 184 and 185 set SetTabern, and
                    // 145–154, 112 and 113 set SetShipOnly.
                    if (NEW_UI_aditional.singletne.UI_conf_team.activeInHierarchy && H_input.singletone.UnderCursorBtn != null)
                    {
                        if (H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[137]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[138]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[139]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[140]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[141]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[142]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[143]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[144]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[172]

                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[184]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[185])
                        {
                            Team_managment_new.SetTabern = true;
                        }
                        if (H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[145]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[146]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[147]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[148]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[149]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[150]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[151]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[152]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[153]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[154]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[112]
                            || H_input.singletone.UnderCursorBtn.transform == H_input.singletone.LinkCentralPanel[113]
                            )
                        {
                            Team_managment_new.SetShipOnly = true;
                        }
                    }
                }
            }


        }
        else if (Events.FightBAR_cnt > 0)
        {
            if (CurrLinkList != 7)
            {
                CurrLinkList = 7;
                H_input.singletone.Link = H_input.singletone.LinkMapBattles;
            }
        }
        else
        {
            // With no relevant panel open, Link is set to null once.
            if (CurrLinkList != 0)
            {
                CurrLinkList = 0;
                H_input.singletone.Link = null;
            }
        }


        // Runs on every frame after selection. Only entering list 3 clears UnderCursorBtn, so
        // after other switches the cursor keeps snapping to the last recorded button while that
        // reference stays set.
        if (H_input.singletone.UnderCursorBtn != null)
        {
            H_input.singletone.Gamepad_Cursor.transform.position = H_input.singletone.UnderCursorBtn.transform.position;
        }
    }
}
