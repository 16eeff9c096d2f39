/// <summary>
/// Step of a land quest (LandTaskCondition.type).
/// </summary>
public enum LandTaskTypes
{
    /// <summary>
    /// Each member's value is its position in this list, so reordering members changes the numbers.
    /// </summary>
    ShowMessage,
    AgroEnemies,
    VisitPoint,
    DefeatEnemies,
    BranchingToDifOptions,
    AddItem,
    SpecialSpoun,
    ShowMultiChoiceWindow,
    HealPlayer,
    WaitTime,
    KillEnemies,
    SpounEnemy,
    ArenaWave,
    EndWave
}
