/*
 * Holds serialized pistol stats exposed read-only. Icon searches the goods list for a matching ID
 * on every read, giving null when none matches.
 */
using System;
using UnityEngine;

[Serializable]
public class PistolData
{
	[SerializeField]
	private string id;

	[SerializeField]
	private int damage;

	[SerializeField]
	private int reload;

	[SerializeField]
	private int shoots;

	public string Id => id;

	public int Damage => damage;

	public int Reload => reload;

	public int Shoots => shoots;

	public Sprite Icon => ConfigPanel.Singleton.TowarListLoad.Tovars.Find((Tovar t) => t._ID == Id)?.spriteIcon;
}
