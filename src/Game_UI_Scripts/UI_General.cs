/*
 * Controls a sliding town panel of cargo categories. The hold, storage and market category buttons
 * are shown or hidden from profile item counts and the town's sale list, and the results are
 * copied into UI_Hold's arrays. Update turns a horizontal swipe, or the public static request
 * flags, into a target X offset of 0 or 428 and moves the panel's anchored X toward it. The
 * refresh methods run on every enable except the one that first sets singletone.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trum_managment_new : MonoBehaviour
{
	public static float OffsetX;

	public static float TargOffsetX;

	public static bool SetTrumAndMarket;

	public static bool SetTrumAndStorage;

	public static Trum_managment_new singletone;

	public GameObject Storage;

	public GameObject Market;

	public GameObject NoStoreText;

	public GameObject buttonAllToStorage;

	public GameObject buttonAllToShip;

	public GameObject[] Trum_Categories;

	public GameObject[] Storage_Categories;

	public GameObject[] Market_Categories;

	public HelpContentData HelpData;

	private bool SlideDetection;

	/// <summary>
	/// Hides a hold category when every item of that type is taken up by an equipped slot. Example:
	/// a type count of 3 at index 0 and two equipped slots of that type whose products have a count
	/// of at least 1 leaves 1, so the button stays on.
	/// </summary>
	public void RefreshTrum()
	{
		for (int i = 0; i < 8; i++)
		{
			int towarCountTypeUNIVERSAL = SavesManager.Profile.GetTowarCountTypeUNIVERSAL((AWE_global.SlotType)i, 0);
			for (int j = 0; j < SavesManager.Profile.allSlotsEqIndx.Length; j++)
			{
				if ((int)ConfigPanel.Singleton.AllSlots_New[j].EquipType != i)
				{
					continue;
				}
				int num = SavesManager.Profile.allSlotsEqIndx[j].Get();
				if (num >= 0)
				{
					int num2 = (int)SavesManager.Profile.itemProduct[num];
					if (num2 >= 0 && SavesManager.Profile.GetTowarCountUNIVERSAL(num2, 0) >= 1)
					{
						towarCountTypeUNIVERSAL--;
					}
				}
			}
			Trum_Categories[i].SetActive(towarCountTypeUNIVERSAL > 0);
			UI_Hold.categorysHoldEnabled[i] = towarCountTypeUNIVERSAL > 0;
		}
	}

	public void RefreshStorage()
	{
		// Storage uses the town's own save index, so outside a town the buttons and flags keep
		// their last state.
		if (Events.Singletone != null && Events.InTown)
		{
			for (int i = 0; i < 8; i++)
			{
				Storage_Categories[i].SetActive(SavesManager.Profile.GetTowarCountTypeUNIVERSAL((AWE_global.SlotType)i, Events.InTown_SAVEINDEX) > 0);
				UI_Hold.categorysStorageEnabled[i] = Storage_Categories[i].GetActive();
			}
		}
	}

	public void RefreshMarket()
	{
		if (Events.Singletone == null || !Events.InTown || !Events.InTown_serv_market)
		{
			return;
		}
		// Categories 0 to 7 are lit if the sale list has any item of that type, whatever the
		// player already owns.
		for (int i = 0; i < 8; i++)
		{
			bool flag = false;
			for (int j = 0; j < Events.InTown_sale_list.Length; j++)
			{
				if ((int)Events.InTown_sale_list[j]._Type == i)
				{
					flag = true;
					break;
				}
			}
			Market_Categories[i].SetActive(flag);
			UI_Hold.categorysMarketEnabled[i] = flag;
		}
		bool flag2 = false;
		for (int num = 0; num < Events.InTown_sale_list.Length; num++)
		{
			if (Events.InTown_sale_list[num]._Type == AWE_global.SlotType.Fraction || Events.InTown_sale_list[num]._Type == AWE_global.SlotType.Flag || Events.InTown_sale_list[num]._Type == AWE_global.SlotType.Herb || (Events.InTown_sale_list[num]._Type >= AWE_global.SlotType.InterfaceUI && Events.InTown_sale_list[num]._Type <= AWE_global.SlotType.FlesourceCollectRate))
			{
				flag2 = true;
				break;
			}
		}
		// Category 10 is shown only if some such sale item is not yet owned, meaning no profile
		// slot with a count above zero holds its product. Example: three such goods on sale, two
		// of them owned, leaves num2 at 1.
		if (flag2)
		{
			int num2 = 0;
			for (int k = 0; k < Events.InTown_sale_list.Length; k++)
			{
				Tovar tovar = Events.InTown_sale_list[k];
				if (Events.InTown_sale_list[k]._Type != AWE_global.SlotType.Fraction && Events.InTown_sale_list[k]._Type != AWE_global.SlotType.Flag && Events.InTown_sale_list[k]._Type != AWE_global.SlotType.Herb && (Events.InTown_sale_list[k]._Type < AWE_global.SlotType.InterfaceUI || Events.InTown_sale_list[k]._Type > AWE_global.SlotType.FlesourceCollectRate))
				{
					continue;
				}
				num2++;
				for (int l = 0; l < SavesManager.Profile.itemProduct.Length; l++)
				{
					if (SavesManager.Profile.itemCount[l] > 0 && (int)SavesManager.Profile.itemProduct[l] == tovar._SysIndex)
					{
						num2--;
						break;
					}
				}
			}
			flag2 = num2 > 0;
		}
		Market_Categories[10].SetActive(flag2);
		bool flag3 = false;
		int num3 = 0;
		while (num3 < Events.InTown_sale_list.Length)
		{
			if (Events.InTown_sale_list[num3]._Type == AWE_global.SlotType.SHIP)
			{
				flag3 = true;
				break;
			}
			num3++;
		}
		// Category 8 applies the same owned-or-not count to ships; neither 8 nor 10 writes a
		// UI_Hold flag.
		if (flag3)
		{
			flag3 = false;
			int num4 = 0;
			for (int m = 0; m < Events.InTown_sale_list.Length; m++)
			{
				Tovar tovar2 = Events.InTown_sale_list[m];
				if (tovar2._Type == AWE_global.SlotType.SHIP)
				{
					num4++;
					for (int n = 0; n < SavesManager.Profile.itemProduct.Length; n++)
					{
						if (SavesManager.Profile.itemCount[n] > 0 && SavesManager.Profile.itemProduct[n].Get() == tovar2._SysIndex)
						{
							num4--;
							break;
						}
					}
				}
			}
			flag3 = num4 > 0;
		}
		Market_Categories[8].SetActive(flag3);
	}

	private void OnEnable()
	{
		if (singletone == null)
		{
			singletone = this;
		}
		else
		{
			RefreshTrum();
			RefreshStorage();
			RefreshMarket();
		}
		// Runs on every enable, the first included, so all category images take pointer hits
		// again.
		for (int i = 0; i < Trum_Categories.Length; i++)
		{
			Trum_Categories[i].GetComponent<Image>().raycastTarget = true;
		}
		for (int j = 0; j < Storage_Categories.Length; j++)
		{
			Storage_Categories[j].GetComponent<Image>().raycastTarget = true;
		}
		for (int k = 0; k < Market_Categories.Length; k++)
		{
			Market_Categories[k].GetComponent<Image>().raycastTarget = true;
		}
	}

	private void Update()
	{
		if (Events.Singletone != null && Events.InTown)
		{
			// A press starts swipe tracking unless UI_slot_predlog is open and the press is at or
			// below y 0.075.
			if (H_input.Down[0] && (!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf || H_input.coord[0].y > 0.075f))
			{
				SlideDetection = true;
			}
			// No swipe is tracked while the progress bar slider is visible, even one started this
			// frame.
			if (NEW_UI_aditional.singletne.FF_ProgressbarSlider.gameObject.activeInHierarchy)
			{
				SlideDetection = false;
			}
			if (SlideDetection)
			{
				if (H_input.Up[0])
				{
					SlideDetection = false;
				}
				else
				{
					// A drag past 0.05 to the right asks for the market view and past 0.05 to the
					// left for the storage view; either one ends tracking, so one swipe moves the
					// panel once.
					if (H_input.delta[0].x > 0.05f)
					{
						SetTrumAndMarket = true;
						SetTrumAndStorage = false;
						SlideDetection = false;
					}
					if (H_input.delta[0].x < -0.05f)
					{
						SetTrumAndMarket = false;
						SetTrumAndStorage = true;
						SlideDetection = false;
					}
				}
			}
		}
		// Request flags are consumed in the same frame, so setting one from outside changes only
		// the target.
		if (SetTrumAndMarket)
		{
			SetTrumAndMarket = false;
			TargOffsetX = 0f;
		}
		if (SetTrumAndStorage)
		{
			SetTrumAndStorage = false;
			TargOffsetX = 428f;
		}
		// The RectTransform is written only while OffsetX differs from the target.
		if (OffsetX != TargOffsetX)
		{
			H_math.Flow(ref OffsetX, TargOffsetX, 1, 2, false);
			H_math.Flow(ref OffsetX, TargOffsetX, 1, 2, false);
			H_math.Fade(ref OffsetX, TargOffsetX, 5f, false);
			Vector3 anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
			anchoredPosition.x = OffsetX;
			GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
		}
	}
}
