/*
 * Toggles this object's Image as an alert for an empty equipment slot. Start caches the Image, and
 * FixedUpdate reruns the check whenever UI_Equip requests an update while not in new-equip mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConfigAlert : MonoBehaviour
{
	private void Start()
	{
		MyImage = base.GetComponent<Image>();
	}

	/// <summary>
	/// Counts the active slots of slotCheck's type, noting which are empty (equip index below
	/// zero). It also counts the owned items of that type.
	/// </summary>
	private void CheckForEnable()
	{
		SaveDataProfile profile = SavesManager.Profile;
		int slot_x = 0;
		int slot_y = 0;
		foreach (GameObject gameObject in UI_Equip.singleton.Slots)
		{
			if (gameObject.activeSelf)
			{
				EquipSlot_new component = gameObject.GetComponent<EquipSlot_new>();
				if (component.EquipType == this.slotCheck.EquipType)
				{
					slot_y++;
					if (profile.allSlotsEqIndx[component.Auto_InedxNumber].Get() < 0)
					{
						slot_x++;
					}
				}
			}
		}
		int count = 0;
		AWE_global.SlotType et = this.slotCheck.EquipType;
		int storageID = 0;
		List<Tovar> Tovars = ConfigPanel.Singleton.TowarListLoad.Tovars;
		// Sums stack counts only for items in storage 0 that have a product entry and a perk slot
		// category of 0.
		for (int j = 0; j < profile.itemCount.Length; j++)
		{
			if (profile.itemCount[j] > 0 && (int)profile.itemWhere[j] == storageID && profile.itemProduct[j] >= 0)
			{
				Tovar o = Tovars[(int)profile.itemProduct[j]];
				if (o._Type == et && o._PerkSlotCategory == 0)
				{
					count = (int)((int_z)count + profile.itemCount[j]);
				}
			}
		}
		// Shows the alert only if slotCheck is active and empty, and there are more items than
		// filled slots. Example: 3 slots with 1 empty means 2 are filled, so 3 items show it and 2
		// don't.
		this.MyImage.enabled = (this.slotCheck.gameObject.activeSelf && profile.allSlotsEqIndx[this.slotCheck.Auto_InedxNumber].Get() < 0 && slot_y - slot_x < count);
	}

	private void FixedUpdate()
	{
		if (!UI_Equip.isNewEquip && UI_Equip.needUpdateSlotsAlert > 0)
		{
			// With both extra slots unset, the item-count check is used. Otherwise the alert needs
			// all three slots to be active and empty.
			if (this.slotCheck_OR == null && this.slotCheck_OR2 == null)
			{
				this.CheckForEnable();
				return;
			}
			this.MyImage.enabled = (this.slotCheck.gameObject.activeSelf && SavesManager.Profile.allSlotsEqIndx[this.slotCheck.Auto_InedxNumber].Get() < 0 && this.slotCheck_OR.gameObject.activeSelf && SavesManager.Profile.allSlotsEqIndx[this.slotCheck_OR.Auto_InedxNumber].Get() < 0 && this.slotCheck_OR2.gameObject.activeSelf && SavesManager.Profile.allSlotsEqIndx[this.slotCheck_OR2.Auto_InedxNumber].Get() < 0);
		}
	}

	public EquipSlot_new slotCheck;

	public EquipSlot_new slotCheck_OR;

	public EquipSlot_new slotCheck_OR2;

	private Image MyImage;
}
