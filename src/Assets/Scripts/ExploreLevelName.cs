/// <summary>
/// Land level of a treasure landing (Explore.Level_Type): 2 is the fire trails level, 5 the crabs level.
/// </summary>
public enum ExploreLevelName
{
	TheSealOfDeath = 0,
	ThePirateCamp = 1,
	TheFieryPaths = 2,
	TheValleyOfDeath = 3,
	SwordsAndPincers = 5,
	TheForsakenTown = 6,
	TheBesiegedTown = 7
}
