/// <summary>
/// Counter of a multi-phase sea battle checked by a WaterFightCondition.
/// </summary>
public enum WaterFightCondiotonType
{
    /// <summary>
    /// ShipsDestroid is 0, and the values follow declaration order.
    /// </summary>
    ShipsDestroid,
    ShotsMade,
    WaitForSec
}
