// Game balance constants.
// Where nothing in the code says, the value is the plainest one that makes the callers work (marked "assumed").
public static class AdvCnfg
{
	// World units per point of shooting distance. Assumed 1: the base range of 10 points then matches
	// the default search radius of Ship.FindNearesShip (110 squared, about 10.5).
	public const float DistanceEtalon = 1f;

	// Reputation lost with the faction of a sunk ship (assumed: the +15 of freeing captives in CageOpening).
	public const int frac_points = 15;

	// The small reputation gained with the player's own faction for it (assumed).
	public const int frac_points_allay = 5;

	// A town lets the player in from this reputation on: below -250 a faction is hostile everywhere else.
	public const int Frac_town_access = -250;

	// Piastres to enter a town without that reputation (assumed: the 500 paid for reputation in QWEST_window).
	public const int PortEnterPrice = 500;

	// Piastres per repaired hit point at difficulty 1 (assumed).
	public const float MulPriceRepair = 1f;

	// Piastres to open the first and the second perk slot (assumed).
	public const int OpenSlotPrc1 = 1000;
	/// <summary>
	/// These are compile-time constants, so other assemblies keep the old values until rebuilt.
	/// </summary>
	public const int OpenSlotPrc2 = 2000;

	// A lost crewman comes back wounded when a roll of 0-99 beats this minus 5 per heal-chance level (assumed: half).
	public const int PercentKill = 50;

	// Game hours per second on the global map, times the map time-speed setting (assumed 1: 0.8 hours a second at the default setting).
	public const float MapSpeed_K = 1f;
	public const float Time_Speed = 1f;
}
