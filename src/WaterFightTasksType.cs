/// <summary>
/// Step of a multi-phase sea battle (WaterFightTasks.type).
/// </summary>
public enum WaterFightTasksType
{
    /// <summary>
    /// ShowMessage is 0, and the values follow declaration order.
    /// </summary>
    ShowMessage,
    WaitTime,
    WaitForDestroingEnemies,
    SpounEnemy,
    Branching,
    ClearField,
    End
}
