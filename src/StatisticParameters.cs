// The order of the old saves; quest data stores these numbers.
public enum StatisticParameters
{
	/// <summary>
	/// Add new entries only at the end, since stored numbers shift otherwise.
	/// </summary>
	HAWK_far_shoot,
	RAM_hits,
	SPIDER_knipp_canonb,
	SNAKE_pois_canonb,
	distancePassed,
	questsDone,
	legendsDone,
	totalGold,
	totalTrade,
	canonballsShoot,
	canonballsMiss,
	kills,
	lose,
	abordagesTotal,
	abordagesFailed,
	timesEscaped,
	towersDestroyed,
	monstersKilled
}
