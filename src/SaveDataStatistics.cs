/*
 * Holds the eighteen counters of a save, one field per StatisticParameters member, and reads them
 * by enum value through GetStatisticValue. CalculateStatMiss derives a miss percentage from two of
 * them, canonballsMiss and canonballsShoot. Nothing in this class changes the counters; it only
 * reads them.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveDataStatistics : SaveDataBase
{
	public int_z HAWK_far_shoot = new int_z(0);

	public int_z RAM_hits = new int_z(0);

	public int_z SPIDER_knipp_canonb = new int_z(0);

	public int_z SNAKE_pois_canonb = new int_z(0);

	public int_z distancePassed = new int_z(0);

	public int_z questsDone = new int_z(0);

	public int_z legendsDone = new int_z(0);

	public int_z totalGold = new int_z(0);

	public int_z totalTrade = new int_z(0);

	public int_z canonballsShoot = new int_z(0);

	public int_z canonballsMiss = new int_z(0);

	public int_z kills = new int_z(0);

	public int_z lose = new int_z(0);

	public int_z abordagesTotal = new int_z(0);

	public int_z abordagesFailed = new int_z(0);

	public int_z timesEscaped = new int_z(0);

	public int_z towersDestroyed = new int_z(0);

	public int_z monstersKilled = new int_z(0);

	// Share of the fired canonballs that missed, in percent.
	public int CalculateStatMiss()
	{
		// With no shots, or a negative count, the rate is 0 instead of a division by zero.
		if (canonballsShoot.Get() <= 0)
		{
			return 0;
		}
		// The 100f makes the division floating-point so fractions survive: 7 misses of 30 shots
		// give 23.33, rounded to 23, and Mathf.RoundToInt rounds halves to even, so 1 of 8 gives
		// 12. Nothing caps the result, so more misses than shots give over 100.
		return Mathf.RoundToInt(canonballsMiss.Get() * 100f / canonballsShoot.Get());
	}

	public int GetStatisticValue(StatisticParameters parameter)
	{
		switch (parameter)
		{
		case StatisticParameters.HAWK_far_shoot:
			return HAWK_far_shoot;
		case StatisticParameters.RAM_hits:
			return RAM_hits;
		case StatisticParameters.SPIDER_knipp_canonb:
			return SPIDER_knipp_canonb;
		case StatisticParameters.SNAKE_pois_canonb:
			return SNAKE_pois_canonb;
		case StatisticParameters.distancePassed:
			return distancePassed;
		case StatisticParameters.questsDone:
			return questsDone;
		case StatisticParameters.legendsDone:
			return legendsDone;
		case StatisticParameters.totalGold:
			return totalGold;
		case StatisticParameters.totalTrade:
			return totalTrade;
		case StatisticParameters.canonballsShoot:
			return canonballsShoot;
		case StatisticParameters.canonballsMiss:
			return canonballsMiss;
		case StatisticParameters.kills:
			return kills;
		case StatisticParameters.lose:
			return lose;
		case StatisticParameters.abordagesTotal:
			return abordagesTotal;
		case StatisticParameters.abordagesFailed:
			return abordagesFailed;
		case StatisticParameters.timesEscaped:
			return timesEscaped;
		case StatisticParameters.towersDestroyed:
			return towersDestroyed;
		case StatisticParameters.monstersKilled:
			return monstersKilled;
		// A number outside the enum reads as 0, the same as an untouched counter.
		default:
			return 0;
		}
	}
}
