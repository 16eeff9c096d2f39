/*
 * Drives one slot of the equipment panel. A slot has a type, its own index (Auto_InedxNumber) and
 * index links to one main slot and up to three perk slots. A negative link means none, and the
 * same indexes address both the profile's allSlotsEqIndx and ConfigPanel.AllSlots_New. ClickME
 * either sells a locked perk slot, or collects the items equipped in all linked slots, picks this
 * slot's item and passes everything to ConfigPanel.Show_Refresh_Equipment_Universal. It then moves
 * the camera for cosmetic slot types. The object's Button also clears Equiped through the listener
 * added in Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EquipSlot_new : MonoBehaviour
{
	public AWE_global.SlotType EquipType; //Тип Слота 
	/// <summary>
	/// Read by linked slots' ClickME as this slot's shown flag; SetVisible keeps it in step with
	/// the object's active state.
	/// </summary>
	public bool Visible = true;
	/// <summary>
	/// Read by linked slots' ClickME as this slot's enabled flag; buying a locked perk slot sets it
	/// to true.
	/// </summary>
	public bool Enabled = true;
	/// <summary>
	/// When true, ClickME passes false as the panel's item-visible flag, even if the slot holds an
	/// item.
	/// </summary>
	public bool ListOnly = false; //Только список без авто надевания
	public int Auto_InedxNumber = 0;


	public int MyMainLink;//Если это перк - здесь указываем какой в игре есть главный слот на который нужно перезодить при надевании вещи (пример - в перк слоте стоит верфь, при нажатии на сам перк слот откроется список под типом верфи)
	public int MyPerkLink_1;////Если это главный - тут на какой перк слот перековать при нажатии на ГПС
	public int MyPerkLink_2;////Если это главный - тут на какой перк слот перековать при нажатии на ГПС
	public int MyPerkLink_3;////Если это главный - тут на какой перк слот перековать при нажатии на ГПС

	/// <summary>
	/// Expects the first upgrade sub-slot on the third child and the second on the fourth; with
	/// fewer children GetChild throws.
	/// </summary>
	public EquipSlot_new FirstUpgradeSubSlot => transform.GetChild(2).GetComponent<EquipSlot_new>();
	public EquipSlot_new SecondUpgradeSubSlot => transform.GetChild(3).GetComponent<EquipSlot_new>();

	public bool SubSlotForOverequipIsFirst { get => equipUpgradeToFirstSubSlot; set => equipUpgradeToFirstSubSlot = value; }

	public bool Equiped { get => equiped; set => equiped = value; }

	private bool equiped = false;
	/// <summary>
	/// False marks a perk slot that must be bought first; ClickME then offers the purchase instead
	/// of opening the list.
	/// </summary>
	public bool BuyedPerkSlot = true;
	private bool equipUpgradeToFirstSubSlot = true;

	void Start()
	{
		Button my;
		my = GetComponent<Button>();
		if (my)
			my.onClick.AddListener(delegate
			   {
				   UnEquip();
			   });
	}
	public void UnEquip()
	{
		Equiped = false;
	}

	public void SetVisible(bool Vis)
	{
		Visible = Vis;
		this.gameObject.SetActive(Vis);
	}

	public void ClickME()
	{
		// While the ship's decor is locked, the seven cosmetic types below show a message and
		// stop. Flag and Fraction are not among them, although IsSlotVisualEquipment counts them.
		if (T_Core.MyShip.LockSetDecor)
		{
			switch (EquipType)
			{
				case AWE_global.SlotType.Herb:
				case AWE_global.SlotType.Case_color:
				case AWE_global.SlotType.decor_nose:
				case AWE_global.SlotType.decor_bort:
				case AWE_global.SlotType.decor_aura:
				case AWE_global.SlotType.decor_patch:
				case AWE_global.SlotType.decor_water:
					H_Message.ShowMessage("grim_reaper_lock_decor", "OK");
					return;
			}
		}

		SaveDataProfile profile = ConfigPanel.Singleton.Profile;
		// A locked slot reacts only if its index matches perk link 1 or 2; any other index makes
		// the click do nothing.
		if (!BuyedPerkSlot)
		{
			// перковый слот 1
			if (Auto_InedxNumber == MyPerkLink_1)
			{

				// Runs on confirm. The price is checked again at that moment, and only if it is
				// affordable is it charged and logged, the slot enabled, given the OpenedPerk
				// sprite and marked bought.
				Action ok = () =>
				{
					if (profile.IsEnoughPiastres(AdvCnfg.OpenSlotPrc1, true))
					{
						profile.ChangePiastres(-AdvCnfg.OpenSlotPrc1, true, false);
						Analytics.singletone.EventPiastrOut("BuyPercSlot", AdvCnfg.OpenSlotPrc1.ToString());
						Enabled = true;
						GetComponent<Image>().sprite = ConfigPanel.Singleton.OpenedPerk;
						BuyedPerkSlot = true;
					}
				};

				string message1 = H_Localization.GetTextLang("unl_Price1", "");

				// The localized text carries the literal 777 as the price placeholder.
				message1 = message1.Replace("777", AdvCnfg.OpenSlotPrc1.ToString());

				H_Message.ShowMessage("OpenModule", message1, "Cancel", ok);
				return;

			}

			// перковый слот 2
			if (Auto_InedxNumber == MyPerkLink_2)
			{

				Action ok = () =>
				{
					if (profile.IsEnoughPiastres(AdvCnfg.OpenSlotPrc2, true))
					{
						profile.ChangePiastres(-AdvCnfg.OpenSlotPrc2, true, false);
						Analytics.singletone.EventPiastrOut("BuyPercSlot", AdvCnfg.OpenSlotPrc2.ToString());
						Enabled = true;
						GetComponent<Image>().sprite = ConfigPanel.Singleton.OpenedPerk;
						BuyedPerkSlot = true;
					}
				};

				// Reuses the unl_Price1 text, with the second price substituted.
				string message1 = H_Localization.GetTextLang("unl_Price1", "");

				message1 = message1.Replace("777", AdvCnfg.OpenSlotPrc2.ToString());

				H_Message.ShowMessage("OpenModule", message1, "Cancel", ok);

			}
		}
		else
		{
			Tovar MyMainTovar = null;
			Tovar MyModule1 = null;
			Tovar MyModule2 = null;
			Tovar MyModule3 = null;

			int MyMainIndex = -1;
			int MyModule1Index = -1;
			int MyModule2Index = -1;
			int MyModule3Index = -1;

			int MySelectedIndex = -1;

			// A SHIP slot first closes the storage-market and team panels.
			if (EquipType == AWE_global.SlotType.SHIP)
			{
				NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
				NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
			}

			//Заполняем список предметов
			if (MyMainLink >= 0)
			{
				// An equipped item is found in two hops: allSlotsEqIndx[link] gives an item index,
				// and itemProduct at that index gives the Tovar index. For example,
				// allSlotsEqIndx[4] = 7 and itemProduct[7] = 12 select Tovars[12]. A negative
				// value at either hop leaves the Tovar null.
				if (profile.allSlotsEqIndx[MyMainLink].Get() >= 0 && (int)profile.itemProduct[(int)profile.allSlotsEqIndx[MyMainLink]] >= 0)
				{
					MyMainIndex = profile.allSlotsEqIndx[MyMainLink].Get();
					MyMainTovar = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)profile.itemProduct[MyMainIndex]];
				}
			}

			if (MyPerkLink_1 >= 0)
			{
				if (profile.allSlotsEqIndx[MyPerkLink_1].Get() >= 0 && (int)profile.itemProduct[(int)profile.allSlotsEqIndx[MyPerkLink_1]] >= 0)
				{
					MyModule1Index = profile.allSlotsEqIndx[MyPerkLink_1].Get();
					MyModule1 = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)profile.itemProduct[MyModule1Index]];
				}
			}


			if (MyPerkLink_2 >= 0)
			{
				if (profile.allSlotsEqIndx[MyPerkLink_2].Get() >= 0 && (int)profile.itemProduct[(int)profile.allSlotsEqIndx[MyPerkLink_2]] >= 0)
				{
					MyModule2Index = profile.allSlotsEqIndx[MyPerkLink_2].Get();
					MyModule2 = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)profile.itemProduct[MyModule2Index]];
				}
			}

			if (MyPerkLink_3 >= 0)
			{
				if (profile.allSlotsEqIndx[MyPerkLink_3].Get() >= 0 && (int)profile.itemProduct[(int)profile.allSlotsEqIndx[MyPerkLink_3]] >= 0)
				{
					MyModule3Index = profile.allSlotsEqIndx[MyPerkLink_3].Get();
					MyModule3 = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)profile.itemProduct[MyModule3Index]];
				}
			}



			int itemCount = 0;
			Tovar CurTov = null;

			// If this slot's index equals several links, the later check wins, so perk link 3
			// overrides main. A link with no equipped item leaves CurTov unchanged.
			if (Auto_InedxNumber == MyMainLink)
			{
				if (MyMainTovar != null)
				{
					CurTov = MyMainTovar;
					MySelectedIndex = MyMainIndex;
				}
			}

			if (Auto_InedxNumber == MyPerkLink_1)
			{
				if (MyModule1 != null)
				{
					CurTov = MyModule1;
					MySelectedIndex = MyModule1Index;
				}
			}

			if (Auto_InedxNumber == MyPerkLink_2)
			{
				if (MyModule2 != null)
				{
					CurTov = MyModule2;
					MySelectedIndex = MyModule2Index;
				}
			}

			if (Auto_InedxNumber == MyPerkLink_3)
			{
				if (MyModule3 != null)
				{
					CurTov = MyModule3;
					MySelectedIndex = MyModule3Index;
				}
			}

			if (CurTov != null)
			{
				itemCount = profile.GetTowarCountUNIVERSAL(CurTov._SysIndex, 0);
			}


			// The item-visible flag is false when ListOnly is set or this slot holds nothing.
			bool visible = !ListOnly;
			if (visible && CurTov == null)
				visible = false;

			if (!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf)
				ConfigPanel.Singleton.Selector.SetActive(false); //поправляем попапы в которых показываются расходники и маркет, они "нечаянно" могут выезжать//

			// Each link passes its slot's Visible and Enabled flags, or false when the link is
			// negative; that check also keeps AllSlots_New from being indexed with -1.
			ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(Auto_InedxNumber, MyMainLink, MyPerkLink_1, MyPerkLink_2, MyPerkLink_3,
				CurTov, MyMainTovar, MyModule1, MyModule2, MyModule3, null, MySelectedIndex, MyMainIndex, MyModule1Index, MyModule2Index, MyModule3Index, -1, false,
				MyMainLink >= 0 && ConfigPanel.Singleton.AllSlots_New[MyMainLink].Visible, MyPerkLink_1 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_1].Visible, MyPerkLink_2 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_2].Visible, MyPerkLink_3 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_3].Visible,
				MyMainLink >= 0 && ConfigPanel.Singleton.AllSlots_New[MyMainLink].Enabled, MyPerkLink_1 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_1].Enabled, MyPerkLink_2 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_2].Enabled, MyPerkLink_3 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_3].Enabled,
				visible, true, true,
				EquipType, false, true, false, itemCount, null, true, false);

			// The camera changes only while the global map is hidden. Each cosmetic group has its
			// own LeftRightDamageCamera index, and other types return to H_Camera_Main unless free
			// exploration is on.
			if (!NewGlobalMap.MapShowed)
			{
				if (EquipType == AWE_global.SlotType.Flag || EquipType == AWE_global.SlotType.Fraction)
				{
					H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[10]);
				}
				else if (EquipType == AWE_global.SlotType.Herb)
				{
					H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[9]);
				}
				else if (EquipType == AWE_global.SlotType.decor_nose)
				{
					H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[8]);
				}
				else if (EquipType == AWE_global.SlotType.decor_bort || EquipType == AWE_global.SlotType.Case_color || EquipType == AWE_global.SlotType.decor_aura || EquipType == AWE_global.SlotType.decor_water || EquipType == AWE_global.SlotType.decor_patch)
				{
					H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[11]);
				}
				else
				{
					if (!Explore.Singletone.FREE_EXPLORE)
						H_camera.ChangeCamera("H_Camera_Main");
				}
			}
		}
	}

	/// <summary>
	/// True for the nine cosmetic types: Herb, Flag, Fraction, Case_color and the five decor types.
	/// </summary>
	public static bool IsSlotVisualEquipment(AWE_global.SlotType slotType)
	{
		return slotType == AWE_global.SlotType.Herb ||
			slotType == AWE_global.SlotType.Flag ||
			slotType == AWE_global.SlotType.Fraction ||
			slotType == AWE_global.SlotType.Case_color ||
			slotType == AWE_global.SlotType.decor_nose ||
			slotType == AWE_global.SlotType.decor_aura ||
			slotType == AWE_global.SlotType.decor_bort ||
			slotType == AWE_global.SlotType.decor_patch ||
			slotType == AWE_global.SlotType.decor_water;
	}
}
