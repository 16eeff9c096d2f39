/*
 * Drags an inventory item onto an equipment slot and then carries out the equip over three frames.
 * Pressing and dragging for 0.2 s opens the item's description through ClickAction and lifts the
 * item to the pointer. 2D collisions with slots set apply and SelectedSlot. On release the item
 * either goes back to its list parent or sets test, and LateUpdate then runs one step per frame:
 * it unequips through PredlogItem and ConfigPanel, writes the profile and refreshes icons, then
 * destroys this item and rebuilds the list. AnyItemDragging is shared static state that reports a
 * drag in progress.
 */
using UnityEngine;
using UnityEngine.UI;


public class Equip_Item : MonoBehaviour
{
    public Tovar CurrentTovar;
    public GameObject ItemAmountBG;
    public Text CurrentTowarAmount;

    public AWE_global.SlotType ItemType;

    public Text DescName;
    public Text Describe;
    public Text DescribeParam_title;
    public Text DescribeParam_1;

    /// <summary>
    /// Set once ClickAction has run for the current press, so the drag path doesn't rerun it every
    /// frame; it is cleared on release.
    /// </summary>
    public bool firsttouch;
    /// <summary>
    /// test, test2 and test3 form a three-frame sequence in LateUpdate: OnMouseUp sets test, and
    /// each step clears its own flag and sets the next one.
    /// </summary>
    public bool test;
    public bool test2;
    public bool test3;

    public static bool AnyItemDragging { get; private set; }
    public EquipSlot_new SelectedSlot;
    public bool apply;
    /// <summary>
    /// List parent captured in Start; a drop outside any slot puts the item back under it.
    /// </summary>
    public Transform parent;
    /// <summary>
    /// Seconds of accumulated dragging for the current press; it is reset to 0 on release.
    /// </summary>
    public float clicktime;

    private bool isUnderDescriptionItem;

    public void ClickAction()
    {
        UI_Equip.singleton.ItemsDescribtion.SetActive(true);
        UI_Equip.singleton.ItemsDescribtionScroll.value = 1;
        UI_Equip.singleton.UnselectSlots();
        UI_Equip.singleton.SelectCategory(ItemType);
        UI_Equip.singleton.UnselectItems();
        transform.GetChild(0).gameObject.SetActive(true);
        ConfigPanel.desc_CURRENT = CurrentTovar;
        if (ConfigPanel.desc_CURRENT != null)
        {
            ConfigPanel.Singleton.GenerateDescription_NEW(ref DescName, ref DescribeParam_title, ref DescribeParam_1, true, true, true, true, true, true, true, true, true, true, true);
        }

        firsttouch = true;
        // Deferred one frame so the description panel has its rect before the overlap test. If the
        // panel covers this item, the list scrolls by sibling index: index 2 among 6 children
        // gives (2 + 1) / 5 = 0.6.
        MonoBehaviourExtensions.ActionAfterFrame(this, () =>
         {
             if (CheckDescriptionOverlap())
             {
                 UI_Equip.singleton.ItemsScrollRect.horizontalNormalizedPosition = (transform.GetSiblingIndex() + 1) / (float)(UI_Equip.singleton.ItemsScrollRect.content.transform.childCount - 1);
             }
         });
    }

    private bool CheckDescriptionOverlap()
    {
        return GameObjectExtensions.GetWorldRect(UI_Equip.singleton.ItemsDescribtion).Overlaps(GameObjectExtensions.GetWorldRect(gameObject));
    }

    // Use this for initialization
    void Start()
    {
        parent = transform.parent;

        if (CurrentTovar._PerkSlotCategory > 0)
        {
            gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        }
    }

    void LateUpdate()
    {
        ConfigPanel ip = ConfigPanel.Singleton;
        SaveDataProfile sdp = ip.Profile;
            
        // Each branch returns, so only one step runs per frame. Step 1 runs ClickOnMe on this item
        // and unequips what the slot holds.
        if (test) // 1
        {
            test = false;
            test2 = true;
            GetComponent<PredlogItem>().ClickOnMe();
            ip.Click_Unequip(); // це щоб не було дублювання перків бо вони можуть повторюватися і будуть нерівні
            return;
        }
        
        if (test2)
        {// your atifact is now free -> slot now have crrent amazing item
            test2 = false;
            test3 = true;
            // Step 2 clears the profile's itemWhere entry for this item's slot index and records
            // that index in allSlotsEqIndx under LAST_Con_MP123 unless it is -1. It then
            // recalculates ship parameters and closes the slot list and the dialog.
            sdp.itemWhere[GetComponent<PredlogItem>().MyIndex_Slot] = 0;

            if (ConfigPanel.LAST_Con_MP123 != -1)
                sdp.allSlotsEqIndx[ConfigPanel.LAST_Con_MP123].Set(GetComponent<PredlogItem>().MyIndex_Slot);

            ConfigPanel.CalculateShipParametrs(true, true);

            UI_Equip.singleton.SlotList.SetActive(false);
            ip.HideEquipmentDialog();
            ip.RefreshAllSlotsIcons();
            ip.RefreshArtefSlotsIcons();
            return;
        }

        if (test3) // 3
        {
            // old item is sent for test 3 destroy
            test3 = false;
            // Step 3: Destroy takes effect at frame end, so the list rebuild below still runs in
            // this call.
            Destroy(gameObject);


            UI_Equip.singleton.DestroyItems();
            UI_Equip.singleton.CheckItems();
            UI_Equip.singleton.DestroySelectors();
            UI_Equip.singleton.ItemsDescribtion.SetActive(false);
        }


    }

    private void OnMouseDown()
    {
        // A press that lands where the open description panel overlaps this item is flagged, and
        // OnMouseDrag then never lifts the item for that press.
        if (CheckDescriptionOverlap() && UI_Equip.singleton.ItemsDescribtion.activeInHierarchy)
        {
            isUnderDescriptionItem = true;
        }
        else
        {
            isUnderDescriptionItem = false;
        }
    }

    private void OnMouseDrag()
    {
        // Lifting starts only after 0.2 s of drag time. clicktime is added after the check, so the
        // first drag frame always tests 0.
        if (clicktime >= 0.2f && !isUnderDescriptionItem)
        {
            AnyItemDragging = true;
            if (firsttouch == false)
                ClickAction();

            // Reparenting to the UI_Equip root lets the item leave its list; its world position
            // then follows the pointer through the UI camera at z 0.
            transform.SetParent(UI_Equip.singleton.transform, false);
            var mousePos = H_UI_Resizer.singletone.CameraUI.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(mousePos.x, mousePos.y, 0f);
            ItemAmountBG.SetActive(false);
        }
        clicktime += Time.deltaTime;
    }

    private void OnMouseUp()
    {
        clicktime = 0f;
        firsttouch = false;
        if (apply)
        {
            test = true;
            if (CurrentTovar._PerkSlotCategory > 0)
            {
                // Perk items go into a sub-slot of the selected slot. If both sub-slots are
                // filled, the one flagged by SubSlotForOverequipIsFirst is replaced and the flag
                // flips, so repeated drops alternate. Otherwise the free sub-slot is used (the
                // first one when it is free), and the flag is set to the other sub-slot.
                if (SelectedSlot.FirstUpgradeSubSlot.Equiped && SelectedSlot.SecondUpgradeSubSlot.Equiped)
                {
                    var tmp = SelectedSlot;
                    SelectedSlot = SelectedSlot.SubSlotForOverequipIsFirst ? SelectedSlot.FirstUpgradeSubSlot : SelectedSlot.SecondUpgradeSubSlot;
                    tmp.SubSlotForOverequipIsFirst = !tmp.SubSlotForOverequipIsFirst;
                }
                else if (SelectedSlot.FirstUpgradeSubSlot.Equiped)
                {
                    SelectedSlot.SubSlotForOverequipIsFirst = true;
                    SelectedSlot = SelectedSlot.SecondUpgradeSubSlot;
                }
                else
                {
                    SelectedSlot.SubSlotForOverequipIsFirst = false;
                    SelectedSlot = SelectedSlot.FirstUpgradeSubSlot;
                }
            }
            SelectedSlot.ClickME();
            SelectedSlot.Equiped = true;
        }
        else
        {
            SelectedSlot = null;
            transform.SetParent(parent, false);

        }

        ItemAmountBG.SetActive(true);
        AnyItemDragging = false;
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        // A colliding object counts as a slot only when its Image red component equals 0.098f.
        // While the item touches it, apply stays set and SelectedSlot follows it.
        if (collision.gameObject.GetComponent<Image>().color.r == 0.098f)
        {
            apply = true;
            SelectedSlot = collision.gameObject.GetComponent<EquipSlot_new>();
        }
    }
    private void OnCollisionExit2D(Collision2D collision)
    {
        // Leaving a slot clears apply but keeps SelectedSlot, so OnMouseUp decides on apply alone.
        if (collision.gameObject.GetComponent<Image>().color.r == 0.098f)
        {
            apply = false;

        }
    }


}
