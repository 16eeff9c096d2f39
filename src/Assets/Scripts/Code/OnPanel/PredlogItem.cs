/*
 * Handles a click on one item slot in the equipment/trade panel. It moves the panel selector onto
 * this slot, records the chosen goods in the static CURRENT, and follows one of two paths. In a
 * town store list, it shows the store entry with a bulk counter. For the Trum or storage list, it
 * resolves the item from the profile, counts how many are available, and refreshes the panel,
 * either in Trum-management mode or with the last saved slot context. Finally, a caught double
 * click triggers change-or-equip when that button is showing.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class PredlogItem : MonoBehaviour
{
    public int MyIndex_Slot = -1;
    public int MyIndex_Item = -1;
    public static Tovar CURRENT;

    public void ClickOnMe()
    {
        var P = ConfigPanel.Singleton;
        var profile = P.Profile;

        // Cleared first, so clicking an empty slot leaves no stale selection for other code that
        // reads CURRENT.
        CURRENT = null;
        bool lastShowDescription = ConfigPanel.LAST_ShowDescribe;
        // While the Trum management window is open, the description is always shown.
        if (Trum_managment_new.singletone.gameObject.activeSelf)
            lastShowDescription = true;
        P.Selector.GetComponent<RectTransform>().localPosition = GetComponent<RectTransform>().localPosition;
        P.Selector.SetActive(true);
        if (ConfigPanel.LAST_ListStore && Events.InTown)
        {

            Tovar CHDTT = null;

            // A negative slot index leaves CHDTT null, so the panel refreshes with no goods
            // selected.
            if (MyIndex_Slot >= 0)
            {
                CHDTT = Events.InTown_sale_list[MyIndex_Slot];
                CURRENT = CHDTT;
            }
            // The counter step depends on the goods type: Canonballs use 1000, Trum uses 100,
            // anything else uses 1.
            int speccounter = 1;
            if (CHDTT != null && CHDTT._Type == AWE_global.SlotType.Canonballs)
            {
                speccounter = 1000;
            }
            if (CHDTT != null && CHDTT._Type == AWE_global.SlotType.Trum)
            {
                speccounter = 100;
            }
            NEW_UI_aditional.singletne.FF_PANEL.SetActive(true);

            // Every slot-context argument here is -1 or null. The only values taken from this
            // click are the goods, this slot index, the description flag, the filter and
            // speccounter.
            P.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, null, null, null, null, null, CHDTT, -1, -1, -1, -1, -1, MyIndex_Slot, true, false, false, false, false, true, false, false, false, lastShowDescription, true, false, ConfigPanel.LAST_ListFilter, true, false, false, speccounter);
            P.Call_Universal_Counter(speccounter);
        }
        else if (ConfigPanel.LAST_ListTrum || ConfigPanel.LAST_ListStorage)
        {
            Tovar CHDTT = null;
            // On this path MyIndex_Slot indexes profile.itemProduct, whose entries are ids into
            // the loaded goods list; a negative id means an empty slot.
            int itemId = profile.itemProduct[MyIndex_Slot];
            if (itemId >= 0)
            {
                CHDTT = P.TowarListLoad.Tovars[itemId];
                CURRENT = CHDTT;
            }

            int counter = 0;
            if (CHDTT != null)
            {
                if (ConfigPanel.LAST_ListTrum)
                {
                    // The count starts from GetTowarCountUNIVERSAL with second argument 0 and
                    // drops by one for each equipped slot holding the same item. For example, 3
                    // counted with 1 equipped shows 2.
                    counter = profile.GetTowarCountUNIVERSAL(CHDTT._SysIndex, 0);
                    for (int i = 0; i < P.AllSlots_New.Length; i++)
                    {
                        if (profile.allSlotsEqIndx[i].Get() != -1 && profile.itemProduct[profile.allSlotsEqIndx[i]] == CHDTT._SysIndex)
                        {
                            counter = counter - 1;
                        }
                    }
                }

                if (ConfigPanel.LAST_ListStorage)
                {
                    // Storage counts under the current town's save index instead. If both list
                    // flags are set, this value wins because it is assigned last.
                    counter = profile.GetTowarCountUNIVERSAL(CHDTT._SysIndex, Events.InTown_SAVEINDEX);
                }
            }
            if (Trum_managment_new.singletone.gameObject.activeSelf)
            {
                // With Trum management open, the slot contexts stay blank and the list flags pass
                // through from ConfigPanel.
                P.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, null, null, null, null, null, CHDTT, -1, -1, -1, -1, -1, MyIndex_Slot, true, false, false, false, false, true,
                    false, false, false, lastShowDescription, ConfigPanel.LAST_ShowList, false, ConfigPanel.LAST_ListFilter, ConfigPanel.LAST_ListStore, ConfigPanel.LAST_ListTrum,
                    ConfigPanel.LAST_ListStorage, counter);
                P.Call_Universal_Counter(counter);
            }
            else
            {
                // Otherwise the last opened slot context from ConfigPanel is replayed, and the
                // description is forced on when that slot is not list-only.
                if (ConfigPanel.LAST_Con_MP123 >= 0 && !P.AllSlots_New[ConfigPanel.LAST_Con_MP123].ListOnly)
                    lastShowDescription = true;
                P.Show_Refresh_Equipment_Universal(ConfigPanel.LAST_Con_MP123, ConfigPanel.LAST_Con_M, ConfigPanel.LAST_Con_P1, ConfigPanel.LAST_Con_P2, ConfigPanel.LAST_Con_P3,
                    ConfigPanel.LAST_T_MP123, ConfigPanel.LAST_T_M, ConfigPanel.LAST_T_P1, ConfigPanel.LAST_T_P2, ConfigPanel.LAST_T_P3, CHDTT, ConfigPanel.LAST_Tindx_MP123, ConfigPanel.LAST_Tindx_M,
                    ConfigPanel.LAST_Tindx_P1, ConfigPanel.LAST_Tindx_P2, ConfigPanel.LAST_Tindx_P3, MyIndex_Slot, true, ConfigPanel.LAST_selectable_M, ConfigPanel.LAST_selectable_P1,
                    ConfigPanel.LAST_selectable_P2, ConfigPanel.LAST_selectable_P3, ConfigPanel.LAST_vis_M, ConfigPanel.LAST_vis_P1, ConfigPanel.LAST_vis_P2, ConfigPanel.LAST_vis_P3,
                    lastShowDescription, ConfigPanel.LAST_ShowList, false, ConfigPanel.LAST_ListFilter, ConfigPanel.LAST_ListStore, ConfigPanel.LAST_ListTrum, ConfigPanel.LAST_ListStorage,
                    counter);
                P.Call_Universal_Counter(counter);

                // For these listed filter types, a single click also calls Click_Change_or_Equip.
                if (ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Case_color || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_aura || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_bort || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_nose || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_patch ||  ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_water   || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Flag || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Fraction || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Herb )
                {
                    P.Click_Change_or_Equip();
                }
            }
        }

        // The double-click flag is cleared here whether or not the button was active, so one
        // double click acts at most once.
        if (H_input.DoubleClick_catch)
        {
            if (T_Core.MySelf.ChangeOrEquip_BTN_remote.activeSelf)
            {
                P.Click_Change_or_Equip();
            }

            H_input.DoubleClick_catch = false;
        }
    }
}
