/*
 * Drives the mobile shipyard screen, which switches between a ships view and a customize view that
 * share one horizontal strip of item tiles built from the saved inventory and, in town, from the
 * town sale list. GetTovars turns the profile's item arrays into tovar/state pairs and refreshes
 * the equip slots, and SetScrollItems creates tiles from those pairs. Static tile and slot events
 * send selection, drag and drop back into this component. Selecting a tile through
 * SetSelectedScrollItem decides which action panels show, may spawn a preview ship, and moves the
 * camera and a tweened light. Equipping, buying, selling and changing ships write slot indexes
 * into SavesManager.Profile and recalculate ship parameters, while static pending indexes carry
 * cosmetic choices back to the ship whenever SetShipsView runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Receives tile selection, drag state and slot drops through static events that OnEnable
/// subscribes and OnDisable removes, so a second enabled instance would handle every event twice.
/// </summary>
public class ConfigCustomizeMobile : SingletonMonoBehaviour<ConfigCustomizeMobile>
{
    [SerializeField] private Transform equipSlotsPanel;
    /// <summary>
    /// The order of this array sets the type order of the customize-view sort, and each slot's
    /// Auto_InedxNumber indexes allSlotsEqIndx in the saved profile.
    /// </summary>
    [SerializeField] private CustomizeEquipSlotMobile[] customizeEquipSlots;
    /// <summary>
    /// Used on its own by the ships view; its EquippedTovarData is the ship currently equipped,
    /// which the repair, sell and ship-change code compare against.
    /// </summary>
    [SerializeField] private CustomizeEquipSlotMobile shipEquipSlot;
    [SerializeField] private ScrollRect scrollItemsRect;
    [SerializeField] private Transform scrollItemsPanel;
    [SerializeField] private ToggleGroup scrollItemsToggleGroup;
    [SerializeField] private Transform actionsPanel;
    [SerializeField] private Transform rewardPanel;
    [SerializeField] private Transform buySellPanel;
    [SerializeField] private Text buySellTitleText;
    [SerializeField] private Text buySellPriceText;
    [SerializeField] private Transform repairPanel;
    [SerializeField] private Text repairPriceText;
    [SerializeField] private Transform choosePanel;
    [SerializeField] private Button chooseButton;
    [SerializeField] private Text shipTitleText;
    [SerializeField] private CustomizeItemMobile customizeItemPrefab;
    /// <summary>
    /// One instance each of this and the slot highlight is created in OnEnable and then moved
    /// between tiles and slots instead of being re-created.
    /// </summary>
    [SerializeField] private RectTransform selectionPrefab;
    [SerializeField] private RectTransform equipSlotSelectionPrefab;
    [SerializeField] private Button customizeButton;
    [SerializeField] private Light lightPrefab;
    [SerializeField] private Alert repairAlert;
    [SerializeField] private Text actionText;
    [SerializeField] private CraftComponentMobile craftComponentPrefab;
    [SerializeField] private RectTransform craftComponentsPanel;
    [SerializeField] private HelpContentData helpData;

    /// <summary>
    /// A fresh copy is instantiated each time the smaller-ship warning is shown.
    /// </summary>
    [SerializeField] private Transform warnSmallerShipImagePrefab;

    /// <summary>
    /// Camera that the ships view and OnDisable switch back to when a different camera is active.
    /// </summary>
    private const string CameraName = "H_Camera_Main";

    /// <summary>
    /// Tiles currently in the strip, in display order; positions in this list are used to compute
    /// scroll positions.
    /// </summary>
    private List<CustomizeItemMobile> scrollItems = new List<CustomizeItemMobile>();
    /// <summary>
    /// Inventory entries whose ID matches one of the empty placeholder IDs. Each GetTovars call
    /// rebuilds it, and it is used to hide those tiles, to enable slot popups, and to pick what a
    /// cleared slot falls back to.
    /// </summary>
    private List<TovarData> emptyTovars;
    private RectTransform selection;
    private RectTransform equipSlotSelection;
    /// <summary>
    /// Last tile that was toggled on; the buy, sell and choose buttons act on it.
    /// </summary>
    private CustomizeItemMobile selectedScrollItem;
    private Light lightInstance;
    /// <summary>
    /// Set from tile drag events and read in Update to freeze horizontal scrolling while a tile is
    /// being dragged.
    /// </summary>
    private bool isAnyItemDragging;
    /// <summary>
    /// Camera rotation limit captured on enable and written back in OnDisable.
    /// </summary>
    private float cameraStartRotLimitXDirection;
    /// <summary>
    /// Temporary ship spawned to show an unequipped ship; null or destroyed whenever the player's
    /// own ship is shown.
    /// </summary>
    private Ship previewShip;
    /// <summary>
    /// Static so other code can read the current view without an instance; OnDisable sets it back
    /// to false.
    /// </summary>
    private static bool isShipsView;
    private bool isBuyMode;
    /// <summary>
    /// True while the ships view is up, because SetShipsView shows the button and SetCustomizeView
    /// hides it.
    /// </summary>
    public bool IsActiveCustomizeButton()
    {
        return customizeButton.isActiveAndEnabled;
    }
    public static bool IsShipsView
    {
        get { return ConfigCustomizeMobile.isShipsView; }
        private set { ConfigCustomizeMobile.isShipsView = value; }
    }

    public bool IsBuyMode
    {
        get { return isBuyMode; }
        // Besides storing the mode, the setter relabels the buy/sell panel title with the
        // localized upper-case word for that mode.
        set
        {
            isBuyMode = value;
            buySellTitleText.text = IsBuyMode ?  H_Localization.GetTextLang("buy").ToUpper() : H_Localization.GetTextLang("sell").ToUpper();
        }
    }

    /// <summary>
    /// Subscribes to the static tile and slot events, creates the selection frames and the light,
    /// forces full sails, saves camera settings, takes a snapshot of the decor indexes and then
    /// opens the ships view.
    /// </summary>
    private void OnEnable()
    {
        CustomizeEquipSlotMobile.OnAcceptDrop += CustomizeEquipSlotOnAcceptDrop;
        CustomizeItemMobile.OnToggleValueChanged += CustomizeItemOnToggleValueChanged;
        CustomizeItemMobile.OnDragStateChanged += CustomizeItemMobileOnDragStateChanged;
        // The frame is stretched to its parent through 0..1 anchors; SetSelectedScrollItem zeroes
        // sizeDelta so it fills the tile's SelectionPlace exactly.
        selection = Instantiate(selectionPrefab);
        selection.pivot = new Vector3(0.5f, 0.5f);
        selection.anchorMin = Vector2.zero;
        selection.anchorMax = Vector2.one;
        equipSlotSelection = Instantiate(equipSlotSelectionPrefab);
        equipSlotSelection.gameObject.SetActive(false);
        lightInstance = Instantiate(lightPrefab);
        StartCoroutine(LightCoroutine());
        // Full sails stay forced while the screen is open and are switched off again in OnDisable.
        T_Core.MyShip.AlwaysShowFullSails = true;
        T_Core.MyShip.SailsRefresh();
        cameraStartRotLimitXDirection = H_camera.CurCamera.Rot_Limit_X_direction;

        // Stores the current decor indexes as pending values. SetShipsView writes a pending value
        // back only when it differs, so right after enabling these cause no change. Herb and flag
        // are taken only in SetCustomizeView.
        noseIndexOnship = ConfigPanel.Decor_Index_Nose;
        caseIndexOnship = ConfigPanel.CaseColorIndex;
        auraIndexOnship = ConfigPanel.Decor_Index_Aura;
        bortIndexOnship = ConfigPanel.Decor_Index_Bort;
        patchIndexOnship = ConfigPanel.Decor_Index_Patch;
        waterIndexOnship = ConfigPanel.Decor_Index_Watr;
        
        SetShipsView();
    }

    /// <summary>
    /// Reverses everything OnEnable and the views changed: event handlers, selection objects,
    /// light, sails, camera, preview ship and the ship info panel.
    /// </summary>
    private void OnDisable()
    {
        // During application quit the teardown is skipped, and the objects touched below are not
        // accessed.
        if (H_Core.isApplicationQuitting) { return; }

        CustomizeEquipSlotMobile.OnAcceptDrop -= CustomizeEquipSlotOnAcceptDrop;
        CustomizeItemMobile.OnToggleValueChanged -= CustomizeItemOnToggleValueChanged;
        CustomizeItemMobile.OnDragStateChanged -= CustomizeItemMobileOnDragStateChanged;
        Destroy(selection.gameObject);
        Destroy(equipSlotSelection.gameObject);
        IsShipsView = false;
        StopAllCoroutines();
        LeanTween.cancel(lightInstance.gameObject);
        Destroy(lightInstance.gameObject);
        T_Core.MyShip.AlwaysShowFullSails = false;
        T_Core.MyShip.SailsRefresh();

        // A tile selection may have moved to one of the ship's close-up cameras, so the default
        // camera is restored before it is reset.
        if (H_camera.CurCamera.name != ConfigCustomizeMobile.CameraName)
        {
            H_camera.ChangeCamera(ConfigCustomizeMobile.CameraName);
        }

        H_camera.CurCamera.transform.localPosition = Vector3.zero;
        H_camera.CurCamera.Rot_Limit_X_direction = cameraStartRotLimitXDirection;
        // The preview ship is removed and the player's ship, which may have been hidden for a
        // preview, is shown again.
        DestroyPreviewShip();
        T_Core.MyShip.gameObject.SetActive(true);

        // The info panel is refilled from the equipped ship, because it may still hold a previewed
        // ship's stats.
        ConfigPanel.Singleton.Info_ship_mobile.FillShipParameters(ConfigPanel.Singleton.GetMyShipTovar());
        ConfigPanel.Singleton.Info_ship_mobile.ChangeState(false);
        ConfigPanel.Singleton.Info_ship_mobile.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every 10 seconds reads the map time. When it is strictly between 11 and 19, the light range
    /// is tweened to 0 over 5 seconds; otherwise it is tweened back to its starting range. For
    /// example, time 12 fades the light out and time 20 brings it back. The tweens belong to the
    /// light's GameObject, so LeanTween.cancel in OnDisable stops them.
    /// </summary>
    private IEnumerator LightCoroutine()
    {
        // The prefab's starting range is used as the full range to restore.
        var lightMaxRange = lightInstance.range;
        var tweenTime = 5f;
        
        while (enabled)
        {
            var map = SavesManager.Profile.map;
            var isNight = map.time > 11 && map.time < 19;
            
            // A tween starts only while the range is not yet at its target, so once the light is
            // fully faded or fully restored, later ticks do nothing.
            if (isNight && lightInstance.range != 0)
            {
                LeanTween.value(lightInstance.gameObject, f => lightInstance.range = f, lightInstance.range, 0, tweenTime);
            }
            else if (!isNight && lightInstance.range != lightMaxRange)
            {
                LeanTween.value(lightInstance.gameObject, f => lightInstance.range = f, lightInstance.range, lightMaxRange, tweenTime);
            }
            
            yield return new WaitForSeconds(10);
        }
    }

    /// <summary>
    /// Switches to the customize view: takes a snapshot of the pending cosmetic indexes, shows the
    /// equip slots, builds and sorts the strip for all customize slots, selects the first tile, and
    /// registers a back action that returns to the ships view.
    /// </summary>
    private void SetCustomizeView()
    {
        // Pending indexes are reset to the current ship state here, so SetShipsView applies only
        // what the player changes from this point on.
        herbIndexOnship = ConfigPanel.HerbIndex;
        flagIndexOnship = ConfigPanel.FlagIndex;
        noseIndexOnship = ConfigPanel.Decor_Index_Nose;
        caseIndexOnship = ConfigPanel.CaseColorIndex;
        auraIndexOnship = ConfigPanel.Decor_Index_Aura;
        bortIndexOnship = ConfigPanel.Decor_Index_Bort;
        patchIndexOnship = ConfigPanel.Decor_Index_Patch;
        waterIndexOnship = ConfigPanel.Decor_Index_Watr;
        NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_7"));
        ConfigPanel.Singleton.CurrentHelpDataMobile = null;
        IsShipsView = false;
        customizeButton.gameObject.SetActive(false);
        actionsPanel.gameObject.SetActive(false);
        shipTitleText.gameObject.SetActive(false);
        repairPanel.gameObject.SetActive(false);
        choosePanel.gameObject.SetActive(false);
        rewardPanel.gameObject.SetActive(false);
        equipSlotsPanel.gameObject.SetActive(true);
        buySellPanel.gameObject.SetActive(true);
        // Each slot's equip type in array order; used as the primary sort key.
        var itemsOrder = customizeEquipSlots.Select(s => s.EquipSlot.EquipType).ToArray();
        var stateOrder = GetStateOrder();
        // GetTovars also sets each slot's EquippedTovarData and rebuilds emptyTovars, so the popup
        // loop below has to run after it.
        var items = GetTovars(customizeEquipSlots);
        
        foreach (var equipSlot in customizeEquipSlots)
        {
            // A slot's info popup is enabled only while the slot holds an empty placeholder item.
            equipSlot.PopupInfo.enabled = emptyTovars.Exists(e => e.Tovar._ID.Equals(equipSlot.EquippedTovarData.Tovar._ID, StringComparison.OrdinalIgnoreCase));
        }

        // Sorts by slot type order, then by SysIndex, then by state rank. For example, two entries
        // of the same herb, one Equipped and one CanSellOrEquip, get ranks 0 and 3, so the
        // equipped one comes first. A type missing from itemsOrder gets index -1 and sorts before
        // all others.
        items.Sort((item1, item2) =>
        {
            var comparing = Array.IndexOf(itemsOrder, item1.Key.Tovar._Type).CompareTo
                (Array.IndexOf(itemsOrder, item2.Key.Tovar._Type));

            if (comparing == 0)
            {
                comparing = item1.Key.Tovar._SysIndex.CompareTo(item2.Key.Tovar._SysIndex);
            }

            if (comparing == 0)
            {
                return Array.IndexOf(stateOrder, item1.Value).CompareTo(Array.IndexOf(stateOrder, item2.Value));
            }
            
            return comparing;
        });
        // Old tiles are destroyed before new ones are created, so scrollItems holds only this
        // view's tiles.
        ClearScrollItems();
        SetScrollItems(items);
        SetSelectionOnFirst();
        // Scrolls the strip back to its left end.
        scrollItemsRect.horizontalNormalizedPosition = 0f;
        // Registers a back action so that going back from this view returns to the ships view.
        ConfigPanel.Singleton.PushBackActionMobile(() => SetShipsView());
        DestroyPreviewShip();
        T_Core.MyShip.gameObject.SetActive(true);

        ConfigPanel.Singleton.Info_ship_mobile.ChangeState(false);
        ConfigPanel.Singleton.Info_ship_mobile.gameObject.SetActive(false);
        // Slot lock icons are refreshed after the slots got their EquippedTovarData in GetTovars.
        foreach (var item in customizeEquipSlots)
        {
            item.UpdateLockIcon();
        }
    }

    /// <summary>
    /// Pending cosmetic indexes that SetShipsView applies to the ship. Herb, flag and case use -1
    /// to mean nothing is pending. Nose, aura, bort, patch and water use -2 for that, so their
    /// starting value of -1 is a real index that can be written.
    /// </summary>
    public static int herbIndexOnship = -1;
    public static int flagIndexOnship;
    public static int noseIndexOnship = -1;
    public static int caseIndexOnship;
    public static int auraIndexOnship = -1;
    public static int bortIndexOnship = -1;
    public static int patchIndexOnship = -1;
    public static int waterIndexOnship = -1;
    /// <summary>
    /// Applies any pending cosmetic index that differs from ConfigPanel's value, then builds the
    /// ships strip from the ship slot plus every priced ship in the tovar list, and selects the
    /// equipped ship. A pending value is cleared to its sentinel only after it has been applied;
    /// when it already matches, it stays as it is.
    /// </summary>
    private void SetShipsView()
    {
        if(herbIndexOnship != -1)
        {
            if(ConfigPanel.HerbIndex != herbIndexOnship)
            {
                ConfigPanel.HerbIndex = herbIndexOnship;
                T_Core.MyShip.SetHerb(ConfigPanel.HerbIndex);
                herbIndexOnship = -1;
            }
        }
        if(flagIndexOnship != -1)
        {
            // A pending flag index of 0 is replaced by the current flag index, so it never changes
            // the flag.
            if(flagIndexOnship == 0)
            {
                flagIndexOnship = ConfigPanel.FlagIndex;
            }
            if(ConfigPanel.FlagIndex != flagIndexOnship)
            {
                ConfigPanel.FlagIndex = flagIndexOnship;
                T_Core.MyShip.SetFlag(ConfigPanel.FlagIndex, false);
                flagIndexOnship = -1;
            }
        }
        if (noseIndexOnship != -2)
        {
            if(ConfigPanel.Decor_Index_Nose != noseIndexOnship)
            {
                ConfigPanel.Decor_Index_Nose = noseIndexOnship;
                T_Core.MyShip.SetDecor_Nose(ConfigPanel.Decor_Index_Nose);
                noseIndexOnship = -2;
            }
        }
        if (caseIndexOnship != -1)
        {
            if (ConfigPanel.CaseColorIndex != caseIndexOnship)
            {
                ConfigPanel.CaseColorIndex = caseIndexOnship;
                T_Core.MyShip.SetCaseColor(ConfigPanel.CaseColorIndex);
                caseIndexOnship = -1;
            }
        }
        if (auraIndexOnship != -2)
        {
            if (ConfigPanel.Decor_Index_Aura != auraIndexOnship)
            {
                ConfigPanel.Decor_Index_Aura = auraIndexOnship;
                T_Core.MyShip.SetDecor_Aura(ConfigPanel.Decor_Index_Aura);
                auraIndexOnship = -2;
            }
        }
        if (bortIndexOnship != -2)
        {
            if (ConfigPanel.Decor_Index_Bort != bortIndexOnship)
            {
                ConfigPanel.Decor_Index_Bort = bortIndexOnship;
                T_Core.MyShip.SetDecor_Bort(ConfigPanel.Decor_Index_Bort);
                bortIndexOnship = -2;
            }
        }
        if (patchIndexOnship != -2)
        {
            if (ConfigPanel.Decor_Index_Patch != patchIndexOnship)
            {
                ConfigPanel.Decor_Index_Patch = patchIndexOnship;
                T_Core.MyShip.SetDecor_Patch(ConfigPanel.Decor_Index_Patch);
                patchIndexOnship = -2;
            }
        }
        if (waterIndexOnship != -2)
        {
            if (ConfigPanel.Decor_Index_Watr != waterIndexOnship)
            {
                ConfigPanel.Decor_Index_Watr = waterIndexOnship;
                T_Core.MyShip.SetDecor_Water(ConfigPanel.Decor_Index_Watr);
                waterIndexOnship = -2;
            }
        }

        NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("shipyard_title"));
        ConfigPanel.Singleton.CurrentHelpDataMobile = helpData;
        IsShipsView = true;
        equipSlotsPanel.gameObject.SetActive(false);
        actionsPanel.gameObject.SetActive(false);
        customizeButton.gameObject.SetActive(true);
        shipTitleText.gameObject.SetActive(true);
        repairPanel.gameObject.SetActive(true);
        choosePanel.gameObject.SetActive(true);
        chooseButton.interactable = true;
        buySellPanel.gameObject.SetActive(true);
        repairAlert.RedMarkerMobile();
        rewardPanel.gameObject.SetActive(false);

        // Any preview left from a previous selection is removed before the strip is rebuilt.
        if (previewShip)
        {
            Destroy(previewShip.gameObject);
        }
        
        var stateOrder = GetStateOrder();
        // Only the ship slot is passed in, so only ship entries come back; emptyTovars is also
        // rebuilt for ships only.
        var items = GetTovars(shipEquipSlot);
        var towersShips = ConfigPanel.Singleton.TowarListLoad.Tovars;
        
        for (int i = 0; i < towersShips.Count; i++)
        {
            var tovarTow = towersShips[i];

            // Every ship in the tovar list with a positive price is offered; those the player does
            // not own are added as Locked.
            if(tovarTow._Type == AWE_global.SlotType.SHIP && tovarTow._Price.Get() > 0)
            {
                var tws = items.Find(t => t.Key.Tovar._ID.Equals(tovarTow._ID, StringComparison.OrdinalIgnoreCase));

                // List.Find returns the default pair when nothing matches, so equality with the
                // default pair is the "not owned" test.
                if (tws.Equals(default(KeyValuePair<TovarData, CustomizeItemMobile.States>)))
                {
                    var ts = new KeyValuePair<TovarData, CustomizeItemMobile.States>
                        (new TovarData(tovarTow), CustomizeItemMobile.States.Locked);
                    items.Add(ts);
                }
            }
        }
        // Sorts by state rank only. List.Sort is not stable, so ships that share a state may not
        // stay in tovar-list order.
        items.Sort((item1, item2) =>
        {
            return Array.IndexOf(stateOrder, item1.Value).CompareTo(Array.IndexOf(stateOrder, item2.Value));
        });
        ClearScrollItems();
        SetScrollItems(items);
        // Runs as a coroutine because the scroll position has to be set one frame later, after the
        // layout has been built.
        StartCoroutine(SetSelectionOnEquipped());
        scrollItemsRect.horizontalNormalizedPosition = 0f;
        DestroyPreviewShip();
        T_Core.MyShip.gameObject.SetActive(true);

        // The ship info panel is shown only in the ships view; SetCustomizeView and OnDisable hide
        // it.
        ConfigPanel.Singleton.Info_ship_mobile.ChangeState(true);
        ConfigPanel.Singleton.Info_ship_mobile.gameObject.SetActive(true);
    }

    /// <summary>
    /// Ranking used in the sorts: Equipped 0, CanEquip 1, CanBuy 2, CanSellOrEquip 3, Locked 4. Any
    /// state not listed, such as CanRewarded or LockedCanSell, gets -1 and sorts before Equipped.
    /// </summary>
    private CustomizeItemMobile.States[] GetStateOrder()
    {
        return new CustomizeItemMobile.States[]
        {
            CustomizeItemMobile.States.Equipped,
            CustomizeItemMobile.States.CanEquip,
            CustomizeItemMobile.States.CanBuy,
            CustomizeItemMobile.States.CanSellOrEquip,
            CustomizeItemMobile.States.Locked
        };
    }

    /// <summary>
    /// Creates one tile per pair, in list order, skipping DLC items whose DLC flag is off and all
    /// empty placeholders, and sets the count shown on ship tiles.
    /// </summary>
    private void SetScrollItems(List<KeyValuePair<TovarData, CustomizeItemMobile.States>> items)
    {
        // The equipped entry, whose inventory index is compared below to split a ship stack
        // between two tiles.
        var equi = items.Find(i => i.Value == CustomizeItemMobile.States.Equipped);
        SaveDataProfile itemCountList = SavesManager.Profile;
        
        foreach (var item in items)
        {
            var tovar = item.Key.Tovar;
            var tovarIndex = item.Key.TovarIndex;

            if (!H_Core.DLC_LANDING && tovar._ID == "ShipGaleoDLC")
            {
                continue;
            }
            
            if (!H_Core.DLC_CHINE && (tovar._ID == "JunkSmallDLC" || tovar._ID == "JunkBigDLC"))
            {
                continue;
            }

            // Placeholder items never get a tile; they only act as the empty state of a slot.
            if (emptyTovars.Find(e => e.Tovar._ID.Equals(tovar._ID, StringComparison.OrdinalIgnoreCase)) != null)
            {
                continue;
            }

            var scrollItem = Instantiate(customizeItemPrefab);
            // Passing false keeps the prefab's local layout values instead of its world position.
            scrollItem.transform.SetParent(scrollItemsPanel, false);
            scrollItem.State = item.Value;
            ConfigPanel.SetIconTovar(tovar, scrollItem.IconImage, true);
            scrollItem.TovarData = item.Key;
            scrollItem.Toggle.group = scrollItemsToggleGroup;
            // Tiles start switched off, so turning one on later raises OnToggleValueChanged and
            // runs SetSelectedScrollItem.
            scrollItem.Toggle.isOn = false;
            // While dragging, the tile is reparented under this component's transform, so it can
            // move outside the scroll viewport.
            scrollItem.ParentOnDrag = transform;
            scrollItem.AssignScrollRect = scrollItemsRect;
            SetScrollItemCanDragging(scrollItem);
            scrollItems.Add(scrollItem);

            // Ship tiles show how many of that ship are owned, based on the profile count at their
            // inventory index.
            if (tovar._Type == AWE_global.SlotType.SHIP)
            {
                if (tovarIndex > 0)
                {
                    scrollItem.Count = itemCountList.itemCount[tovarIndex].Get();

                    if (scrollItem.TovarData.TovarIndex == equi.Key.TovarIndex)
                    {
                        var icactual =  itemCountList.itemCount[tovarIndex].Get();
                        // When one inventory stack backs both the equipped tile and a sellable
                        // tile, the equipped tile shows 1 and the other shows the remainder. For
                        // example, 3 owned gives 1 and 2.
                        scrollItem.Count = scrollItem.State == CustomizeItemMobile.States.Equipped ? 1 : icactual - 1;

                    }
                }
            }
        }
    }

    /// <summary>
    /// Only non-ship items that are owned, meaning CanEquip, CanSellOrEquip or Equipped, can be
    /// dragged onto an equip slot; ships are changed with the choose button instead.
    /// </summary>
    private void SetScrollItemCanDragging(CustomizeItemMobile scrollItem)
    {
        scrollItem.CanDragging = scrollItem.TovarData.Tovar._Type != AWE_global.SlotType.SHIP &&
                                 (scrollItem.State == CustomizeItemMobile.States.CanEquip ||
                                  scrollItem.State == CustomizeItemMobile.States.CanSellOrEquip ||
                                  scrollItem.State == CustomizeItemMobile.States.Equipped);
    }

    /// <summary>
    /// Turning on the first tile fires its toggle event, which moves the selection there. With an
    /// empty strip, the selection frame is hidden instead.
    /// </summary>
    private void SetSelectionOnFirst()
    {
        if (scrollItems.Count == 0)
        {
            selection.gameObject.SetActive(false);
        }
        else
        {
            scrollItems[0].Toggle.isOn = true;
        }
    }

    /// <summary>
    /// Turns on the equipped tile, waits one frame for the layout, then scrolls in proportion to
    /// its position. For example, index 3 of 10 tiles gives a position of 0.3.
    /// </summary>
    private IEnumerator SetSelectionOnEquipped()
    {
        var equipped = scrollItems.Find(i => i.State == CustomizeItemMobile.States.Equipped);
        
        if (equipped != null)
        {
            equipped.Toggle.isOn = true;
            yield return null;
            scrollItemsRect.horizontalNormalizedPosition =
                (float) scrollItems.IndexOf(equipped) / scrollItems.Count;
        }
        else
        {
            selection.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Turns profile inventory data into tovar/state pairs for the given slot types. As side
    /// effects, it rebuilds emptyTovars and sets the EquippedTovarData and icon of each slot that
    /// has an equipped stack.
    /// </summary>
    private List<KeyValuePair<TovarData, CustomizeItemMobile.States>> GetTovars(params CustomizeEquipSlotMobile[] equipSlots)
    {
        var equipSlotTypes = equipSlots.Select(e => e.EquipSlot.EquipType).ToArray();
        emptyTovars = new List<TovarData>();
        // Placeholder IDs standing for an empty slot, compared without regard to case.
        string[] EmptyTovarIDs = new string[] { "Herb_1", "Nose_0", "Bort_0", "Patch_0", "Water_0", "Aura_0" };
        var items = new List<KeyValuePair<TovarData, CustomizeItemMobile.States>>();
        // The three names all refer to the same profile object.
        var itemCountList = SavesManager.Profile;
        var itemWhereList = SavesManager.Profile;
        var SlotEqIndx = SavesManager.Profile;

        // Each index a is an inventory position: itemProduct[a] is an index into the tovar list,
        // and itemCount and itemWhere hold the count and location for that position.
        for (int a = 0; a < itemCountList.itemCount.Length; a++) 
        {
            // A negative product index marks an unused inventory position.
            var itemProductIndex = (int)itemCountList.itemProduct[a];

            if (itemProductIndex >= 0)
            {
                var itemTovar = ConfigPanel.Singleton.TowarListLoad.Tovars[itemProductIndex];

                if (Array.Exists(equipSlotTypes, it => it == itemTovar._Type))
                {
                    // The entry keeps the inventory position a, which is later written into
                    // allSlotsEqIndx when the item is equipped.
                    var td = new TovarData(itemTovar, a);

                    if (Array.Exists(EmptyTovarIDs, e => e.Equals(itemTovar._ID, StringComparison.OrdinalIgnoreCase)))
                    {
                        emptyTovars.Add(td);
                    }

                    var value = (int)itemCountList.itemCount[a];
                    int where = (int)itemWhereList.itemWhere[a];

                    // Only stacks with at least one item and location 0 are listed.
                    if (value >= 1f && where == 0)
                    {
                        var equipSlot = Array.Find(equipSlots, es => es.EquipSlot.EquipType == itemTovar._Type);
                        // The slot's saved equipped index is an inventory position. When it equals
                        // a, this stack is the equipped one.
                        var equippedTovarIndex = SlotEqIndx.allSlotsEqIndx[equipSlot.EquipSlot.Auto_InedxNumber].Get();

                        if (equippedTovarIndex == a)
                        {
                            items.Add(new KeyValuePair<TovarData, CustomizeItemMobile.States>(td, CustomizeItemMobile.States.Equipped));
                            equipSlot.EquippedTovarData = td;

                            if (equipSlot.IconImage)
                            {
                                ConfigPanel.SetIconTovar(equipSlot.EquippedTovarData.Tovar, equipSlot.IconImage, true);
                            }

                            // A stack of more than one of an equipped item also gets a second
                            // CanSellOrEquip entry for the extras, but only if the item can be
                            // gotten rid of.
                            if (value > 1 && td.Tovar.CanGetRidOf)
                            {
                                items.Add(new KeyValuePair<TovarData, CustomizeItemMobile.States>(td, 
                                    CustomizeItemMobile.States.CanSellOrEquip));
                            }
                        }
                        else
                        {
                            // Owned items that are not equipped can be sold only in town and only
                            // if CanGetRidOf is set; otherwise they are offered for equipping
                            // only.
                            if (Events.InTown)
                            {
                                if (td.Tovar.CanGetRidOf)
                                {
                                    items.Add(new KeyValuePair<TovarData, CustomizeItemMobile.States>(td,
                                        CustomizeItemMobile.States.CanSellOrEquip));
                                }
                                else
                                {
                                    items.Add(new KeyValuePair<TovarData, CustomizeItemMobile.States>(td,
                                        CustomizeItemMobile.States.CanEquip));
                                }
                            }
                            else
                            {
                                items.Add(new KeyValuePair<TovarData, CustomizeItemMobile.States>(td, CustomizeItemMobile.States.CanEquip));
                            }

                        }
                    }
                }
            }
        }

        // In town, sale-list items of these slot types are added as CanBuy when the player owns
        // none of them and their price is positive.
        if (Events.InTown)
        {
            for (int y = 0; y < Events.InTown_sale_list.Length; y++)
            {
                var inTownTovar = Events.InTown_sale_list[y];
                bool isEquippedType = false;

                // These sale-list IDs are left out while the DLC_CHINE flag is off.
                if (!H_Core.DLC_CHINE && Array.Exists(new string[] { "dlcHerb_23", "dlcHerb_24", "dlcHerb_25", 
                    "dlcHerb_26", "dlcHerb_27", "dlcNose_6", "dlcGuns07" }, e => e.Equals(inTownTovar._ID, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }

                if (Array.Exists(equipSlotTypes, it => it == inTownTovar._Type))
                {
                    for (int x = 0; x < itemCountList.itemProduct.Length; x++)
                    {
                        // An item counts as owned when any inventory position with a positive
                        // count refers to its SysIndex.
                        if ((int)itemCountList.itemCount[x] > 0 && (int)itemCountList.itemProduct[x] == inTownTovar._SysIndex)
                        {
                            isEquippedType = true;
                            break;
                        }
                    }

                    if (!isEquippedType && inTownTovar._Price.Get() > 0)
                    {
                        items.Add(new KeyValuePair<TovarData, CustomizeItemMobile.States>(new TovarData(inTownTovar), CustomizeItemMobile.States.CanBuy));
                    }
                }
            }
        }

        return items;
    }

    /// <summary>
    /// Clears a slot back to its empty placeholder. Flag and case colour slots, and slots already
    /// holding a placeholder, are left unchanged.
    /// </summary>
    public void UnEquipSlot(CustomizeEquipSlotMobile customizeEquipSlot)
    {
        if (customizeEquipSlot.EquippedTovarData.Tovar._Type == AWE_global.SlotType.Flag ||
            customizeEquipSlot.EquippedTovarData.Tovar._Type == AWE_global.SlotType.Case_color ||
            emptyTovars.Find(e => e.Tovar._ID.Equals(customizeEquipSlot.EquippedTovarData.Tovar._ID, StringComparison.OrdinalIgnoreCase)) != null)
        {
            return;
        }

        var item = scrollItems.Find(i => i.TovarData.Tovar._ID.Equals(customizeEquipSlot.EquippedTovarData.Tovar._ID, StringComparison.OrdinalIgnoreCase));

        if (item != null)
        {
            // The tile of the removed item goes back to CanEquip; when no tile matches, only the
            // slot and the save data change.
            item.State = CustomizeItemMobile.States.CanEquip;
        }
        
        // The placeholder of the slot's type supplies the inventory position written to the save
        // and the icon shown in the slot.
        var emptyTovarData = emptyTovars.Find(e => e.Tovar._Type == customizeEquipSlot.EquipSlot.EquipType);
        SavesManager.Profile.allSlotsEqIndx[customizeEquipSlot.EquipSlot.Auto_InedxNumber] = (int_z)emptyTovarData.TovarIndex;
        customizeEquipSlot.EquippedTovarData = emptyTovarData;
        // The popup is enabled because the slot now holds a placeholder, matching the rule in
        // SetCustomizeView.
        customizeEquipSlot.PopupInfo.enabled = true;

        ConfigPanel.SetIconTovar(emptyTovarData.Tovar, customizeEquipSlot.IconImage, true);
        ConfigPanel.CalculateShipParametrs(true, true);

        // After the recalculation, ConfigPanel's current index for the cleared type is stored as
        // pending, so SetShipsView applies it when the ships view returns.
        if (customizeEquipSlot.EquippedTovarData.Tovar._Type == AWE_global.SlotType.Herb)
        {
            herbIndexOnship = ConfigPanel.HerbIndex;
        }
        if (customizeEquipSlot.EquippedTovarData.Tovar._Type == AWE_global.SlotType.decor_nose)
        {
            noseIndexOnship = ConfigPanel.Decor_Index_Nose;
        }
        if (customizeEquipSlot.EquippedTovarData.Tovar._Type == AWE_global.SlotType.Case_color)
        {
            caseIndexOnship = ConfigPanel.Decor_Index_Nose;
        }
        if (customizeEquipSlot.EquippedTovarData.Tovar._Type == AWE_global.SlotType.decor_aura)
        {
            auraIndexOnship = ConfigPanel.Decor_Index_Aura;
        }
        if (customizeEquipSlot.EquippedTovarData.Tovar._Type == AWE_global.SlotType.decor_bort)
        {
            bortIndexOnship = ConfigPanel.Decor_Index_Bort;
        }
        if (customizeEquipSlot.EquippedTovarData.Tovar._Type == AWE_global.SlotType.decor_patch)
        {
            patchIndexOnship = ConfigPanel.Decor_Index_Patch;
        }
        if (customizeEquipSlot.EquippedTovarData.Tovar._Type == AWE_global.SlotType.decor_water)
        {
            waterIndexOnship = ConfigPanel.Decor_Index_Watr;
        }
    }

    /// <summary>
    /// Handles a tile dropped on a slot: the previously equipped tile becomes CanEquip, the dropped
    /// one becomes Equipped, and its inventory position is saved into the slot's allSlotsEqIndx
    /// entry before the ship parameters are recalculated.
    /// </summary>
    private void CustomizeEquipSlotOnAcceptDrop(CustomizeEquipSlotMobile customizeEquipSlot,
        CustomizeItemMobile customizeItem)
    {
        var unEquippedItem =
            scrollItems.Find(i => i.TovarData.Tovar._ID.Equals(customizeEquipSlot.EquippedTovarData.Tovar._ID, StringComparison.OrdinalIgnoreCase));

        if (unEquippedItem != null)
        {
            unEquippedItem.State = CustomizeItemMobile.States.CanEquip;
        }
        
        var equippedItem = scrollItems.Find(i => i.TovarData.Tovar._ID.Equals(customizeItem.TovarData.Tovar._ID, StringComparison.OrdinalIgnoreCase));

        if (equippedItem != null)
        {
            equippedItem.State = CustomizeItemMobile.States.Equipped;
        }
        
        SavesManager.Profile.allSlotsEqIndx[customizeEquipSlot.EquipSlot.Auto_InedxNumber] =
            (int_z)customizeItem.TovarData.TovarIndex;
        customizeEquipSlot.EquippedTovarData = customizeItem.TovarData;
        // The popup is turned off because a real item, not a placeholder, is now in the slot.
        customizeEquipSlot.PopupInfo.enabled = false;
        ConfigPanel.SetIconTovar(customizeEquipSlot.EquippedTovarData.Tovar, customizeEquipSlot.IconImage, true);
        ConfigPanel.CalculateShipParametrs(true, true);
    }

    /// <summary>
    /// Destroys every tile and empties scrollItems.
    /// </summary>
    private void ClearScrollItems()
    {
        // The selection frame is parented inside a tile, so it is moved back under this transform
        // first; otherwise Destroy on that tile would also remove the shared frame.
        if (selection && gameObject.activeSelf)
        {
            selection.transform.SetParent(transform);
        }

        foreach (var item in scrollItems)
        {
            // Listeners are removed before destroying the tile, so nothing left on the toggle runs
            // during teardown.
            item.Toggle.onValueChanged.RemoveAllListeners();
            Destroy(item.gameObject);
        }
        
        scrollItems.Clear();
    }

    /// <summary>
    /// Only a toggle turning on selects a tile; the matching off event from the toggle group is
    /// ignored.
    /// </summary>
    private void CustomizeItemOnToggleValueChanged(CustomizeItemMobile customizeItem, bool isOn)
    {
        if (isOn)
        {
            SetSelectedScrollItem(customizeItem);                    
        }
    }

    /// <summary>
    /// Resets every action panel, then turns on the parts that fit the tile's state and type, moves
    /// the selection frames, switches camera and, for ships, may spawn a preview. After one frame,
    /// it scrolls the strip if the actions panel covers the tile.
    /// </summary>
    private void SetSelectedScrollItem(CustomizeItemMobile customizeItem)
    {
        selectedScrollItem = customizeItem;
        var tovar = customizeItem.TovarData.Tovar;
        var purchaser = Purchaser.Instance;
        
        selection.gameObject.SetActive(true);
        // Parenting without keeping world position, then zeroing position and size, makes the
        // stretched frame fill the tile's SelectionPlace.
        selection.SetParent(customizeItem.SelectionPlace, false);
        selection.anchoredPosition = Vector2.zero;
        selection.sizeDelta = Vector2.zero;
        actionsPanel.gameObject.SetActive(false);
        buySellPanel.gameObject.SetActive(false);
        repairPanel.gameObject.SetActive(false);
        choosePanel.gameObject.SetActive(false);
        actionText.gameObject.SetActive(false);
        rewardPanel.gameObject.SetActive(false);
        DestroyPreviewShip();

        // Destroy takes effect at the end of the frame, so childCount and GetChild indexes stay
        // valid while this loop runs.
        for (int i = 0; i < craftComponentsPanel.childCount; i++)
        {
            Destroy(craftComponentsPanel.GetChild(i).gameObject);
        }

        var sp = SavesManager.Profile;
        bool isEquippedType = false;
        
        switch (customizeItem.State)
        {
        case CustomizeItemMobile.States.CanRewarded:
                actionsPanel.gameObject.SetActive(true);
                buySellPanel.gameObject.SetActive(false);
                rewardPanel.gameObject.SetActive(true);
                break;
        case CustomizeItemMobile.States.CanBuy:
                IsBuyMode = true;
                // The shown buy price is the base price times the town offer multiplier, rounded.
                // For example, 1000 at 1.2 gives "-1200".
                buySellPriceText.text = "-" + Mathf.RoundToInt(tovar._Price.Get() * Events.InTown_serv_OFFER);
                actionsPanel.gameObject.SetActive(true);
                buySellPanel.gameObject.SetActive(true);
                
                // Lists each crafting component the price needs, with its required amount, in the
                // normal text colour when the profile holds enough and in the warning colour when
                // it does not.
                for (int i = 0; i < tovar._Price_TOW.Length; i++)
                {
                    var craftComponent = Instantiate(craftComponentPrefab);
                    ConfigPanel.SetIconTovar(tovar._Price_TOW[i], craftComponent.IconImage, true);
                    craftComponent.AmountText.text = tovar._Price_TOW_cnt[i].Get().ToString();
    
                    if (sp.GetTowarCountUNIVERSAL(tovar._Price_TOW[i]._SysIndex, 0) >= tovar._Price_TOW_cnt[i].Get())
                    {
                        craftComponent.AmountText.color = ConfigPanel.Singleton.Normal_text;
                    }
                    else
                    {
                        craftComponent.AmountText.color = ConfigPanel.Singleton.Reddy_text;
                    }
                    craftComponent.transform.SetParent(craftComponentsPanel, false);
                }
                break;
            case CustomizeItemMobile.States.CanSellOrEquip:
                IsBuyMode = false;

                // For this one item index outside that map number, the sell label is fixed; in all
                // other cases it is the rounded sell price times the offer multiplier.
                if (tovar._SysIndex == 353 && SavesManager.Profile.map.currentMapNumber != 3)
                {
                    buySellPriceText.text = "+120";
                }
                else
                {
                    buySellPriceText.text = "+" + Mathf.RoundToInt(tovar._Price_SELL.Get() * Events.InTown_serv_OFFER);
                }
                actionsPanel.gameObject.SetActive(true);
                buySellPanel.gameObject.SetActive(true);
                break;
            case CustomizeItemMobile.States.Locked:
                actionText.text = H_Localization.GetTextLang("not_available_port");
                actionText.gameObject.SetActive(true);
                break;
            case CustomizeItemMobile.States.LockedCanSell:
                actionText.text = H_Localization.GetTextLang("not_available_port");
                actionText.gameObject.SetActive(true);
                break;
        }

        // Ship-only extras: title, choose and repair panels, the player's ship or a preview, and
        // the info panel stats.
        if (tovar._Type == AWE_global.SlotType.SHIP)
        {
            shipTitleText.text = H_Localization.GetTextLang(tovar._ID);

            if (Events.InTown)
            {
                if (isEquippedType)
                {
                    choosePanel.gameObject.SetActive(true);
                    chooseButton.interactable = false;
                }
                else
                {
                    // In town, the choose panel shows only for ships the player owns and has not
                    // equipped.
                    choosePanel.gameObject.SetActive(
                        customizeItem.State == CustomizeItemMobile.States.CanEquip || 
                        customizeItem.State == CustomizeItemMobile.States.CanSellOrEquip);
                    chooseButton.interactable = true;
                }

                if (Events.InTown_serv_repair && ConfigPanel.Singleton.NeedRepair)
                {
                    var price = Services_Repair.singletone.RepairPrice.Get();
                    // Repair is offered only while the selected ship is the equipped one and the
                    // repair price is positive.
                    repairPanel.gameObject.SetActive(
                        tovar._ID.Equals(shipEquipSlot.EquippedTovarData.Tovar._ID, StringComparison.OrdinalIgnoreCase) && price > 0);
                    repairPriceText.text = "-" + price;
                }
            }
            // The actions panel is shown if at least one of its sub-panels is active after the
            // changes above.
            CheckActionPanelVisibility();

            if (customizeItem.State == CustomizeItemMobile.States.Equipped)
            {
                T_Core.MyShip.gameObject.SetActive(true);
            }
            else
            {
                T_Core.MyShip.gameObject.SetActive(false);
                // A preview ship is spawned at the player's ship pose while the real ship is
                // hidden; DestroyPreviewShip and OnDisable undo this.
                previewShip = T_Core.MySelf.InitShipAsPreview(tovar, T_Core.MyShip.transform.position,
                    T_Core.MyShip.transform.rotation);
            }
            ConfigPanel.Singleton.Info_ship_mobile.FillShipParameters(tovar);
            }
            // From here on the code runs for every selected type: a slot of the same type, if
            // there is one, gets the highlight.
            var equipSlot = Array.Find(customizeEquipSlots, s => s.EquipSlot.EquipType == tovar._Type);

            if (equipSlot)
            {
                equipSlotSelection.gameObject.SetActive(true);
                equipSlotSelection.anchoredPosition = Vector2.zero;
                // The highlight is first laid out on the slot, then moved to the slot's parent
                // while keeping its world position. Placing it at the slot's sibling index puts it
                // just before the slot, so it is drawn behind it.
                equipSlotSelection.SetParent(equipSlot.transform, false);
                equipSlotSelection.SetParent(equipSlot.transform.parent, true);
                var siblingIndex = equipSlot.transform.GetSiblingIndex();
                equipSlotSelection.SetSiblingIndex(siblingIndex);
            }
            else
            {
                equipSlotSelection.gameObject.SetActive(false);
            }

            ChangeCamera(tovar._Type);
            // After one frame of layout, if the actions panel covers the selected tile, the strip
            // scrolls one step past it. For example, index 4 of 10 gives (4+1)/10 = 0.5.
            this.ActionAfterFrame(() =>
            {
                if (customizeItem && actionsPanel.gameObject.activeSelf)
                {
                    if (actionsPanel.gameObject.GetWorldRect().Overlaps(customizeItem.gameObject.GetWorldRect()))
                    {
                        scrollItemsRect.horizontalNormalizedPosition = 
                            (scrollItems.IndexOf(customizeItem) + 1f) / scrollItems.Count;
                    }
                }
            });
    }

    /// <summary>
    /// Chooses a camera for the slot type. Cosmetic types use fixed entries of the ship's
    /// LeftRightDamageCamera array; ships use the default camera set up for the preview ship. The
    /// light is then attached to the active camera's holder.
    /// </summary>
    private void ChangeCamera(AWE_global.SlotType slotType)
    {
        switch (slotType)
        {
            case AWE_global.SlotType.Flag:
                H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[10]);
                break;
            case AWE_global.SlotType.Herb:
                H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[9]);
                break;
            case AWE_global.SlotType.decor_nose:
                H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[8]);
                break;
            case AWE_global.SlotType.Case_color:
            case AWE_global.SlotType.decor_aura:
            case AWE_global.SlotType.decor_water:
            case AWE_global.SlotType.decor_patch:
            case AWE_global.SlotType.decor_bort:
                H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[11]);
                break;
            case AWE_global.SlotType.SHIP:
                // First-person mode is exited and the camera is reset to frame the preview ship,
                // which is null when the equipped ship is selected.
                if (H_camera.CurCamera.name != ConfigCustomizeMobile.CameraName)
                {
                    H_camera.ChangeCamera(ConfigCustomizeMobile.CameraName);
                }
                
                if (Auto_camera.FirstPerson)
                {
                    H_camera.CurCamera.Exit_firstPerson();                    
                }

                H_camera.CurCamera.previewShip = previewShip;
                H_camera.CurCamera.ResetCameraForPreviewShip();
                break;
        }

        // Parenting without keeping world position puts the light at the same local pose under
        // whichever camera is now active.
        lightInstance.transform.SetParent(H_camera.CurCamera.CamHolder.transform, false);
    }

    public void CustomizeButtonOnClick()
    {
        SetCustomizeView();
    }

    private void CheckActionPanelVisibility()
    {
        // The actions panel stays visible while any of its five sub-panels is active.
        actionsPanel.gameObject.SetActive(choosePanel.gameObject.activeSelf ||
                                          repairPanel.gameObject.activeSelf ||
                                          buySellPanel.gameObject.activeSelf || 
                                          actionText.gameObject.activeSelf ||
                                          rewardPanel.gameObject.activeSelf);
    }

    /// <summary>
    /// In buy mode it buys one of a CanBuy item; otherwise it sells one of a sellable item. Both
    /// paths save the whole game when they succeed.
    /// </summary>
    public void BuySellButtonOnClick()
    {
        if (IsBuyMode && selectedScrollItem && selectedScrollItem.State == CustomizeItemMobile.States.CanBuy)
        {
            // BUY_TOVAR_MOBILE reports success; on failure no state changes.
            if (ConfigPanel.Singleton.BUY_TOVAR_MOBILE(selectedScrollItem.TovarData.Tovar, 1))
            {
                selectedScrollItem.State = CustomizeItemMobile.States.CanEquip;
                actionsPanel.gameObject.SetActive(false);
                // Running the selection again refreshes the panels for the new CanEquip state.
                SetSelectedScrollItem(selectedScrollItem);
                SetScrollItemCanDragging(selectedScrollItem);

                // Finds the inventory position that now holds the bought item, so that a later
                // equip writes the correct position. If several positions match, the last one
                // wins.
                for (int i = 0; i < SavesManager.Profile.itemCount.Length; i++)
                {
                    var itemProductIndex = (int)SavesManager.Profile.itemProduct[i];
                    
                    if (itemProductIndex >= 0)
                    {
                        var itemTovar = ConfigPanel.Singleton.TowarListLoad.Tovars[itemProductIndex];

                        if (itemTovar._ID.Equals(selectedScrollItem.TovarData.Tovar._ID, StringComparison.OrdinalIgnoreCase))
                        {
                            if (itemTovar._Type == AWE_global.SlotType.SHIP)
                            {
                                Analytics.singletone.EventShipAchieved(itemTovar._ID);
                            }
                            
                            var value = (int)SavesManager.Profile.itemCount[i];
                            int where = (int)SavesManager.Profile.itemWhere[i];
                                
                            if (value >= 1f && where == 0)
                            {
                                selectedScrollItem.TovarData.TovarIndex = i;
                            }
                        }
                    }
                }
                
                H_Core.GLOBAL_SAVE(true, true, true, true);
            }
        }
        else if (!IsBuyMode && selectedScrollItem)
        {
            if (selectedScrollItem.State == CustomizeItemMobile.States.CanSellOrEquip ||
                selectedScrollItem.State == CustomizeItemMobile.States.LockedCanSell)
            {
                ConfigPanel.Singleton.SELL_Selected_Mobile(selectedScrollItem.TovarData.Tovar, 1, 0);
                // When no items of the sold stack are left, its tile is removed and selection
                // moves to the first tile.
                if (SavesManager.Profile.itemCount[selectedScrollItem.TovarData.TovarIndex].Get() < 1)
                {
                    scrollItems.Remove(selectedScrollItem);
                    Destroy(selectedScrollItem.gameObject);
                    SetSelectionOnFirst();
                }
                else if (selectedScrollItem.TovarData.Tovar._Type == AWE_global.SlotType.SHIP)
                {
                    // For the equipped ship, a stack below 2 leaves only the equipped copy, so the
                    // sellable tile is removed.
                    if (SavesManager.Profile.itemCount[selectedScrollItem.TovarData.TovarIndex].Get() < 2 && shipEquipSlot.EquippedTovarData == selectedScrollItem.TovarData)
                    {
                        scrollItems.Remove(selectedScrollItem);
                        Destroy(selectedScrollItem.gameObject);
                        SetSelectionOnFirst();
                    }

                    var count = SavesManager.Profile.itemCount[selectedScrollItem.TovarData.TovarIndex].Get();
                    // The count shown leaves out the copy that is equipped. For example, 3 owned
                    // shows 2 on the sellable tile.
                    selectedScrollItem.Count = shipEquipSlot.EquippedTovarData == selectedScrollItem.TovarData ? count - 1 : count;
                }

                H_Core.GLOBAL_SAVE(true, true, true, true);
            }
        }
    }

    public void RepairButtonOnClick()
    {
        // The repair runs only if the profile has enough piastres for the current repair price.
        if (SavesManager.Profile.IsEnoughPiastres(Services_Repair.singletone.RepairPrice.Get(), true))
        {
            Services_Repair.singletone.Repair_Act_Btn();
            repairPanel.gameObject.SetActive(false);
            CheckActionPanelVisibility();            
        }
    }

    /// <summary>
    /// Changes to the selected ship, but first warns when it would be smaller than the current one.
    /// </summary>
    public void ChooseButtonClick()
    {
        if (selectedScrollItem && selectedScrollItem.TovarData.Tovar._Type == AWE_global.SlotType.SHIP)
        {
            var myShip = ConfigPanel.Singleton.GetMyShipTovar();
            var myShipArtifacts = T_Core.MyShip;
            var newShip = selectedScrollItem.TovarData.Tovar;
            // The new ship counts as smaller if it has fewer sail, cannon or case slots, a lower
            // crew maximum, or a lower artefact limit than the ship in use; the preview ship
            // supplies the new artefact limit.
            if (newShip._SlotParus < myShip._SlotParus || newShip._SlotCanon < myShip._SlotCanon || newShip._SlotCase < myShip._SlotCase || newShip._TeamMAX < myShip._TeamMAX || previewShip.ArtefactsLimit < myShipArtifacts.ArtefactsLimit)
            {
                // The warning calls ProceedChangeShip only when the change is confirmed;
                // cancelling does nothing.
                H_Message.ShowMessage(
                    "warn_smaller_ship",
                    "change_ship",
                    "cancel",
                    ProceedChangeShip,
                    null,
                    Instantiate(warnSmallerShipImagePrefab)
                );
            }
            else
            {
                ProceedChangeShip();
            }
        }
    }

    /// <summary>
    /// Swaps the equipped ship: updates tile states, saves the new inventory position into the ship
    /// slot, recalculates, refreshes the selection and rebuilds the ships view.
    /// </summary>
    private void ProceedChangeShip()
    {
        var unEquippedItem =
            scrollItems.Find(i => i.TovarData.Tovar._ID.Equals(shipEquipSlot.EquippedTovarData.Tovar._ID, StringComparison.OrdinalIgnoreCase));

        if (unEquippedItem != null)
        {
            unEquippedItem.State = CustomizeItemMobile.States.CanEquip;
        }
        
        var equippedItem = scrollItems.Find(i => i.TovarData.Tovar._ID.Equals(selectedScrollItem.TovarData.Tovar._ID, StringComparison.OrdinalIgnoreCase));

        if (equippedItem != null)
        {
            equippedItem.State = CustomizeItemMobile.States.Equipped;
        }

        // The light is detached from the camera holder, keeping its world position; ChangeCamera,
        // called from the selection refresh below, attaches it again.
        lightInstance.transform.SetParent(transform, true);
        SavesManager.Profile.allSlotsEqIndx[shipEquipSlot.EquipSlot.Auto_InedxNumber] = (int_z)selectedScrollItem.TovarData.TovarIndex;
        shipEquipSlot.EquippedTovarData = selectedScrollItem.TovarData;
        ConfigPanel.CalculateShipParametrs(true, true);
        SetSelectedScrollItem(selectedScrollItem);        
        // Full sails are forced again for the newly equipped ship, as OnEnable did for the
        // previous one.
        T_Core.MyShip.AlwaysShowFullSails = true;
        T_Core.MyShip.SailsRefresh();
        SetShipsView();
    }
    

    private void Update()
    {
        // Horizontal scrolling is allowed only while the scrollbar is visible and no tile is being
        // dragged, so dragging a tile toward a slot does not also scroll the strip.
        scrollItemsRect.horizontal = scrollItemsRect.horizontalScrollbar.gameObject.activeSelf && !isAnyItemDragging;
    }

    private void CustomizeItemMobileOnDragStateChanged(CustomizeItemMobile customizeItem, bool isDragging)
    {
        // One shared flag is kept for all tiles; the most recent drag event sets it.
        isAnyItemDragging = isDragging;
    }

    /// <summary>
    /// Clears the camera's preview reference before destroying the preview, so the camera does not
    /// keep a reference to a destroyed ship.
    /// </summary>
    private void DestroyPreviewShip()
    {
        if (previewShip)
        {
            H_camera.CurCamera.previewShip = null;
            Destroy(previewShip.gameObject);            
        }
    }
}
