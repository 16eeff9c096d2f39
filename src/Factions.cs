/// <summary>
/// Special values of a town's faction (Events.InTownFortFraction); 0 and up are faction indexes.
/// </summary>
public enum Factions
{
	/// <summary>
	/// Both are negative so they never clash with a faction index, which starts at 0.
	/// </summary>
	Tutorial = -2,
	None = -1
}
