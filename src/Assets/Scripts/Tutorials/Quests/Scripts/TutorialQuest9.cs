/*
 * Drives a trading tutorial whose step is chosen by questPhase; Launch reads it to either show an
 * offer on the map or set up a town trade. The offer phases black out the screen, send the map
 * ship to the first map point showing the matching marker, and open a two-page window that ends
 * the quest when closed. The buy phase puts the quest good on the town market at fixed prices and
 * checks after each Buy click whether it reached the hold. The sell phase checks after each Sell
 * click whether it has left the hold, then shows the reward. During either trade phase LateUpdate
 * highlights the good in the open list, and leaving town steps the event back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialQuest9 : AbstractQuest
{
    /// <summary>
    /// Buy and sell prices while the good is offered; SetItemPrice(false, ...) sets both to 0.
    /// </summary>
    public const int QUEST_ITEM_PRICE = 50;
    public const int QUEST_ITEM_SELL_PRICE = 42;

    public enum QuestPhase
    {
        ShowLowOffer,
        WaitForPlayerBuyGoods,
        ShowHighOffer,
        WaitForPlayerSellGoods,
        None
    }

    /// <summary>
    /// Public and set outside Launch; Launch and LateUpdate branch on it.
    /// </summary>
    public QuestPhase questPhase;
    public Sprite lowOfferImage;
    public Sprite highOfferImage;

    private HighlightInterface highlight;
    private M_Event_ResultWin ev_result;
    private GameObject highLightObjectCopy;
    private Tovar questItem;
    private Button listening_button;
    /// <summary>
    /// Stored so RemoveListenerOneTime can pass the same delegate instance that was added, which
    /// UnityEvent.RemoveListener needs to find it.
    /// </summary>
    private UnityEngine.Events.UnityAction listening_button_action;

    /// <summary>
    /// Recomputed on every read by scanning the hold.
    /// </summary>
    private Tovar questItemInTrum { get { return FindItemInTrum(); } }
    private Button BtnBuy { get { return NEW_UI_aditional.singletne.FF_BuySimple.GetComponent<Button>(); } }
    private Button BtnSell { get { return NEW_UI_aditional.singletne.FF_Sell.GetComponent<Button>(); } }

    public override void Launch()
    {
        InGameEventManager.Subsribe(InGameEvents.OnResetProgress, OnResetProgress);
        isLockedIntestitialAdsInTutorial = true;
        ev_result = M_Event_ResultWin.singletone;
        highlight = NEW_UI_aditional.singletne.highlightInterface;
        // Found by ID; later checks compare goods against this instance with ==.
        questItem = TowarListLoad.singletone.Tovars.Find(t => t._ID == "t_unique_goods");

        switch (questPhase)
        {
            case QuestPhase.ShowLowOffer:
                {
                    H_blackScreen.ShowBlackScreen(() => OpenMapAndShowOffer(lowOffer: true));
                    break;
                }
            case QuestPhase.ShowHighOffer:
                {
                    H_blackScreen.ShowBlackScreen(() => OpenMapAndShowOffer(lowOffer: false));
                    break;
                }
            case QuestPhase.WaitForPlayerBuyGoods:
                {
                    AddListenerOneTime(BtnBuy, CheckIfItemBought);
                    AddQuestItemToTown();
                    break;
                }
            case QuestPhase.WaitForPlayerSellGoods:
                {
                    AddListenerOneTime(BtnSell, CheckIfItemSold);
                    // Prices are set only if the good is already in the hold at launch.
                    SetItemPrice(true, questItemInTrum);
                    break;
                }
        }
    }

    private void OpenMapAndShowOffer(bool lowOffer)
    {
        ConfigPanel.Singleton.Call_BACK_All();
        NewGlobalMap.singletone.ShowMap(true);

        // Texts and sprites pair by index, so the second page has no image.
        string[] texts = lowOffer ? new string[] { "t_quest_9_low_offer", "t_quest_9_task_buy" } 
                                  : new string[] { "t_quest_9_high_offer", "t_quest_9_task_sell" };

        Sprite[] sprites = lowOffer ? new Sprite[] { lowOfferImage, null } 
                                    : new Sprite[] { highOfferImage, null };

        ev_result.ShowTutorialTextWindowMobile("", texts, sprites, "", currentEvent.NAME, () => EndQuest());

        NewGlobalMap scr_map = NewGlobalMap.singletone;

        foreach (PointOnMap p in scr_map.PointsOnMap)
        {
            // Uses the first map point whose child 6 (low offer) or child 5 (high offer) is
            // active: it stops that point's auto-hide, sends the ship there and sets slow motion
            // with 2.0. If no point matches, the ship is not moved.
            if (lowOffer && p.transform.GetChild(6).gameObject.activeInHierarchy)
            {
                p.MapHighlight.GetComponent<Map_HL_autohide>()?.SetEnable(false);
                scr_map.ShipGotoCoords((int)p.mypos.x, (int)p.mypos.y);
                ButtonSpeedUpDown.singletone.SetSlowMo_nonstatc(2.0f);
                break;
            }
            else if (!lowOffer && p.transform.GetChild(5).gameObject.activeInHierarchy)
            {
                p.MapHighlight.GetComponent<Map_HL_autohide>()?.SetEnable(false);
                scr_map.ShipGotoCoords((int)p.mypos.x, (int)p.mypos.y);
                ButtonSpeedUpDown.singletone.SetSlowMo_nonstatc(2.0f);
                break;
            }
        }

        // Reported as "01_t_quest_9_low_offer" or "03_t_quest_9_high_offer".
        Analytics.singletone.EventQuestStepComplete("t_quest_9", (lowOffer ? "01_" : "03_") + texts[0]);

        H_blackScreen.HideBlackScreen();
    }

    private void LateUpdate()
    {
        switch (questPhase)
        {
            case QuestPhase.WaitForPlayerBuyGoods:
            case QuestPhase.WaitForPlayerSellGoods:
                {
                    InTownLogic();
                    break;
                }
        }
    }

    private RectTransform FindQuestItemInMarket()
    {
        // Returns the row for the good's sale-list index, matched by reference; null if the good
        // is not on sale or its row is not shown.
        for (int i = 0; i < Events.InTown_sale_list.Length; i++)
        {
            if (Events.InTown_sale_list[i] == questItem)
            {
                return FindItemToHighlight(i);
            }
        }

        return null;
    }

    private RectTransform FindQuestItemInTrum()
    {
        SaveDataProfile profile = SavesManager.Profile;

        for (int i = 0; i < profile.itemWhere.Length; i++)
        {
            // Hold entries have itemWhere 0, a valid product index and a positive count.
            if(profile.itemWhere[i] == 0 && profile.itemProduct[i] >= 0 && profile.itemCount[i] > 0)
            {
                if (ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[i]] == questItem)
                {
                    return FindItemToHighlight(i);
                }
            }
        }

        return null;
    }

    private Tovar FindItemInTrum()
    {
        SaveDataProfile profile = SavesManager.Profile;

        for (int i = 0; i < profile.itemWhere.Length; i++)
        {
            if (profile.itemWhere[i] == 0 && profile.itemProduct[i] >= 0 && profile.itemCount[i] > 0)
            {
                Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[i]];

                if (tovar == questItem)
                {
                    return tovar;
                }
            }
        }

        return null;
    }

    private void CheckIfItemBought()
    {
        // Runs on every Buy click and finishes only once the good is in the hold: it zeroes the
        // prices, takes the good off the market, detaches the listener, ends the quest and
        // advances the event step.
        if(FindItemInTrum() != null)
        {
            Analytics.singletone.EventQuestStepComplete("t_quest_9", "02_ItemBought");
            SetItemPrice(false, questItemInTrum);
            RemoveQuestItemFromTown();
            RemoveListenerOneTime();
            EndQuest();
            IncreaseEventStep();
        }
    }

    private void CheckIfItemSold()
    {
        // Runs on every Sell click and completes once no stack of the good remains in the hold.
        if (FindItemInTrum() == null)
        {
            Analytics.singletone.EventQuestStepComplete("t_quest_9", "04_ItemSold");
            ConfigPanel.Singleton.Call_BACK_All();
            RemoveListenerOneTime();
            questPhase = QuestPhase.None;
            ShowRewardWindow();
        }
    }

    private RectTransform FindItemToHighlight(int index)
    {
        foreach (RectTransform item in ConfigPanel.Singleton.ItemsPredlog_LIST)
        {
            // Matches PredlogItem.MyIndex_Slot, which is the sale-list index for the market and
            // the profile slot index for the hold.
            if (item.GetComponent<PredlogItem>() != null && item.GetComponent<PredlogItem>().MyIndex_Slot == index)
                return item;
        }

        return null;
    }

    private void SetHighlight(RectTransform itemToHighlight)
    {
        if (itemToHighlight != null)
        {
            // The copy is parented under the row, so it moves with the row and is destroyed with
            // it.
            highLightObjectCopy = Instantiate(highlight.gameObject);
            highLightObjectCopy.transform.parent = itemToHighlight;
            highLightObjectCopy.GetComponent<HighlightInterface>().Set(true, itemToHighlight);
        }
    }

    private void InTownLogic()
    {
        if (Events.InTown)
        {
            switch (questPhase)
            {
                case QuestPhase.WaitForPlayerBuyGoods:
                    {
                        // A copy is made only while the store list is open and none exists;
                        // Unity's == reports a destroyed copy as null, so a lost highlight is
                        // recreated.
                        if (ConfigPanel.LAST_ListStore && highLightObjectCopy == null)
                        {
                            SetHighlight(FindQuestItemInMarket());
                        }

                        break;
                    }
                case QuestPhase.WaitForPlayerSellGoods:
                    {
                        if (ConfigPanel.LAST_ListTrum && highLightObjectCopy == null)
                        {
                            SetHighlight(FindQuestItemInTrum());
                        }

                        break;
                    }
            }
        }
        else
        {
            // Leaving town during a trade phase rolls the event back and ends the quest.
            SetPreviousQuestStep();
        }
    }

    protected override void OnResetProgress(object obj)
    {
        EndQuest();
    }

    private void OnDestroy()
    {
        isLockedIntestitialAdsInTutorial = false;
        InGameEventManager.Unsubsribe(InGameEvents.OnResetProgress, OnResetProgress);
    }

    private void SetItemPrice(bool forSell, Tovar tovar)
    {
        if(tovar != null)
        {
            tovar._Price = forSell ? QUEST_ITEM_PRICE : 0;
            tovar._Price_SELL = forSell ? QUEST_ITEM_SELL_PRICE : 0;
        }
    }

    private void RemoveQuestItemFromTown()
    {
        // Removes the good, rebuilds the sale array from the first town event's goods and redraws
        // the market with the last filter.
        if(Events.Town_Event.SCR[0].param_tovar.Contains(questItem))
        {
            Events.Town_Event.SCR[0].param_tovar.Remove(questItem);
        }

        Events.InTown_sale_list = Events.Town_Event.SCR[0].param_tovar.ToArray();
        ConfigPanel.Singleton.Show_MARKET_TOWAR((int)ConfigPanel.LAST_ListFilter);
    }

    private void AddQuestItemToTown()
    {
        SetItemPrice(true, questItem);

        // The Contains check keeps the good from being listed twice; the market is not redrawn
        // here.
        if (!Events.Town_Event.SCR[0].param_tovar.Contains(questItem))
        {
            Events.Town_Event.SCR[0].param_tovar.Add(questItem);
        }

        Events.InTown_sale_list = Events.Town_Event.SCR[0].param_tovar.ToArray();
    }

    private void AddListenerOneTime(Button btn, UnityEngine.Events.UnityAction myAction)
    {
        // Only one listener is tracked; a second call replaces the stored pair without removing
        // the first.
        listening_button = btn;
        listening_button_action = myAction;
        btn.onClick.AddListener(listening_button_action);
    }

    private void RemoveListenerOneTime()
    {
        if(listening_button != null)
        {
            listening_button.GetComponent<Button>().onClick.RemoveListener(listening_button_action);
            listening_button = null;
            listening_button_action = null;
        }
    }

    private void SetPreviousQuestStep()
    {
        // EXE is lowered by 2 before the quest ends; the held good, if any, gets zero prices.
        currentEvent.EXE -= 2;
        RemoveListenerOneTime();
        SetItemPrice(false, questItemInTrum);
        EndQuest();
    }
}
