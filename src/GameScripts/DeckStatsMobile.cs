/*
 * The stats block for a deck: an efficiency row and extra stat rows, each with a visibility
 * toggle, plus a row of officer slots. SetOfficers stores the officer type, fetches matching
 * officers from ConfigTeamMobile and fills each slot with an officer icon, an add icon or a
 * disabled empty icon. OfficerSlotOnClick then opens OfficersWindowMobile with the stored type, so
 * SetOfficers must run first.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DeckStatsMobile : BaseMonoBehaviour
{
    [Serializable]
    public class OfficerSlot
    {
        [SerializeField]
        private EquipSlot_new equipSlot = null;
        public EquipSlot_new EquipSlot { get { return equipSlot; } }

        [SerializeField]
        private Image icon = null;
        public Image Icon { get { return icon; } }

        [SerializeField]
        private Button button = null;
        public Button Button { get { return button; } }

        [SerializeField]
        private PopupInfoMobile popupInfo;

        private OfficerData equippedOfficerData;
        /// <summary>
        /// The info popup is enabled only while the slot is empty.
        /// </summary>
        public OfficerData EquippedOfficerData { get { return equippedOfficerData; } set { equippedOfficerData = value; popupInfo.enabled = EquippedOfficerData == null; } }
    }

    [Serializable]
    class TwoTextControls : KeyValuePairClass<GameObject, Text> { }

    [SerializeField]
    private OfficersWindowMobile officersWindow;

    [SerializeField]
    private TwoTextControls efficiencyControls;

    [SerializeField]
    private TwoTextControls[] extraStatsControls;

    [SerializeField]
    public OfficerSlot[] officerSlots;

    /// <summary>
    /// Set by SetOfficers and read by OfficerSlotOnClick.
    /// </summary>
    private AWE_global.SlotType officersType;

    public void SetEfficiencyVisible(bool isVisible)
    {
        efficiencyControls.Key.gameObject.SetActive(isVisible);
    }

    public void SetEfficiency(int efficiency)
    {
        efficiencyControls.Value.text = efficiency + "%";
    }

    public void SetExtraStat(int index, string value)
    {
        extraStatsControls[index].Value.text = value;
    }

    public void SetExtraStatVisible(int index, bool isVisible)
    {
        extraStatsControls[index].Key.gameObject.SetActive(isVisible);
    }

    public void SetOfficers(AWE_global.SlotType officersType)
    {
        this.officersType = officersType;
        var officersData = ConfigTeamMobile.Instance.GetOfficersData(officersType);
        // Each empty slot uses up one unequipped officer to show the add icon: 3 slots with slot 0
        // filled and 1 free officer give an icon, an add icon, then a disabled slot.
        int freeOfficersDataCount = officersData.FindAll(o => o.SlotIndex == -1).Count;
        for (int slotI = 0; slotI < officerSlots.Length; slotI++)
        {
            var slot = officerSlots[slotI];
            // SlotIndex comes from the AllSlots_New index in GetOfficersData and is compared with
            // the slot's Auto_InedxNumber.
            var equippedOfficerData = officersData.Find(o => o.SlotIndex == slot.EquipSlot.Auto_InedxNumber);
            if (equippedOfficerData != null)
            {
                slot.Icon.sprite = equippedOfficerData.Tovar.spriteIcon;
                slot.Button.interactable = true;
                slot.EquippedOfficerData = equippedOfficerData;
            }
            else if (freeOfficersDataCount > 0)
            {
                slot.Icon.sprite = ConfigTeamMobile.Instance.AddSprite;
                slot.Button.interactable = true;
                slot.EquippedOfficerData = null;
                freeOfficersDataCount--;
            }
            else
            {
                slot.Icon.sprite = ConfigTeamMobile.Instance.NoOfficerSprite;
                slot.Button.interactable = false;
                slot.EquippedOfficerData = null;
            }
        }
    }

    public void OfficerSlotOnClick(int index)
    {
        var slot = officerSlots[index];
        // Passes every slot's EquipSlot so the window can see all officer slots of this deck.
        officersWindow.Show(officersType, slot.EquipSlot, slot.EquippedOfficerData, officerSlots.Select(s => s.EquipSlot).ToArray());
    }
}
