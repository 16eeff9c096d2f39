/*
 * Inspector-serialized pairing of one EnemiesRanks value with a list of prefabs, exposed through
 * read-write properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EnemiesRankPrefabs
{
	[SerializeField]
	private EnemiesRanks rank;
	[SerializeField]
	private List<GameObject> prefabs;

	public EnemiesRanks Rank { get => rank; set => rank = value; }
	public List<GameObject> Prefabs { get => prefabs; set => prefabs = value; }
}
