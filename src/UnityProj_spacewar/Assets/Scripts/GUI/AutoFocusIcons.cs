/*
 * Holds inspector-assigned sprites for ships, a monster and a fort, exposed only through read-only
 * getters.
 */
using System;
using UnityEngine;

[Serializable]
public class AutoFocusIcons
{
	[SerializeField] private Sprite[] shipIcons;
	[SerializeField] private Sprite monsterIcon;
	[SerializeField] private Sprite fortIcon;
	
	public Sprite[] ShipIcons
	{
		get
		{
			return shipIcons;
		}
	}
	
	public Sprite MonsterIcon
	{
		get
		{
			return monsterIcon;
		}
	}
	
	public Sprite FortIcon
	{
		get
		{
			return fortIcon;
		}
	}
}
