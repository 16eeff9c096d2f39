using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Arena enemy type (Explore.ArenaEnemyList): its cost in wave points, first wave and fight parameters.
/// </summary>
[Serializable]
public class EnemySettings
{
    public List<GameObject> Models = new List<GameObject>();
    public int CostPoints;
    public int FirstWave;
    public float HP;
    public int BlockChance;
    public int Shots;
    public bool FastReload;

    public bool CanGetThisUnit(int waveNumber, int pointsForWave)
    {
        return waveNumber >= FirstWave && CostPoints <= pointsForWave;
    }

    public GameObject GetRandomModel()
    {
        return Models[UnityEngine.Random.Range(0, Models.Count)];
    }
}
