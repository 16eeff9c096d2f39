/*
 * Drives one shared trade window that acts as ship hold, market or storage according to the static
 * WindowType, which is read whenever the window is enabled. OnEnable picks sprites, titles and
 * visible panels, then SelectCategory asks ConfigPanel to fill ContentList for a slot type and
 * raises addInlist. LateUpdate then runs AddItems, which clones ItemList's first child as a
 * template for each usable entry, and IndexingTovar links neighbours. SelectAmount sets the
 * 1/10/50 quantity and action labels; SellOne and SellTen pass it to ConfigPanel and refresh
 * capacity and amount text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_Hold : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start; the trade refresh code and SelectAmount reach the selected item and
    /// parameter labels through it.
    /// </summary>
    public static UI_Hold singletne;

    public static int WindowType = 0; //0 - Trum, 1 - Market, 2 - Storage

    /// <summary>
    /// Default colour for category labels; Unselect restores it before SelectCategory turns the
    /// chosen label white.
    /// </summary>
    Color colorCategotyText = new Color(196f / 255f, 168f / 255f, 95f / 255f, 255f / 255f);
    /// <summary>
    /// Full-colour tint applied to every category button by EnableCategorys.
    /// </summary>
    Color colorCategotyEnable = new Color(1, 1f, 1f, 1f);
    /// <summary>
    /// Grey tint DisableCategory gives to a category whose flags report nothing to show.
    /// </summary>
    Color colorCategotyDisable = new Color(0.5f, 0.5f, 0.5f, 1f);

    public Image WindowUpPanel;
    public Image ItemsPanel;
    public ScrollRect ItemsScrollRect;
    public Image WindowDownPanel;

    public Text ItemName;
    public Text ItemDescription;

    public Text ItemParamsTitle;
    public Text ItemParamsTitleOLD;
    public Text ItemParams;
    public Text ItemParamsOLD;
    public Text ItemParamsTitle2;
    public Text ItemParams2;
    public ScrollRect ItemParamsScrollRect;

    public GameObject[] Trum_Categories;

    public GameObject All;
    public GameObject Cannons;
    public GameObject Rigging;
    public GameObject Artefacts;
    public GameObject Equipment;
    public GameObject Goods;

    public GameObject SellWindow;
    public GameObject ItemList;

    public GameObject CapacityTXT;
    public RectTransform SellOneBTN;
    public RectTransform SellTenBTN;
    public GameObject SellOnePanel;
    public GameObject SellTenPanel;
    public Text SellOneTXT;
    public Text SellTenTXT;
    public Text SellOneTitle;
    public Text SellTenTitle;

    public GameObject SellWeightTXT;
    public GameObject SellWeightICN;
    public GameObject SellCoinstICN;
    public Sprite WeightICN;
    public Sprite CoinsICN;

    public GameObject ContentList;
    public Text ItemAmountParam;
    public Text ItemPriceParam;
    public Text ItemWeightParam;

    public Hold_Item seletdedItem;
    /// <summary>
    /// Quantity used by every trade action; SelectAmount sets it to 1, 10 or 50.
    /// </summary>
    public int currentAmountValue = 1;
    /// <summary>
    /// Category number (1 to 6) last passed to SelectCategory; AddItems reads it to decide which
    /// second slot type to append.
    /// </summary>
    public int selectedCategory = 1;

    /// <summary>
    /// Both capacity statics are overwritten from ConfigPanel at the start of SellOne and SellTen.
    /// </summary>
    public static int currentCapacity = 2000;
    public static int maxCapacity = 2000;

    /// <summary>
    /// Eight flags per window type; CheckCategorys reads indices 0 to 7 of the array matching
    /// WindowType to grey out empty categories.
    /// </summary>
    public static bool[] categorysHoldEnabled = new bool[8];
    public static bool[] categorysMarketEnabled = new bool[8];
    public static bool[] categorysStorageEnabled = new bool[8];

    public Sprite HoldUpPanel;
    public Sprite HoldItemsPanel;
    public Sprite HoldDownPanel;

    public Sprite MarketUpPanel;
    public Sprite MarketItemsPanel;
    public Sprite MarketDownPanel;

    public Sprite StorageUpPanel;
    public Sprite StorageItemsPanel;
    public Sprite StorageDownPanel;

    public RectTransform AmountLeftBTN;
    public RectTransform AmountCenterBTN;
    public RectTransform AmountRightBTN;
    public string SelectedTXT = "";

    public CraftComponentMobile craftComponentPrefab;
    public RectTransform craftComponentsPanel;

    public HelpContentData ShopHelpData;
    public Slider CapacitySlider;

    /// <summary>
    /// Raised by SelectCategory and AddItems; LateUpdate consumes it, so the list is rebuilt one
    /// frame step after the Show_ call fills ContentList.
    /// </summary>
    private bool addInlist;
    /// <summary>
    /// Set for categories 2, 3 and 5, which each merge two slot types; AddItems clears it after
    /// requesting the second type.
    /// </summary>
    private bool uniteCategorys;
    public Transform TUT_Coord_Item;

    /// <summary>
    /// Unraised height of the amount buttons, captured in Start so SelectAmount can reset all three
    /// before raising one.
    /// </summary>
    private float amountStartHeight;

    /// <summary>
    /// Highlights one amount button and recomputes the price and weight labels for the new
    /// quantity; button 0 means 1, 1 means 10, any other value means 50.
    /// </summary>
    public void SelectAmount(int button)
    {
        RectTransform amountLeftBTN = AmountLeftBTN;
        RectTransform amountCenterBTN = AmountCenterBTN;
        RectTransform amountRightBTN = AmountRightBTN;
        Vector2 vector;
        // Every button is first reset to the stored height so only the one chosen below ends up 10
        // units taller.
        Vector2 vector2 = new Vector2(AmountLeftBTN.sizeDelta.x, amountStartHeight);
        amountRightBTN.sizeDelta = vector2;
        amountCenterBTN.sizeDelta = (vector = vector2);
        amountLeftBTN.sizeDelta = vector;
        if (button == 0)
        {
            AmountLeftBTN.sizeDelta = new Vector2(AmountLeftBTN.sizeDelta.x, AmountLeftBTN.sizeDelta.y + 10f);
            currentAmountValue = 1;
        }
        else if (button == 1)
        {
            AmountCenterBTN.sizeDelta = new Vector2(AmountCenterBTN.sizeDelta.x, AmountCenterBTN.sizeDelta.y + 10f);
            currentAmountValue = 10;
        }
        else
        {
            AmountRightBTN.sizeDelta = new Vector2(AmountRightBTN.sizeDelta.x, AmountRightBTN.sizeDelta.y + 10f);
            currentAmountValue = 50;
        }
        // Market shows the cost from GetTotalPrice; elsewhere the label shows sell income, using
        // 120 per unit for system index 353 off map 3. Example: sell price 15 with quantity 10
        // gives "+150".
        if (WindowType == 1)
            SellOneTXT.text = "-" + GetTotalPrice(seletdedItem.t_curr, currentAmountValue);
        else if (seletdedItem.t_curr._SysIndex == 353 && ConfigPanel.Singleton.Profile.map.currentMapNumber != 3)
            SellOneTXT.text = "+" + 120 * currentAmountValue;
        else
            SellOneTXT.text = "+" + seletdedItem.t_curr._Price_SELL.Get() * currentAmountValue;
        if (WindowType == 0)
        {
            // Mass is kept in hundredths, so 250 per unit at quantity 10 shows "-25" as the weight
            // freed by moving to the warehouse.
            SellTenTXT.text = "-" + Math.Round((double)(seletdedItem.t_curr._Mass / 100f * currentAmountValue), 2);
            // Outside a town the first action becomes throwing away, and its label is replaced
            // with the unrounded weight lost instead of coins.
            if (Events.Singletone != null && Events.InTown)
            {
                SellOneTitle.text = GetSellLocalization() + " " + currentAmountValue;
                SellOneTitle.text = SellOneTitle.text.ToUpper();
            }
            else
            {
                SellOneTitle.text = GetThrowAwayLocalization() + " " + currentAmountValue;
                SellOneTitle.text = SellOneTitle.text.ToUpper();
                SellOneTXT.text = "-" + seletdedItem.t_curr._Mass / 100f * currentAmountValue;
            }
            SellTenTitle.text = GetToWarehouseLocalization() + " " + currentAmountValue;
            SellTenTitle.text = SellTenTitle.text.ToUpper();
        }
        else if (WindowType == 1)
        {
            SellOneTitle.text = GetBuyLocalization() + " " + currentAmountValue;
            SellOneTitle.text = SellOneTitle.text.ToUpper();
            // In the market the weight label shows how much the purchase adds to the hold.
            singletne.SellWeightTXT.GetComponent<Text>().text = "+" + Math.Round((double)(seletdedItem.t_curr._Mass / 100f * currentAmountValue), 2);
        }
        else if (WindowType == 2)
        {
            SellTenTXT.text = "+" + Math.Round((double)(seletdedItem.t_curr._Mass / 100f * currentAmountValue), 2);
            SellOneTitle.text = GetSellLocalization() + " " + currentAmountValue;
            SellOneTitle.text = SellOneTitle.text.ToUpper();
            SellTenTitle.text = GetToShipLocalization() + " " + currentAmountValue;
            SellTenTitle.text = SellTenTitle.text.ToUpper();
        }
        // Only the market shows craft components, so the selected item refreshes them after the
        // quantity changes.
        if (WindowType == 1)
            seletdedItem.CraftComponents();
    }

    /// <summary>
    /// Handles the first action button: sell or throw away from hold and storage, buy in the
    /// market. Buying asks for confirmation first when the purchase would overload the hold.
    /// </summary>
    public void SellOne()
    {
        // Capacity statics are refreshed from ConfigPanel before any trade so they match the
        // current cargo.
        maxCapacity = ConfigPanel.__TrumExtension;
        currentCapacity = ConfigPanel.__Mass;
        if (WindowType == 0 || WindowType == 2)
        {
            if (Events.Singletone != null && Events.InTown)
            {
                ConfigPanel.Singleton.SELL_Selected(currentAmountValue);
            }
            else
            {
                ConfigPanel.Singleton.Click_Throw_Away(currentAmountValue);
            }
            RefreshUIAfterTrade();
            return;
        }

        if (CheckOverload(seletdedItem.t_curr, currentAmountValue))
        {
            // ProceedBuy is passed as the confirm callback, so the purchase only happens if the
            // player accepts the warning.
            ShowOverloadConfirmation(ProceedBuy);
            return;
        }

        ProceedBuy();
    }

    /// <summary>
    /// Buys currentAmountValue of the selected market item and updates the window.
    /// </summary>
    private void ProceedBuy()
    {
        ConfigPanel.Singleton.BUY_DEFAULT(currentAmountValue);
        RefreshUIAfterTrade();
    }

    /// <summary>
    /// Updates capacity and the visible amount after a trade. Hold and storage subtract the traded
    /// quantity from the item's label and reselect it; the market looks up the new owned count in
    /// the saved profile.
    /// </summary>
    private void RefreshUIAfterTrade()
    {
        UpdateCapacity();

        if (WindowType == 0 || WindowType == 2)
        {
            // The amount label is parsed as an integer, so it must hold a number; " " was already
            // replaced with "1" in AddItems.
            singletne.seletdedItem.itemAmount.text = (Convert.ToInt32(singletne.seletdedItem.itemAmount.text) - currentAmountValue).ToString();
            singletne.seletdedItem.SelectItem(true);
            return;
        }

        if (WindowType == 1)
        {
            SaveDataProfile profile = ConfigPanel.Singleton.Profile;
            int num = 0;
            // Scans the profile's item arrays for the bought product; num keeps its count, staying
            // 0 when the product is not found.
            for (int i = 0; i < profile.itemWhere.Length; i++)
            {
                if ((int)profile.itemProduct[i] == singletne.seletdedItem.t_curr._SysIndex)
                {
                    num = (int)profile.itemCount[i];
                    Trum_managment_new.singletone.RefreshTrum();
                    // For Fraction-type purchases the whole category is reloaded and the parameter
                    // labels below are skipped.
                    if (singletne.seletdedItem.t_curr._Type == AWE_global.SlotType.Fraction)
                    {
                        SelectCategory(selectedCategory);
                        return;
                    }
                }
            }
            if (num == 0)
                return;

            // The amount parameter is raised by the bought quantity, while price and weight are
            // recomputed from the owned count num.
            singletne.ItemAmountParam.text = (Convert.ToInt32(singletne.ItemAmountParam.text) + currentAmountValue).ToString();
            if (singletne.seletdedItem.t_curr._SysIndex == 353 && profile.map.currentMapNumber != 3)
                singletne.ItemPriceParam.text = (120 * num).ToString();
            else
                singletne.ItemPriceParam.text = (singletne.seletdedItem.t_curr._Price_SELL.Get() * num).ToString();

            // Weight is rounded up to a whole unit: 250 hundredths at num 3 gives 7.5, shown as 8.
            singletne.ItemWeightParam.text = Math.Ceiling((double)(singletne.seletdedItem.t_curr._Mass / 100f * num)).ToString();
        }
    }

    /// <summary>
    /// Handles the second action button: move to storage from the hold, move to the ship from
    /// storage, and in the market buy a fixed 10 units.
    /// </summary>
    public void SellTen()
    {
        maxCapacity = ConfigPanel.__TrumExtension;
        currentCapacity = ConfigPanel.__Mass;
        if (WindowType == 0)
            ConfigPanel.Singleton.Click_To_STORAGE(currentAmountValue);
        else if (WindowType == 2)
            ConfigPanel.Singleton.Click_To_TRUM(currentAmountValue);
        else
        {
            ConfigPanel.Singleton.BUY_DEFAULT(10);
        }
        UpdateCapacity();

        if (WindowType == 0 || WindowType == 2)
        {
            singletne.seletdedItem.itemAmount.text = (Convert.ToInt32(singletne.seletdedItem.itemAmount.text) - currentAmountValue).ToString();
            singletne.seletdedItem.SelectItem(true);
            return;
        }
    }

    /// <summary>
    /// Clears the details, scrolls to the top, hides the sell window, resets category colours and
    /// destroys every cloned item, keeping only the template at index 0.
    /// </summary>
    public void Unselect()
    {
        ItemDescription.text = (ItemName.text = "");
        ItemsScrollRect.normalizedPosition = new Vector2(0f, 1f);

        SellWindow.SetActive(false);

        All.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
        Cannons.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
        Rigging.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
        Artefacts.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
        Equipment.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
        Goods.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;

        // The first child of each list entry is switched off on every row, the template included.
        for (int i = 0; i < ItemList.transform.childCount; i++)
            ItemList.transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(false);

        // Starting at 1 keeps the template that AddItems clones. Unity defers Destroy to the end
        // of the frame, so IndexingTovar below still sees the old children.
        for (int i = 1; i < ItemList.transform.childCount; i++)
            Destroy(ItemList.transform.GetChild(i).gameObject);

        IndexingTovar();
    }

    /// <summary>
    /// Turns off the first child of every list entry without rebuilding the list.
    /// </summary>
    public void UnselectItems()
    {
        for (int i = 0; i < ItemList.transform.childCount; i++)
            ItemList.transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the list, whitens the chosen label and asks ConfigPanel to show the matching slot
    /// type for the current window. The list itself is built in LateUpdate once addInlist is set.
    /// </summary>
    public void SelectCategory(int category)
    {
        Unselect();

        switch (category)
        {
            // Category to slot type: 1 Fraction, 2 Weapons, 3 Hull, 4 Amulet, 5 BandanaOrHat, 6
            // Consumable. Categories 2, 3 and 5 add a second type in AddItems.
            case 1:
                All.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                if (WindowType == 0)
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Fraction);
                else if (WindowType == 1)
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Fraction);
                else
                    ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Fraction);
                break;

            case 2:
                Cannons.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                if (WindowType == 0)
                {
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Weapons);
                    uniteCategorys = true;
                }
                else if (WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Weapons);
                    uniteCategorys = true;
                }
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Weapons);
                    uniteCategorys = true;
                }
                break;

            case 3:
                Rigging.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                if (WindowType == 0)
                {
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Hull);
                    uniteCategorys = true;
                }
                else if (WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Hull);
                    uniteCategorys = true;
                }
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Hull);
                    uniteCategorys = true;
                }
                break;

            case 4:
                Artefacts.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                if (WindowType == 0)
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Amulet);
                else if (WindowType == 1)
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Amulet);
                else
                    ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Amulet);
                break;

            case 5:
                Equipment.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                if (WindowType == 0)
                {
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.BandanaOrHat);
                    uniteCategorys = true;
                }
                else if (WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.BandanaOrHat);
                    uniteCategorys = true;
                }
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.BandanaOrHat);
                    uniteCategorys = true;
                }
                break;

            case 6:
                Goods.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                if (WindowType == 0)
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Consumable);
                else if (WindowType == 1)
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Consumable);
                else
                    ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Consumable);
                break;
        }

        // Numbers outside 1 to 6 match no case, but still clear the list and are stored as the
        // selection.
        SellWindow.SetActive(false);
        selectedCategory = category;
        addInlist = true;
    }

    //Close Hold
    private void CloseHold()
    {
        SellWindow.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Copies each usable ContentList entry into ItemList by cloning the template at index 0, then
    /// selects and clicks the first copied item. For merged categories it also requests the second
    /// slot type and sets addInlist, so the next LateUpdate appends those items to the same list.
    /// </summary>
    public void AddItems()
    {
        int num = 0;
        bool addedFirstItem = false;
        for (int i = 0; i < ContentList.transform.childCount; i++)
        {
            // Only children tagged "ItemInventory" with a real item index (not -1) are copied.
            if (!ContentList.transform.GetChild(i).tag.Equals("ItemInventory") || ContentList.transform.GetChild(i).GetComponent<PredlogItem>().MyIndex_Item == -1) continue;

            if (WindowType == 1)
            {
                int myIndex_Slot = ContentList.transform.GetChild(i).GetComponent<PredlogItem>().MyIndex_Slot;
                var itemSlot = Events.InTown_sale_list[myIndex_Slot];
                // The market list skips ship slots and decor items taken from the town sale list.
                if (itemSlot._Type == AWE_global.SlotType.SHIP || itemSlot.IsDecor) continue;
            }

            GameObject gameObject = Instantiate(ItemList.transform.GetChild(0).gameObject);
            gameObject.transform.SetParent(ItemList.transform);
            // The clone is named after its ContentList index, so numbers can skip where entries
            // were filtered out.
            gameObject.name = "Item" + i;
            gameObject.transform.GetChild(1).GetComponent<Image>().sprite = ContentList.transform.GetChild(i).GetChild(0).GetComponent<Image>().sprite;
            gameObject.GetComponent<Hold_Item>().itemAmountBG.SetActive(WindowType != 1);
            gameObject.GetComponent<Hold_Item>().itemAmount.text = ContentList.transform.GetChild(i).GetChild(1).GetComponent<Text>().text;
            // A single space in the amount label is shown as 1.
            if (gameObject.GetComponent<Hold_Item>().itemAmount.text.Equals(" "))
            {
                gameObject.GetComponent<Hold_Item>().itemAmount.text = "1";
            }
            gameObject.GetComponent<PredlogItem>().MyIndex_Item = ContentList.transform.GetChild(i).GetComponent<PredlogItem>().MyIndex_Item;
            gameObject.GetComponent<PredlogItem>().MyIndex_Slot = ContentList.transform.GetChild(i).GetComponent<PredlogItem>().MyIndex_Slot;
            gameObject.SetActive(true);
            num++;

            if (!addedFirstItem)
            {
                gameObject.GetComponent<Hold_Item>().SelectItem(false);
                gameObject.GetComponent<PredlogItem>().ClickOnMe();
                addedFirstItem = true;
            }

        }
        if (uniteCategorys)
        {
            if (selectedCategory == 2)
            {
                if (WindowType == 0)
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Artefact);
                else if (WindowType == 1)
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Artefact);
                else
                    ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Artefact);
            }
            else if (selectedCategory == 3)
            {
                if (WindowType == 0)
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Decor);
                else if (WindowType == 1)
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Decor);
                else
                    ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Decor);
            }
            else if (selectedCategory == 5)
            {
                if (WindowType == 0)
                    ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Equip);
                else if (WindowType == 1)
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Equip);
                else
                    ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Equip);
            }
            // Raising addInlist again makes LateUpdate call AddItems a second time, after
            // ConfigPanel has filled ContentList with the second type, without clearing the first
            // batch.
            addInlist = true;
            uniteCategorys = false;
        }
        IndexingTovar();
    }

    /// <summary>
    /// Links each cloned item to its neighbours' Tovar so the detail view can step between them;
    /// the item at index 1 gets no previous because index 0 is the template, and the last gets no
    /// next.
    /// </summary>
    public void IndexingTovar()
    {
        int childCount = ItemList.transform.childCount;
        for (int i = 1; i < childCount; i++)
        {
            Hold_Item item = ItemList.transform.GetChild(i).GetComponent<Hold_Item>();
            GameObject prev = i > 1 ? ItemList.transform.GetChild(i - 1).gameObject : null;
            GameObject next = i < childCount - 1 ? ItemList.transform.GetChild(i + 1).gameObject : null;

            if (prev != null)
            {
                item.prevTovar = prev.GetComponent<Hold_Item>().t_curr;
            }

            if (next != null)
            {
                item.nextTovar = next.GetComponent<Hold_Item>().t_curr;
            }
        }
    }

    /// <summary>
    /// Tovar to reselect after the next list rebuild; SetTovarForSelect stores it and LateUpdate
    /// clears it once applied.
    /// </summary>
    Tovar need_select_tovar = null;
    public void SetTovarForSelect(Tovar tovar)
    {
        need_select_tovar = tovar;
    }

    /// <summary>
    /// Selects and clicks every cloned item whose Tovar _ID matches the stored one; if none match,
    /// the selection from AddItems stays.
    /// </summary>
    private void SelectNextTovar()
    {
        if (need_select_tovar == null)
            return;

        int childCount = ItemList.transform.childCount;
        for (int i = 1; i < childCount; i++)
        {
            Hold_Item item = ItemList.transform.GetChild(i).GetComponent<Hold_Item>();
            if (item.t_curr._ID == need_select_tovar._ID)
            {
                item.GetComponent<Hold_Item>().SelectItem(false);
                item.GetComponent<PredlogItem>().ClickOnMe();
            }
        }
    }

    /// <summary>
    /// Greys out one category button, stops it receiving clicks and hides its first child;
    /// EnableCategorys undoes all three.
    /// </summary>
    public void DisableCategory(int category)
    {
        Trum_Categories[category].GetComponent<Image>().raycastTarget = false;
        Trum_Categories[category].GetComponent<Image>().color = colorCategotyDisable;
        Trum_Categories[category].transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Re-enables the first six category buttons, so Trum_Categories needs at least six entries.
    /// </summary>
    public void EnableCategorys()
    {
        for (int i = 0; i < 6; i++)
        {
            Trum_Categories[i].GetComponent<Image>().raycastTarget = true;
            Trum_Categories[i].GetComponent<Image>().color = colorCategotyEnable;
            Trum_Categories[i].transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Greys out category buttons whose flag group is all false: button 1 reads flags 6 and 7, 2
    /// reads 1 and 3, 3 reads 5, 4 reads 2 and 4, 5 reads 0. Button 0 is never disabled here.
    /// </summary>
    public void CheckCategorys()
    {
        if (WindowType == 0)
        {
            if (!categorysHoldEnabled[6] && !categorysHoldEnabled[7]) DisableCategory(1);
            if (!categorysHoldEnabled[1] && !categorysHoldEnabled[3]) DisableCategory(2);
            if (!categorysHoldEnabled[5]) DisableCategory(3);
            if (!categorysHoldEnabled[2] && !categorysHoldEnabled[4]) DisableCategory(4);
            if (!categorysHoldEnabled[0]) DisableCategory(5);
        }
        else if (WindowType == 1)
        {
            if (!categorysMarketEnabled[6] && !categorysMarketEnabled[7]) DisableCategory(1);
            if (!categorysMarketEnabled[1] && !categorysMarketEnabled[3]) DisableCategory(2);
            if (!categorysMarketEnabled[5]) DisableCategory(3);
            if (!categorysMarketEnabled[2] && !categorysMarketEnabled[4]) DisableCategory(4);
            if (!categorysMarketEnabled[0]) DisableCategory(5);
        }
        else if (WindowType == 2)
        {
            if (!categorysStorageEnabled[6] && !categorysStorageEnabled[7]) DisableCategory(1);
            if (!categorysStorageEnabled[1] && !categorysStorageEnabled[3]) DisableCategory(2);
            if (!categorysStorageEnabled[5]) DisableCategory(3);
            if (!categorysStorageEnabled[2] && !categorysStorageEnabled[4]) DisableCategory(4);
            if (!categorysStorageEnabled[0]) DisableCategory(5);
        }
    }

    void Start()
    {
        singletne = this;
        SellWindow.SetActive(false);
        amountStartHeight = AmountLeftBTN.sizeDelta.y;
    }

    /// <summary>
    /// Sets the window up for the current WindowType: hides the trading panel, registers the back
    /// action, refreshes categories and capacity, loads category 1, then applies sprites, titles,
    /// help data and visible action panels.
    /// </summary>
    void OnEnable()
    {
        Trum_managment_new.singletone.gameObject.SetActive(false);

        ConfigPanel.Singleton.PushBackActionMobile(CloseHold);
        ConfigPanel.Singleton.SelectorCONFIG.SetActive(false);

        EnableCategorys();
        CheckCategorys();
        // Both action buttons start the same width; the market branch then widens the first to
        // 180.
        SellOneBTN.sizeDelta = SellTenBTN.sizeDelta;

        SellWeightTXT.SetActive(false);
        SellWeightICN.SetActive(false);
        UpdateCapacity();

        SelectCategory(1);

        SellCoinstICN.GetComponent<Image>().sprite = CoinsICN;

        if (WindowType == 0)
        {
            WindowUpPanel.sprite = HoldUpPanel;
            ItemsPanel.sprite = HoldItemsPanel;
            WindowDownPanel.sprite = HoldDownPanel;

            NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_5"));
            ConfigPanel.Singleton.CurrentHelpDataMobile = null;

            if (Events.Singletone != null && Events.InTown)
            {
                SellOneTitle.text = GetSellLocalization() + " " + currentAmountValue;
                SellOneTitle.text = SellOneTitle.text.ToUpper();
                SellCoinstICN.GetComponent<Image>().sprite = CoinsICN;
            }
            else
            {
                SellOneTitle.text = GetThrowAwayLocalization() + " " + currentAmountValue;
                SellOneTitle.text = SellOneTitle.text.ToUpper();
                SellCoinstICN.GetComponent<Image>().sprite = WeightICN;
            }
            // The warehouse action only appears when the town offers storage.
            if (Events.InTown_serv_storage)
            {
                SellTenPanel.SetActive(true);
                SellTenTitle.text = GetToWarehouseLocalization() + " " + currentAmountValue;
                SellTenTitle.text = SellTenTitle.text.ToUpper();
            }
            else
            {
                SellTenPanel.SetActive(false);
            }
        }
        else if (WindowType == 1)
        {
            WindowUpPanel.sprite = MarketUpPanel;
            ItemsPanel.sprite = MarketItemsPanel;
            WindowDownPanel.sprite = MarketDownPanel;

            NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_6"));
            ConfigPanel.Singleton.CurrentHelpDataMobile = ShopHelpData;

            SellOneTitle.text = GetBuyLocalization() + " " + currentAmountValue;
            SellOneTitle.text = SellOneTitle.text.ToUpper();
            // In the market the second button buys a fixed 10 and its panel is hidden.
            SellTenTitle.text = GetBuyLocalization() + " 10";
            SellTenTitle.text = SellTenTitle.text.ToUpper();
            SellTenPanel.SetActive(false);

            SellWeightTXT.SetActive(true);
            SellWeightICN.SetActive(true);

            SellOneBTN.sizeDelta = new Vector2(180, SellOneBTN.sizeDelta.y);
        }
        else if (WindowType == 2)
        {
            WindowUpPanel.sprite = StorageUpPanel;
            ItemsPanel.sprite = StorageItemsPanel;
            WindowDownPanel.sprite = StorageDownPanel;

            NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_4"));
            ConfigPanel.Singleton.CurrentHelpDataMobile = null;

            SellOneTitle.text = GetSellLocalization() + " " + currentAmountValue;
            SellOneTitle.text = SellOneTitle.text.ToUpper();
            SellTenTitle.text = GetToShipLocalization() + " " + currentAmountValue;
            SellTenTitle.text = SellTenTitle.text.ToUpper();
            SellTenPanel.SetActive(true);
        }

        ItemsScrollRect.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Restores the trading panel and its title and help data, clears the list and detail panels,
    /// and destroys any craft component entries.
    /// </summary>
    void OnDisable()
    {
        Trum_managment_new.singletone.gameObject.SetActive(true);

        Unselect();
        NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(false);
        NEW_UI_aditional.singletne.FF_PANEL.SetActive(false);
        NEW_UI_aditional.singletne.FF_Progressbar.SetActive(false);
        NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("trading"));
        ConfigPanel.Singleton.CurrentHelpDataMobile = Trum_managment_new.singletone.HelpData;

        if (craftComponentsPanel != null)
        {
            for (int i = 0; i < craftComponentsPanel.childCount; i++)
                Destroy(craftComponentsPanel.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Consumes addInlist so each request builds the list once; a pending Tovar is selected only
    /// after that rebuild.
    /// </summary>
    void LateUpdate()
    {
        if (addInlist)
        {
            addInlist = false;
            AddItems();

            if (need_select_tovar != null)
            {
                SelectNextTovar();
                need_select_tovar = null;
            }
        }
    }

    string GetBuyLocalization()
    {
        return H_Localization.GetTextLang("buy");
    }

    string GetSellLocalization()
    {
        return H_Localization.GetTextLang("sell");
    }

    string GetThrowAwayLocalization()
    {
        return H_Localization.GetTextLang("throw_away");
    }

    string GetToWarehouseLocalization()
    {
        return H_Localization.GetTextLang("to_warehouse");
    }

    string GetToShipLocalization()
    {
        return H_Localization.GetTextLang("to_ship");
    }

    /// <summary>
    /// True when the hold, in hundredths, plus amount units would exceed the capacity. Example:
    /// mass 190000, item 500, amount 20 gives (190000 + 10000) / 100 = 2000, not over a 2000 limit;
    /// amount 21 gives 2001, over.
    /// </summary>
    private bool CheckOverload(Tovar tovar, int amount)
    {
        return (ConfigPanel.__Mass + (tovar._Mass * amount)) / 100f > ConfigPanel.__TrumExtension;
    }

    private void ShowOverloadConfirmation(Action onConfirmAction)
    {
        H_Message.ShowMessage("warn_buy_overload", "buy", "cancel", onConfirmAction, null, null);
    }

    /// <summary>
    /// Base price times the town offer factor times quantity, rounded to the nearest integer.
    /// Example: price 40, offer 1.25, amount 10 gives 500.
    /// </summary>
    public int GetTotalPrice(Tovar tovar, int amount)
    {
        int price = Mathf.RoundToInt((float)tovar._Price.Get() * Events.InTown_serv_OFFER * (float)amount);
        return price;
    }

    /// <summary>
    /// Shows hold mass rounded up over capacity and sets the slider to their ratio. Example: mass
    /// 123450 and capacity 2000 give "1235 / 2000" and a slider value of about 0.617.
    /// </summary>
    private void UpdateCapacity()
    {
        CapacityTXT.GetComponent<Text>().text = Math.Ceiling(ConfigPanel.__Mass * 0.01f) + " / " + ConfigPanel.__TrumExtension;
        CapacitySlider.value = ConfigPanel.__Mass * 0.01f / ConfigPanel.__TrumExtension;
    }
}
