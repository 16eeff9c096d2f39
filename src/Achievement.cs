/// <summary>
/// Achievements. The number is the index of the achievement's value in the profile
/// (SaveDataProfile.achievements) and the int of the GetAchievement event command.
/// </summary>
public enum Achievement
{
	/// <summary>
	/// Values index the profile array, so reordering would move saved values to other achievements.
	/// </summary>
	Tutor,
	Boarding,
	RamKills,
	Forts,
	Manuevers,
	Multiplayer,
	MeetDev
}
