/// <summary>
/// Condition of a choice option (TaskCondition.type).
/// </summary>
public enum TaskTypes
{
    /// <summary>
    /// Each member's number is its position from 0, so IfHasItem is 0 and IfGoat is 16; inserting a
    /// member renumbers all those after it.
    /// </summary>
    IfHasItem,
    IfHasPiastrs,
    IfFactionReputationMoreThan,
    IfFactionReputationLessThan,
    IfItemEquipped,
    IfSkillLevelReached,
    IfStatisticsReached,
    IfTimeIsLessThan,
    IfTimeIsMoreThan,
    IfDestroyedInPreviousFight,
    IfBoardedInPreviousFight,
    IfBoardedSpecialShipInPreviousFight,
    IfDestroyedSpecialShipInPreviousFight,
    IfHaveInjuredSailsmens,
    IfHaveAmmountOfDifferntItems,
    IfAspidum,
    IfGoat
}
