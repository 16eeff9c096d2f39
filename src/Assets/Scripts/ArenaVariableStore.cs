using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Points of the arena landing scene, found by ExploreLandingArena when the scene is loaded.
/// </summary>
public class ArenaVariableStore : MonoBehaviour
{
    public Transform playerSpawnPoint;
    public Transform fireCamp;
    public Transform escapeLand;
    public List<Transform> enemySpawnPoints = new List<Transform>();
}
