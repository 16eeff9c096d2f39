/*
 * A ship customization slot that accepts dragged items and unequips its item when clicked, through
 * ConfigCustomizeMobile. Herb, flag and decor types are tied to the ship's LockSetDecor flag.
 * While that flag is set, a lock icon is shown, an equipped item of these types is removed and
 * drops of them are refused with a message. OnDrop raises OnAcceptDrop when the item can be
 * dragged and its type equals the slot's type. It then copies ConfigPanel's current index for that
 * type into the matching ConfigCustomizeMobile static field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CustomizeEquipSlotMobile : RectTransformMonoBehaviour, IDropHandler
{
    [SerializeField]
    private EquipSlot_new equipSlot = null;

    public EquipSlot_new EquipSlot { get { return equipSlot; } }

    [SerializeField]
    private Image iconImage = null;

    public Image IconImage { get { return iconImage; } }

    [SerializeField]
    private Image highlightImage = null;

    public Image HighlightImage { get { return highlightImage; } }

    [SerializeField]
    private PopupInfoMobile popupInfo;

    public PopupInfoMobile PopupInfo { get { return popupInfo; } }

    [SerializeField]
    private GameObject lockIcon;

    public TovarData EquippedTovarData { get; set; }

    /// <summary>
    /// Starts with an empty handler, so raising it needs no subscriber.
    /// </summary>
    public static event Action<CustomizeEquipSlotMobile, CustomizeItemMobile> OnAcceptDrop = (sender, itemMobile) => { };

    public void CustomizeSlotOnClick()
    {
        ConfigCustomizeMobile.Instance.UnEquipSlot(this);
    }

    /// <summary>
    /// Only the seven herb, flag and decor types react to the lock; reads T_Core.MyShip without a
    /// null check.
    /// </summary>
    public void UpdateLockIcon()
    {
        if (EquippedTovarData != null && EquippedTovarData.Tovar != null)
        {
            var tovarType = EquippedTovarData.Tovar._Type;
            if (tovarType == AWE_global.SlotType.Herb ||
                tovarType == AWE_global.SlotType.decor_nose ||
                tovarType == AWE_global.SlotType.decor_aura ||
                tovarType == AWE_global.SlotType.decor_bort ||
                tovarType == AWE_global.SlotType.decor_patch ||
                tovarType == AWE_global.SlotType.decor_water ||
                tovarType == AWE_global.SlotType.Flag)
            {
                lockIcon?.SetActive(T_Core.MyShip.LockSetDecor);
                if (T_Core.MyShip.LockSetDecor)
                {
                    ConfigCustomizeMobile.Instance.UnEquipSlot(this);
                }
            }
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        // The dragged object may carry no CustomizeItemMobile; drops without one, or with no ship,
        // are ignored.
        var itemMobile = eventData.pointerDrag.GetComponent<CustomizeItemMobile>();
        if (itemMobile == null || T_Core.MyShip == null)
        {
            return;
        }

        // The same seven types as in UpdateLockIcon are refused while decor is locked.
        if (T_Core.MyShip.LockSetDecor && itemMobile.TovarData != null && itemMobile.TovarData.Tovar != null)
        {
            var type = itemMobile.TovarData.Tovar._Type;
            if (type == AWE_global.SlotType.Herb ||
                type == AWE_global.SlotType.decor_nose ||
                type == AWE_global.SlotType.decor_aura ||
                type == AWE_global.SlotType.decor_bort ||
                type == AWE_global.SlotType.decor_patch ||
                type == AWE_global.SlotType.decor_water ||
                type == AWE_global.SlotType.Flag)
            {
                H_Message.ShowMessage("grim_reaper_lock_decor", "OK", (System.Action)null, null);
                return;
            }
        }

        // The type must equal the slot's EquipType and the item must allow dragging before
        // listeners are told.
        if (itemMobile && itemMobile.CanDragging && itemMobile.TovarData.Tovar._Type == EquipSlot.EquipType)
        {
            OnAcceptDrop(this, itemMobile);
        }
        // Runs whether or not the drop was accepted above, and records ConfigPanel's current index
        // for the dropped item's type.
        if (itemMobile.TovarData != null && itemMobile.TovarData.Tovar != null)
        {
            AWE_global.SlotType tovarType = itemMobile.TovarData.Tovar._Type;
            switch (tovarType)
            {
                // Team types and any unlisted types leave the stored indexes unchanged.
                case AWE_global.SlotType.Team_Canon:
                case AWE_global.SlotType.Team_Parus:
                case AWE_global.SlotType.Team_Abordage:
                case AWE_global.SlotType.Team_wunded:
                    break;

                case AWE_global.SlotType.Herb:
                    ConfigCustomizeMobile.herbIndexOnship = ConfigPanel.HerbIndex;
                    break;
                case AWE_global.SlotType.Flag:
                    ConfigCustomizeMobile.flagIndexOnship = ConfigPanel.FlagIndex;
                    break;
                case AWE_global.SlotType.decor_nose:
                    ConfigCustomizeMobile.noseIndexOnship = ConfigPanel.Decor_Index_Nose;
                    break;
                case AWE_global.SlotType.Case_color:
                    ConfigCustomizeMobile.caseIndexOnship = ConfigPanel.CaseColorIndex;
                    break;
                case AWE_global.SlotType.decor_aura:
                    ConfigCustomizeMobile.auraIndexOnship = ConfigPanel.Decor_Index_Aura;
                    break;
                case AWE_global.SlotType.decor_bort:
                    ConfigCustomizeMobile.bortIndexOnship = ConfigPanel.Decor_Index_Bort;
                    break;
                case AWE_global.SlotType.decor_patch:
                    ConfigCustomizeMobile.patchIndexOnship = ConfigPanel.Decor_Index_Patch;
                    break;
                case AWE_global.SlotType.decor_water:
                    ConfigCustomizeMobile.waterIndexOnship = ConfigPanel.Decor_Index_Watr;
                    break;
            }
        }
    }
}
