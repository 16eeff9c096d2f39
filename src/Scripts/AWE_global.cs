/*
 * Declares the slot categories as a nested enum: NONE is the default value zero, and the other
 * names follow in order of declaration.
 */
using UnityEngine;

public class AWE_global : MonoBehaviour
{
	public enum SlotType
	{
		NONE,
		Parus,
		Guns,
		Case,
		Zoom,
		Artefact,
		Canon,
		Canonballs,
		Flag,
		Herb,
		Team_Canon,
		Team_Parus,
		Team_Abordage,
		Team_wunded,
		Case_color,
		decor_aura,
		decor_water,
		decor_patch,
		decor_nose,
		decor_bort,
		SHIP,
		Officer_Canon,
		Officer_Parus,
		Officer_Abordage,
		XP_poin,
		ALL,
		ALL_decor,
		Fraction,
		Weapons,
		Hull,
		Amulet,
		BandanaOrHat,
		Consumable,
		Decor,
		Equip,
		Trum,
		InterfaceUI,
		FlesourceCollectRate
	}
}
