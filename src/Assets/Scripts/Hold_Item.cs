/*
 * A Unity slot behaviour for a hold/shop list. When the slot is clicked, it fills the shared
 * UI_Hold panel with its item's name, description, amount buttons, price and weight texts, and the
 * stock held in the profile. In Craft mode it also rebuilds the component list. Awake chooses
 * t_curr from the slot index according to the window type. SelectItem copies the OLD parameter
 * texts and raises updateDescription, and the next LateUpdate splits those texts into two columns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Hold_Item : MonoBehaviour
{
	public GameObject itemAmountBG;

	public Text itemAmount;

	public Tovar t_curr;

	/// <summary>
	/// Set by SelectItem and cleared by the next LateUpdate, which does the split once per
	/// selection.
	/// </summary>
	private bool updateDescription;

	[HideInInspector]
	public Tovar prevTovar;

	[HideInInspector]
	public Tovar nextTovar;

	/// <summary>
	/// buyEvent true keeps the earlier amount step of 10 or 50 if the stack still has that many.
	/// Otherwise the amount resets to index 0.
	/// </summary>
	public void SelectItem(bool buyEvent = false)
	{
		UI_Hold.singletne.seletdedItem = this;
		// A "0" stack is treated as gone. The category is redrawn and selection moves to
		// nextTovar, or prevTovar if there is no next; nothing else is shown.
		if (itemAmount.text.Equals("0"))
		{
			UI_Hold.singletne.SelectCategory(UI_Hold.singletne.selectedCategory);
			if (nextTovar != null)
			{
				UI_Hold.singletne.SetTovarForSelect(nextTovar);
			}
			else if (prevTovar != null)
			{
				UI_Hold.singletne.SetTovarForSelect(prevTovar);
			}
			return;
		}
		UI_Hold.singletne.UnselectItems();
		transform.GetChild(0).gameObject.SetActive(value: true);
		UI_Hold.singletne.SellWindow.SetActive(value: true);
		UI_Hold.singletne.ItemName.text = H_Localization.GetTextLang(t_curr._ID);
		UI_Hold.singletne.ItemDescription.text = H_Localization.GetTextLang(t_curr._Desc).Replace("#", " ");
		// flag is true for any WindowType other than the enum's zero value. For that value it is
		// false only when the item is _CantThrowAway and not CanGetRidOf.
		bool flag = ((UI_Hold.WindowType != 0) ? true : ((!t_curr._CantThrowAway || t_curr.CanGetRidOf) ? true : false));
		if (UI_Hold.WindowType == E_HoldType.Sell)
		{
			UI_Hold.singletne.SellTenPanel.SetActive(!t_curr._CantThrowAway && Events.InTown_serv_storage);
		}
		// Center needs at least 10 and right at least 50; left shows only with center. A stack of
		// 30 shows left and center, not right. Convert.ToInt32 parses the displayed text, so it
		// must be a plain integer.
		UI_Hold.singletne.AmountCenterBTN.gameObject.SetActive(flag && Convert.ToInt32(itemAmount.text) >= 10);
		UI_Hold.singletne.AmountRightBTN.gameObject.SetActive(flag && Convert.ToInt32(itemAmount.text) >= 50);
		UI_Hold.singletne.AmountLeftBTN.gameObject.SetActive(flag && UI_Hold.singletne.AmountCenterBTN.gameObject.activeSelf);
		if (!buyEvent)
		{
			UI_Hold.singletne.SelectAmount(0);
		}
		else if (UI_Hold.singletne.currentAmountValue == 50 && Convert.ToInt32(itemAmount.text) >= 50)
		{
			UI_Hold.singletne.SelectAmount(2);
		}
		else if (UI_Hold.singletne.currentAmountValue == 10 && Convert.ToInt32(itemAmount.text) >= 10)
		{
			UI_Hold.singletne.SelectAmount(1);
		}
		else
		{
			UI_Hold.singletne.SelectAmount(0);
		}
		if (UI_Hold.WindowType == E_HoldType.Sell || UI_Hold.WindowType == E_HoldType.Rubilnik)
		{
			if (Events.Singletone != null && Events.InTown)
			{
				// Item 353 outside map number 3 uses a fixed 120 per unit instead of price times
				// offer.
				if (t_curr._SysIndex == 353 && ConfigPanel.Singleton.Profile.map.currentMapNumber != 3)
				{
					UI_Hold.singletne.SellOneTXT.text = "+" + 120 * UI_Hold.singletne.currentAmountValue;
				}
				else
				{
					// Price 10 with offer 1.5 rounds to 15; with an amount of 10 the text is
					// "+150".
					UI_Hold.singletne.SellOneTXT.text = "+" + (Mathf.RoundToInt((float)t_curr._Price_SELL.Get() * Events.InTown_serv_OFFER) * UI_Hold.singletne.currentAmountValue);
				}
			}
			else
			{
				// Outside town it shows weight removed; _Mass is in hundredths, so mass 250 at
				// amount 10 gives "-25".
				UI_Hold.singletne.SellOneTXT.text = "-" + (t_curr._Mass / 100f * (float)UI_Hold.singletne.currentAmountValue);
			}
			// The sign is minus in Sell and plus in Rubilnik, followed by the same weight value.
			UI_Hold.singletne.SellTenTXT.text = ((UI_Hold.WindowType == E_HoldType.Sell) ? "-" : "+");
			Text sellTenTXT = UI_Hold.singletne.SellTenTXT;
			sellTenTXT.text += t_curr._Mass / 100f * (float)UI_Hold.singletne.currentAmountValue;
			UI_Hold.singletne.SellOnePanel.SetActive(t_curr.CanGetRidOf);
		}
		else
		{
			UI_Hold.singletne.SellOneTXT.text = "-" + UI_Hold.singletne.GetTotalPrice(t_curr, UI_Hold.singletne.currentAmountValue);
			UI_Hold.singletne.SellWeightTXT.GetComponent<Text>().text = "+" + t_curr._Mass / 100f * (float)UI_Hold.singletne.currentAmountValue;
			UI_Hold.singletne.SellOnePanel.SetActive(value: true);
		}
		// Count from the first profile entry for this item whose itemWhere is 0, or 0 if there is
		// none.
		int num = 0;
		SaveDataProfile profile = ConfigPanel.Singleton.Profile;
		for (int i = 0; i < profile.itemWhere.Length; i++)
		{
			if (profile.itemProduct[i] == t_curr._SysIndex && profile.itemWhere[i] == 0)
			{
				num = profile.itemCount[i];
				break;
			}
		}
		UI_Hold.singletne.ItemAmountParam.text = num.ToString();
		if (t_curr._SysIndex == 353 && profile.map.currentMapNumber != 3)
		{
			UI_Hold.singletne.ItemPriceParam.text = 120 * num + "";
		}
		else
		{
			UI_Hold.singletne.ItemPriceParam.text = t_curr._Price_SELL.Get() * num + "";
		}
		// Weight is rounded up: mass 250 times 3 is 7.5, shown as 8.
		UI_Hold.singletne.ItemWeightParam.text = Math.Ceiling(t_curr._Mass / 100f * (float)num) + "";
		UI_Hold.singletne.ItemParamsTitle.text = UI_Hold.singletne.ItemParamsTitleOLD.text;
		UI_Hold.singletne.ItemParams.text = UI_Hold.singletne.ItemParamsOLD.text;
		updateDescription = true;
		if (UI_Hold.WindowType == E_HoldType.Craft)
		{
			CraftComponents();
		}
		UI_Hold.singletne.ItemParamsScrollRect.verticalNormalizedPosition = 1f;
	}

	/// <summary>
	/// Old entries are destroyed first, then one entry is made per required component. Its count is
	/// the per-unit need times currentAmountValue, shown red when the profile holds less.
	/// </summary>
	public void CraftComponents()
	{
		for (int i = 0; i < UI_Hold.singletne.craftComponentsPanel.childCount; i++)
		{
			Object.Destroy(UI_Hold.singletne.craftComponentsPanel.GetChild(i).gameObject);
		}
		for (int j = 0; j < t_curr._Price_TOW.Length; j++)
		{
			CraftComponentMobile craftComponentMobile = Object.Instantiate(UI_Hold.singletne.craftComponentPrefab);
			ConfigPanel.SetIconTovar(t_curr._Price_TOW[j], craftComponentMobile.IconImage);
			craftComponentMobile.AmountText.text = (t_curr._Price_TOW_cnt[j].Get() * UI_Hold.singletne.currentAmountValue).ToString();
			if (ConfigPanel.Singleton.Profile.GetTowarCountUNIVERSAL(t_curr._Price_TOW[j]._SysIndex) >= t_curr._Price_TOW_cnt[j].Get() * UI_Hold.singletne.currentAmountValue)
			{
				craftComponentMobile.AmountText.color = ConfigPanel.Singleton.Normal_text;
			}
			else
			{
				craftComponentMobile.AmountText.color = ConfigPanel.Singleton.Reddy_text;
			}
			craftComponentMobile.transform.SetParent(UI_Hold.singletne.craftComponentsPanel, worldPositionStays: false);
		}
	}

	private void Awake()
	{
		// In Sell/Rubilnik the slot index selects a profile entry whose itemProduct gives the
		// Tovars index. Otherwise the slot index goes straight into the town sale list. A negative
		// value leaves t_curr as it was.
		int num = ((UI_Hold.WindowType == E_HoldType.Sell || UI_Hold.WindowType == E_HoldType.Rubilnik) ? ConfigPanel.Singleton.Profile.itemProduct[base.gameObject.GetComponent<PredlogItem>().MyIndex_Slot].Get() : base.gameObject.GetComponent<PredlogItem>().MyIndex_Slot);
		if (num >= 0)
		{
			if (UI_Hold.WindowType == E_HoldType.Sell || UI_Hold.WindowType == E_HoldType.Rubilnik)
			{
				t_curr = ConfigPanel.Singleton.TowarListLoad.Tovars[num];
			}
			else
			{
				t_curr = Events.InTown_sale_list[num];
			}
		}
		// Fraction and Flag icons are turned -90 degrees and shrunk by 40 units on each axis of
		// sizeDelta.
		if (t_curr != null && (t_curr._Type == AWE_global.SlotType.Fraction || t_curr._Type == AWE_global.SlotType.Flag))
		{
			base.gameObject.transform.GetChild(1).transform.Rotate(new Vector3(0f, 0f, -90f));
			base.gameObject.transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(-40f, -40f);
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Each text is cut at its fifth newline, and the newline itself is dropped. "a\nb\nc\nd\ne\nf"
	/// gives "a\nb\nc\nd\ne" and "f". With fewer newlines, the whole text stays in the first column
	/// and the second is cleared.
	/// </summary>
	private void LateUpdate()
	{
		if (updateDescription)
		{
			updateDescription = false;
			int num = 0;
			int num2 = 0;
			for (int i = 0; i < UI_Hold.singletne.ItemParamsTitleOLD.text.Length; i++)
			{
				if (UI_Hold.singletne.ItemParamsTitleOLD.text[i].Equals('\n'))
				{
					num++;
				}
				if (num > 4)
				{
					num2 = i;
					break;
				}
			}
			if (num2 > 0)
			{
				UI_Hold.singletne.ItemParamsTitle.text = UI_Hold.singletne.ItemParamsTitleOLD.text.Substring(0, num2);
				UI_Hold.singletne.ItemParamsTitle2.text = UI_Hold.singletne.ItemParamsTitleOLD.text.Substring(num2 + 1);
			}
			else
			{
				UI_Hold.singletne.ItemParamsTitle.text = UI_Hold.singletne.ItemParamsTitleOLD.text;
				UI_Hold.singletne.ItemParamsTitle2.text = "";
			}
			num = 0;
			num2 = 0;
			for (int j = 0; j < UI_Hold.singletne.ItemParamsOLD.text.Length; j++)
			{
				if (UI_Hold.singletne.ItemParamsOLD.text[j].Equals('\n'))
				{
					num++;
				}
				if (num > 4)
				{
					num2 = j;
					break;
				}
			}
			if (num2 > 0)
			{
				// Only split texts lose their spaces, and a leading newline is stripped from the
				// first column.
				UI_Hold.singletne.ItemParams.text = UI_Hold.singletne.ItemParamsOLD.text.Substring(0, num2).Replace(" ", "");
				UI_Hold.singletne.ItemParams2.text = UI_Hold.singletne.ItemParamsOLD.text.Substring(num2 + 1).Replace(" ", "");
				if (UI_Hold.singletne.ItemParams.text[0].Equals('\n'))
				{
					UI_Hold.singletne.ItemParams.text = UI_Hold.singletne.ItemParams.text.Substring(1);
				}
			}
			else
			{
				UI_Hold.singletne.ItemParams.text = UI_Hold.singletne.ItemParamsOLD.text;
				UI_Hold.singletne.ItemParams2.text = "";
			}
		}
	}
}
