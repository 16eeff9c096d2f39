/*
 * Sells the player a share in the current city's shop and pays it out over time. The city's star
 * level indexes the price, required faction standing and payout lists. HourPass pays each share
 * when its hour counter runs out. CheckForPaymentDecrease resets payouts to what the owner's
 * faction standing allows.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartInShopManager : MonoBehaviour
{
	[SerializeField]
	private List<int> shopStarPayment;
	[SerializeField]
	private List<int> shopStarValue;
	[SerializeField]
	private List<int> minFractionLevel;
	[SerializeField]
	private int payOffHours = 164;
	[SerializeField]
	private ShopRequirements moneyAndFractionLevelPrefab;

	private int CurCityFraction => Events.InTownFortFraction;
	private int CurCityStars
	{
		get
		{
			// Stars are param_int[2] minus 12 on map 3, or minus 9 elsewhere: 11 on map 1 gives 2,
			// indexing shopStarValue[2], minFractionLevel[2] and shopStarPayment[2].
			int offset = SavesManager.Profile.map.currentMapNumber == 3 ? 12 : 9;
			return Events.Town_Event.SCR[Events.Town_EXE].param_int[2] - offset;
		}
	}
	private string CurCityName => Events.Town_Event.ID;
	private bool IsFractionLevelHighEnough => (int)SavesManager.Fractions.fractionToPlayer[CurCityFraction] >= minFractionLevel[CurCityStars];
	private bool IsEnoughMoney => SavesManager.Profile.piastresAmount.Get() >= shopStarValue[CurCityStars];
	public bool CanBuyShop => IsFractionLevelHighEnough && IsEnoughMoney;
	public static PartInShopManager Singleton { get; private set; }
	public int PayOffHours { get => payOffHours; set => payOffHours = value; }

	private void Start()
	{
		Singleton = this;
	}

	public void OnPurchaseClick()
	{
		// Star levels past the end of the price or standing lists log an error and open no window.
		if(CurCityStars >= shopStarValue.Count || CurCityStars >= minFractionLevel.Count)
		{
			Debug.LogError("CurCityStars: " + CurCityStars + "\nshopStarValue.Count: " + shopStarValue.Count + "\nminFractionLevel.Count: " + minFractionLevel.Count + "\n");
			return;
		}

		ShopRequirements window = Instantiate(moneyAndFractionLevelPrefab);
		window.PersonalizeWindowForShop(shopStarValue[CurCityStars], minFractionLevel[CurCityStars], CurCityFraction, IsEnoughMoney, IsFractionLevelHighEnough);

		if (CanBuyShop)
			H_Message.ShowMessage("buy_shop_part", "buy", "no", () => CheckPreviousAndBuy(), null, window.transform);
		else
			H_Message.ShowMessage("cant_afford_shop", "ok", null, window.transform);
	}

	private void CheckPreviousAndBuy()
	{
		// With an existing share, the player confirms a swap, seeing its payment (XXX) against the
		// new one (YYY).
		if (SavesManager.Profile.partInShopManager.ShopsList.Count > 0)
			H_Message.ShowMessage(H_Localization.GetTextLang("swap_shops", "").Replace("XXX", SavesManager.Profile.partInShopManager.ShopsList[0].ammountOfPayment.ToString()).Replace("YYY", shopStarPayment[CurCityStars].ToString()), "yes", "no", () => ShopPurchased());
		else
			ShopPurchased();
	}
	private void ShopPurchased()
	{
		// Clearing first makes the new share replace any old one.
		SavesManager.Profile.partInShopManager.ShopsList.Clear();
		SavesManager.Profile.partInShopManager.AddShop(CurCityName, CurCityFraction, CurCityStars, PayOffHours, shopStarPayment[CurCityStars]);
		SavesManager.Profile.ChangePiastres(-shopStarValue[CurCityStars], false, false);
		Analytics.singletone.EventPiastrOut("TownShopShare", shopStarValue[CurCityStars].ToString());

		ConfigPanel.Singleton.BuyShopPartButton.SetActive(false);
	}

	public void HourPass()
	{
		// Each call counts one hour per share: with payOffHours 164, a share pays once every 164
		// calls, then its counter restarts.
		foreach (SaveDataPartInShopManager.Shop shop in SavesManager.Profile.partInShopManager.ShopsList)
		{
			shop.hoursTillPayment--;
			if (shop.hoursTillPayment <= 0)
			{
				shop.hoursTillPayment = PayOffHours;
				SavesManager.Profile.ChangePiastres(shop.ammountOfPayment, true, false);
				Analytics.singletone.EventPiastrIn("TownShopShare", shop.ammountOfPayment.ToString());
			}
		}
	}

	public bool ShouldShowBuyButton()
	{
		// No button without the town DLC, for a city with stars -1, inside the player's own town,
		// or where a share is already held.
		if (!H_Core.DLC_TOWN || CurCityStars == -1 || OurTownScript.Singleton.InOurTown()) return false;
		foreach (SaveDataPartInShopManager.Shop shop in SavesManager.Profile.partInShopManager.ShopsList)
		{
			if (shop.city == CurCityName)
				return false;
		}
		return true;
	}

	public void CheckForPaymentDecrease()
	{
		foreach (SaveDataPartInShopManager.Shop shop in SavesManager.Profile.partInShopManager.ShopsList)
		{
			int startingPos = shop.levelOfCity;
			float oldValue = shop.ammountOfPayment;
			shop.ammountOfPayment = 0;
			// Walks down from levelOfCity to the highest level whose minimum standing the faction
			// still meets. From 2, meeting minFractionLevel[1] but not [2] pays
			// shopStarPayment[1]; meeting none pays 0.
			while (startingPos >= 0)
			{
				if (SavesManager.Fractions.fractionToPlayer[shop.fraction].Get() >= minFractionLevel[startingPos])
				{
					shop.ammountOfPayment = shopStarPayment[startingPos];
					break;
				}
				startingPos--;

			}

			// A message appears only when the payout changed, with its text chosen by the
			// direction of the change.
			if (oldValue != shop.ammountOfPayment)
				H_Message.ShowMessage(H_Localization.GetTextLang(oldValue < shop.ammountOfPayment ? "shopPayMore" : "shopWillPayLess", "").Replace("XXX", H_Localization.GetTextLang("fracName" + shop.fraction.ToString(), "")).Replace("YYY", shop.ammountOfPayment.ToString()), "ok");
		}
	}
}
