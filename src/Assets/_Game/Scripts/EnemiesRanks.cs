/// <summary>
/// Rank of land enemies: picks the prefab list (EnemiesRankPrefabs) for a land quest task.
/// </summary>
public enum EnemiesRanks
{
}
