using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds one toggle per faction item held in storage, pads the group to eight with locked
/// placeholders, and writes the chosen item's inventory index into the faction equip slot.
/// </summary>
public class FactionChangeMobile : RectTransformMonoBehaviour
{
    /* Ссылка на заведомо разработанные префабы для создания обьектов выбора фракции на лету
     * 
     */
    [SerializeField] private Text factionTitleText;
    [SerializeField] private ToggleGroup factionsPanel;
    [SerializeField] private CustomizeItemMobile factionItemPrefab;
    [SerializeField] private Sprite emptyFactionSprite;
    [SerializeField] private EquipSlot_new factionEquipSlot;
    [SerializeField] private RectTransform selectionPrefab;

    private RectTransform selection;

    private CustomizeItemMobile selectedItem;


    /// <summary>
    /// The handler is subscribed and the selection marker created before FillFactions, so both
    /// exist if the handler runs while the equipped toggle is turned on.
    /// </summary>
    void OnEnable()
    {
        CustomizeItemMobile.OnToggleValueChanged += FactionItemOnToggleValueChanged;
        selection = Instantiate(selectionPrefab);
        // Stretch anchors plus the zero sizeDelta set in the handler make the marker fill its
        // SelectionPlace.
        selection.anchorMin = Vector2.zero;
        selection.anchorMax = Vector2.one;
        selection.gameObject.SetActive(false);

        FillFactions();

        ConfigPanel.Singleton.CurrentHelpDataMobile = null;
    }
    

    void OnDisable()
    {
        CustomizeItemMobile.OnToggleValueChanged -= FactionItemOnToggleValueChanged;
        // A new marker is instantiated on every enable, so this one must go.
        Destroy(selection.gameObject);
        ClearFactions();
        ConfigPanel.CalculateShipParametrs(true, false);

        //CHECK: На случай, если по какой-то причине был вызван выбор слота, но выбор не осуществлён, пытаемся сбросить паузу, если она включена
        H_Menu.singletone.MM_ResumeOrPause(false);

    }


    //------- Заполнение всех ячеек для каждой фракции

    void FillFactions()
    {

        int havedFactionsNum = 0;
        List<CustomizeItemMobile> tempFactionItemsList = new List<CustomizeItemMobile>();
        //Цикл подох из функции CheckFractions() (ConfigPanel.cs)
        for (int m = 0; m < SavesManager.Profile.itemCount.Length; m++) //Проходится по всем предметам (ВОЗМОЖНО БЫ ЛУЧШЕ ПО ВСЕМ ПРЕДМЕТАМ ФРАКЦИЙ)
        {
            // A negative product id marks an empty inventory entry and must be skipped before
            // indexing Tovars.
            if (SavesManager.Profile.itemProduct[m] >= 0) //если предмет вообще существует
            {
                Tovar currTovar = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[m]]; //Находим соотв. тип предмета
                if (currTovar._Type == AWE_global.SlotType.Fraction) //Типа - если это фракция
                {
                    TovarData td = new TovarData(currTovar, m);

                    int amount = SavesManager.Profile.itemCount[m];
                    int place = SavesManager.Profile.itemWhere[m];
                    // Place 0 is storage; items placed elsewhere get no toggle.
                    if (amount >= 1 && place == 0)
                    {
                        havedFactionsNum++;

                        //Создаём префаб в виде части Toggle-группы, а из него переходим к непосредственным объектам
                        CustomizeItemMobile currFactionItem = Instantiate(factionItemPrefab);
                        currFactionItem.transform.SetParent(factionsPanel.transform, false);
                        //Отображаем иконку каждой фракции
                        ConfigPanel.SetIconTovar(currTovar, currFactionItem.IconImage, true);
                        currFactionItem.TovarData = td;
                        currFactionItem.Toggle.group = factionsPanel;
                        currFactionItem.Toggle.isOn = false;

                        //Заполнение списка фракций
                        tempFactionItemsList.Add(currFactionItem);

                        //Поиск и разметка слота на выбор фракции
                        if (SavesManager.Profile.allSlotsEqIndx[factionEquipSlot.Auto_InedxNumber].Get() == m)
                        {
                            currFactionItem.State = CustomizeItemMobile.States.Equipped;
                        }
                        else
                        {
                            currFactionItem.State = CustomizeItemMobile.States.CanEquip;
                        }
                    }
                }
            }
        }

        //Недоступные фракции
        //Составной чтоб не забываем про нехватку 8-ми выбираемых фракций, но тех, что выбрать должны можно
        for (int i = 0; i < (8 - havedFactionsNum); i++)
        {
            CustomizeItemMobile unloclFactionItem = Instantiate(factionItemPrefab);
            unloclFactionItem.transform.SetParent(factionsPanel.transform, false);
            unloclFactionItem.IconImage.sprite = emptyFactionSprite;
            unloclFactionItem.Toggle.group = factionsPanel;
            unloclFactionItem.Toggle.isOn = false;
            unloclFactionItem.Toggle.interactable = false;
            unloclFactionItem.State = CustomizeItemMobile.States.Locked;
            unloclFactionItem.LockImage.gameObject.SetActive(false);

            unloclFactionItem.gameObject.AddComponent<PopupInfoMobile>().TextLocalizationKeys = new string[] { "popup_slot_faction" };

            tempFactionItemsList.Add(unloclFactionItem);
        }

        //Инициализация дефолтного значения выбранной фракции
        CustomizeItemMobile tempSelectedFactionItem = tempFactionItemsList.Find(i => i.State == CustomizeItemMobile.States.Equipped);
        if (tempSelectedFactionItem)
            tempSelectedFactionItem.Toggle.isOn = true;

        // Set after the initial state is in place; from here the active faction cannot be switched
        // off, only replaced.
        factionsPanel.allowSwitchOff = false;
    }


    //Очистка списка фракций (в основном нужно убрать префабы нерабочих фракций)
    void ClearFactions()
    {

        // Destroy is deferred to the end of the frame, so childCount does not shrink inside the
        // loop and every child is reached.
        for (int i = 0; i < factionsPanel.transform.childCount; i++)
        {
            Destroy(factionsPanel.transform.GetChild(i).gameObject);
        }
    }


    //Обработка активизации одного из toggle-ов как фракции
    void FactionItemOnToggleValueChanged(CustomizeItemMobile factionItem, bool isOn)
    {
        // Off events are ignored; the previous item is reset through selectedItem instead.
        if (isOn)
        {
            if (selectedItem)
                selectedItem.State = CustomizeItemMobile.States.CanEquip;

            selectedItem = factionItem;

            //Перенос кнопки выбранной сейчас на место кнопки выбора
            selection.gameObject.SetActive(true);
            selection.SetParent(factionItem.SelectionPlace, false);
            selection.anchoredPosition = Vector2.zero;
            selection.sizeDelta = Vector2.zero;
            factionItem.State = CustomizeItemMobile.States.Equipped;

            factionTitleText.text = H_Localization.GetTextLang(factionItem.TovarData.Tovar._ID);

            // Stores the inventory index, matching the comparison in FillFactions.
            SavesManager.Profile.allSlotsEqIndx[factionEquipSlot.Auto_InedxNumber].Set(factionItem.TovarData.TovarIndex); //Записываем это в слот


            //Обновляем цвет снарядов
            Events.Singletone.UpdateAllFightBarsColor();
        }
    }
}
