/*
 * Drives the ship equipment screen. CheckItems scans the saved profile for equippable items kept
 * in storage, subtracts each copy that an equipment slot currently points to, and hands the
 * remaining count to AddItems, which clones the first child of ItemList as a list entry.
 * SelectCategory tints every active, interactable slot button of one slot type and places a
 * selector clone behind it; UnselectSlots, DestroySelectors and DestroyItems undo that state. The
 * static singleton is set in Start, and the static needUpdateSlotsAlert counter is reset to 2 on
 * enable and counted down once per frame.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class UI_Equip : MonoBehaviour
{
    //This scrip has a Singletone
    public static UI_Equip singleton;
    /// <summary>
    /// When true at Awake, both window title Text objects are destroyed.
    /// </summary>
    public static bool isNewEquip = false;
    /// <summary>
    /// Set to 2 in OnEnable and decremented by Update down to zero, so it stays above zero until
    /// the second frame after the screen is enabled.
    /// </summary>
    [HideInInspector] public static int needUpdateSlotsAlert = 2;

    // These blocks of variables define the "ShowWindow" - the showcase of ship with all configurated weapons
    //E.g. RawImage and Mesh Filter with prefab of the preview of the ship
    public RectTransform SlotsPanel;
    public GameObject ItemsBG;
    public GameObject ItemsDescribtion;
    public Scrollbar ItemsDescribtionScroll;
    public ScrollRect ItemsScrollRect;

    public Text WindowNameEquip;
    public Text WindowNameArtef;

    public GameObject SelectorTemplate;
    /// <summary>
    /// Selector clones made by AddSelector, each of which DestroySelectors destroys before
    /// SelectCategory adds new ones.
    /// </summary>
    private List<GameObject> selectors_list = new List<GameObject>();
    private AWE_global.SlotType selectedType; // selected category - determines what slots to select/source of gameobject we will seect

    // Slots

    public GameObject[] Slots;
    /// <summary>
    /// Gets the same interactable state as Slots in SetSlotsActive, but UnselectSlots recolours
    /// only Slots.
    /// </summary>
    public GameObject[] SlotsExtentions;

    /// <summary>
    /// SelectCategory applies the selected tint; UnselectSlots restores the grey normal tint.
    /// </summary>
    private Color colorCategorySelected = new Color(0.098f, 0.698f, 0.859f);
    private Color colorCategoryNormal = new Color(0.824f, 0.824f, 0.824f);

    /// <summary>
    /// For each slot group SelectCategory reads only the base object, which therefore needs a
    /// Button and an Image component.
    /// </summary>
    public GameObject Abordage;
    public GameObject AbordageA;
    public GameObject Abordage_Sub1;
    public GameObject Abordage_Sub2;

    public GameObject Zoom;
    public GameObject ZoomA;
    public GameObject Zoom_Sub1;
    public GameObject Zoom_Sub2;

    public GameObject Parus1;
    public GameObject Parus1A;
    public GameObject Parus1_Sub1;
    public GameObject Parus1_Sub2;

    public GameObject Parus2;
    public GameObject Parus2A;
    public GameObject Parus2_Sub1;
    public GameObject Parus2_Sub2;

    public GameObject Parus3;
    public GameObject Parus3A;
    public GameObject Parus3_Sub1;
    public GameObject Parus3_Sub2;

    public GameObject Cannon1;
    public GameObject Cannon1A;
    public GameObject Cannon1_Sub1;
    public GameObject Cannon1_Sub2;

    public GameObject Cannon2;
    public GameObject Cannon2A;
    public GameObject Cannon2_Sub1;
    public GameObject Cannon2_Sub2;

    public GameObject Cannon3;
    public GameObject Cannon3A;
    public GameObject Cannon3_Sub1;
    public GameObject Cannon3_Sub2;

    public GameObject Case1;
    public GameObject Case1A;
    public GameObject Case1_Sub1;
    public GameObject Case1_Sub2;

    public GameObject Case2;
    public GameObject Case2A;
    public GameObject Case2_Sub1;
    public GameObject Case2_Sub2;

    public GameObject Case3;
    public GameObject Case3A;
    public GameObject Case3_Sub1;
    public GameObject Case3_Sub2;

 
    public GameObject UI_Artef;

   
    public GameObject Artef1;
    public GameObject Artef1_Sub1;
    public GameObject Artef1_Sub2;

    public GameObject Artef2;
    public GameObject Artef2_Sub1;
    public GameObject Artef2_Sub2;

    public GameObject Artef3;
    public GameObject Artef3_Sub1;
    public GameObject Artef3_Sub2;

    public GameObject Artef4;
    public GameObject Artef4_Sub1;
    public GameObject Artef4_Sub2;

    /// <summary>
    /// Hidden each time AddItems is called, even when no entry is added.
    /// </summary>
    public GameObject SlotList;

    public GameObject ContentList;
    /// <summary>
    /// Its first child is the template that AddItems clones and DestroyItems keeps; each entry
    /// needs Equip_Item and PredlogItem, a first child that is hidden on deselect, and an Image on
    /// its second child.
    /// </summary>
    public GameObject ItemList;

    public bool addInlist;

    public GameObject CantReconfigTXT;

    public HelpContentData HelpData;


    /// <summary>
    /// Adds one list entry for an inventory stack when amount is positive. CheckItems passes the
    /// inventory index as index_slot, which is stored in PredlogItem.MyIndex_Slot; MyIndex_Item is
    /// always set to 0. The clone copies the template's position and rotation and is parented to
    /// ItemList.
    /// </summary>
    public void AddItems(Tovar tovar,
                            int index_slot, //Указывается слот на корабле, для которого мы хотим знать какие предметы можно в него вставить (на случай перезаписи)
                            int amount)//передается кол-во вещей в текущем слоте инвентаря
    {


        //This function is needed to add item from our list to UI list (Literally)

        SlotList.SetActive(false);

        // A zero or negative count, such as a stack of 2 with both copies in slots, adds nothing.
        if (amount > 0)
        {
            //if it is more then one of certain item, then add it to UI
            GameObject item =
                Instantiate(ItemList.transform.GetChild(0).gameObject,
                ItemList.transform.GetChild(0).transform.position,
                ItemList.transform.GetChild(0).transform.rotation,
                ItemList.transform);

            item.GetComponent<Equip_Item>().CurrentTovar = tovar;
            item.transform.GetChild(1).GetComponent<Image>().sprite = tovar.spriteIcon;
            item.GetComponent<PredlogItem>().MyIndex_Item = 0;
            item.GetComponent<PredlogItem>().MyIndex_Slot = index_slot;
            item.GetComponent<Equip_Item>().ItemType = tovar._Type;
            item.GetComponent<Equip_Item>().CurrentTowarAmount.text = amount.ToString();
            item.SetActive(true);
        }
    }

    /// <summary>
    /// Rebuilds the item list from the profile of ConfigPanel.Singleton; it does not remove
    /// existing entries, which is what DestroyItems does.
    /// </summary>
    public void CheckItems() //The function needed to check our config for loaded Slots for several reasons
    {
        ConfigPanel ParReference = ConfigPanel.Singleton;
        SaveDataProfile ProfileReference = ParReference.Profile;

        // Width is fixed at 900 while the current height is kept.
        ItemList.GetComponent<RectTransform>().sizeDelta = new Vector2(900, ItemList.GetComponent<RectTransform>().sizeDelta.y);

        for (int i = 0; i < ProfileReference.itemWhere.Length; i++) //Проходим по глобальнному списку предметов
        {
            // An itemWhere of 0 marks a stack held in storage; a negative itemProduct marks an
            // empty inventory entry, which could not index Tovars.
            if (ProfileReference.itemWhere[i] == 0 //Если предмет хранится на складе (а не в конфигах), и предмет существует...
                && ProfileReference.itemProduct[i] >= 0)
            {
                Tovar CurrentTovar = ParReference.TowarListLoad.Tovars[ProfileReference.itemProduct[i]]; //Достаем из этого элемента товар
                // Only these six types are listed here; factions and any other types are skipped.
                if (CurrentTovar._Type == AWE_global.SlotType.Parus
                    || CurrentTovar._Type == AWE_global.SlotType.Case
                    || CurrentTovar._Type == AWE_global.SlotType.Canon
                    || CurrentTovar._Type == AWE_global.SlotType.Guns
                    || CurrentTovar._Type == AWE_global.SlotType.Zoom
                    || CurrentTovar._Type == AWE_global.SlotType.Artefact)
                {
                    int amount = ProfileReference.itemCount[i];
                    for (int m = 0; m < ParReference.AllSlots_New.Length; m++)
                    {
                        // The && operator short-circuits, so a slot holding -1 is never used as an
                        // index in the next condition. A slot counts only when it points to this
                        // exact inventory index i: for example, stack i = 5 with count 3,
                        // referenced by two slots, is listed with 1.
                        if (ProfileReference.allSlotsEqIndx[m].Get() != -1 //Если ВООБЩЕ что-то стоит в слоте за одним из разрешенных слотов
                            && (ParReference.TowarListLoad.Tovars[ProfileReference.itemProduct[ProfileReference.allSlotsEqIndx[m]]] ==CurrentTovar)//убеждаемся, что в слоте именно тот тип предмета, что мы ищем
                            && ProfileReference.allSlotsEqIndx[m].Get()==i)//и только если мы рассматриваем предмет именно для того, 
                                                                                       //что стоит в слоте, убираем данный предмет из отображения
                                                                                       //Это нужно, с учетом того, что у нас в слотах теперь указывается индекс предмета, находящегося в слоте,
                                                                                       //а не его тип при инициализации
                        {
                            amount--;
                        }
                    }
                    AddItems(CurrentTovar, i, amount);
                }
            }
        }
    }

    /// <summary>
    /// Clears slot tints, hides the first child of every entry and destroys every entry except the
    /// template at index 0. Destroy takes effect at the end of the frame, so childCount and the
    /// indices stay stable while looping.
    /// </summary>
    public void DestroyItems()
    {
        UnselectSlots();

        //Hide all sliders
        for (int ind = 0; ind < ItemList.transform.childCount; ind++)
        {
            ItemList.transform.GetChild(ind).transform.GetChild(0).gameObject.SetActive(false);

        }

        for (int i = 1; i < ItemList.transform.childCount; i++)//We started from 1 because 0 is our needed child - "Predloozheniya".
        {
            Destroy(ItemList.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Hides the first child of every entry, the template included, and resets
    /// Equip_Item.firsttouch, so the template also needs an Equip_Item.
    /// </summary>
    public void UnselectItems()
    {
        for (int ind = 0; ind < ItemList.transform.childCount; ind++)
        {
            ItemList.transform.GetChild(ind).transform.GetChild(0).gameObject.SetActive(false);
            ItemList.transform.GetChild(ind).GetComponent<Equip_Item>().firsttouch = false;
        }
    }


    /// <summary>
    /// Places a selector clone directly beneath a slot button. The clone is first parented to the
    /// slot without keeping its world position, then moved to the slot's parent keeping world
    /// position. It gets the slot's anchors, pivot and anchoredPosition so it covers the same spot,
    /// and the slot's name as a suffix to its own name.
    /// </summary>
    public void AddSelector(Transform parent)
    {
        GameObject selector = GameObject.Instantiate(SelectorTemplate) as GameObject;
        selector.name = "EquipSlotSelector_" + parent.name;

        selector.transform.SetParent(parent.transform, false);
        selector.transform.SetParent(parent.transform.parent, true);
        // Taking the slot's sibling index pushes the slot one place later, and uGUI draws later
        // siblings on top, so the selector renders behind the slot.
        selector.transform.SetSiblingIndex(parent.transform.GetSiblingIndex());
        selector.GetComponent<RectTransform>().anchorMin = parent.GetComponent<RectTransform>().anchorMin;
        selector.GetComponent<RectTransform>().anchorMax = parent.GetComponent<RectTransform>().anchorMax;
        selector.GetComponent<RectTransform>().pivot = parent.GetComponent<RectTransform>().pivot;
        selector.GetComponent<RectTransform>().anchoredPosition = parent.GetComponent<RectTransform>().anchoredPosition;
        selector.transform.localScale = new Vector3(1, 1, 1);
        selector.SetActive(true);

        selectors_list.Add(selector);
    }

    public void DestroySelectors()
    {
        foreach (GameObject i in selectors_list)
        {
            Destroy(i);
        }
    }

    /// <summary>
    /// Clears previous selectors, then tints each active slot of the category whose Button is
    /// interactable and adds a selector behind it. Guns uses the single Abordage slot and Zoom one
    /// slot, while Parus, Canon and Case have three each and Artefact four; any other type only
    /// clears selectors. Earlier tints stay until UnselectSlots runs.
    /// </summary>
    public void SelectCategory(AWE_global.SlotType category)
    {
        DestroySelectors();
        if (category == AWE_global.SlotType.Parus)
        {
            if (Parus1.GetActive() && Parus1.GetComponent<Button>().interactable)
            {
                Parus1.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Parus1.transform);
            }
            if (Parus2.GetActive() && Parus2.GetComponent<Button>().interactable)
            {
                Parus2.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Parus2.transform);
            }
            if (Parus3.GetActive() && Parus3.GetComponent<Button>().interactable)
            {
                Parus3.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Parus3.transform);
            }
        }
        else if (category == AWE_global.SlotType.Canon)
        {
            if (Cannon1.GetActive() && Cannon1.GetComponent<Button>().interactable)
            {
                Cannon1.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Cannon1.transform);
            }
            if (Cannon2.GetActive() && Cannon2.GetComponent<Button>().interactable)
            {
                Cannon2.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Cannon2.transform);
            }
            if (Cannon3.GetActive() && Cannon3.GetComponent<Button>().interactable)
            {
                Cannon3.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Cannon3.transform);
            }
        }
        else if (category == AWE_global.SlotType.Case)
        {
            if (Case1.GetActive() && Case1.GetComponent<Button>().interactable)
            {
                Case1.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Case1.transform);
            }
            if (Case2.GetActive() && Case2.GetComponent<Button>().interactable)
            {
                Case2.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Case2.transform);
            }
            if (Case3.GetActive() && Case3.GetComponent<Button>().interactable)
            {
                Case3.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Case3.transform);
            }
        }
        else if (category == AWE_global.SlotType.Guns)
        {
            if (Abordage.GetActive() && Abordage.GetComponent<Button>().interactable)
            {
                Abordage.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Abordage.transform);
            }
        }
        else if (category == AWE_global.SlotType.Zoom)
        {
            if (Zoom.GetActive() && Zoom.GetComponent<Button>().interactable)
            {
                Zoom.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Zoom.transform);
            }
        }
        else if (category == AWE_global.SlotType.Artefact)
        {
            if (Artef1.GetActive() && Artef1.GetComponent<Button>().interactable)
            {
                Artef1.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Artef1.transform);
            }
            if (Artef2.GetActive() && Artef2.GetComponent<Button>().interactable)
            {
                Artef2.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Artef2.transform);
            }
            if (Artef3.GetActive() && Artef3.GetComponent<Button>().interactable)
            {
                Artef3.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Artef3.transform);
            }
            if (Artef4.GetActive() && Artef4.GetComponent<Button>().interactable)
            {
                Artef4.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Artef4.transform);
            }
        }

        //END of all slots
    }

    /// <summary>
    /// Every Slots entry needs an Image; SlotsExtentions keep their colours.
    /// </summary>
    public void UnselectSlots()
    {
        for (int i = 0; i < Slots.Length; i++)
        {
            Slots[i].GetComponent<Image>().color = colorCategoryNormal;
        }
    }

    void Awake()
    {
        // Static flag read here, before Start, so it must be set before this object awakes.
        if(isNewEquip)
        {
            Destroy(WindowNameEquip.gameObject);
            Destroy(WindowNameArtef.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Assigned in Start, so scripts that read singleton before this runs see null or an
        // earlier instance.
        singleton = this;
    }

    /// <summary>
    /// Every entry of both arrays must have a Button.
    /// </summary>
    private void SetSlotsActive(bool is_active)
    {
        foreach (GameObject slot in Slots)
        {
            slot.GetComponent<Button>().interactable = is_active;
        }
        foreach (GameObject slot in SlotsExtentions)
        {
            slot.GetComponent<Button>().interactable = is_active;
        }
    }

    private void OnEnable()
    {
        //Данный блок проверки указывает на обязанность в течение 2-х кадров проверять на необходимость обновления оповещений из слотах корабля
        needUpdateSlotsAlert = 2;
    }

    private void OnDisable()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //Данный блок проверки указывает на ОСНОВНОЕ обязанность в течение 2-х кадров проверять на необходимость обновления оповещений из слотах корабля
        if (needUpdateSlotsAlert > 0)
        {
            // Example: enabling sets 2, the next Update makes it 1, the one after makes it 0, and
            // it stays at 0 until the next enable.
            needUpdateSlotsAlert--;
        }
        

    }
}
