using System;
using Newtonsoft.Json;

[Serializable]
public class SaveDataFractions : SaveDataBase
{
	private const int FRACTIONS_COUNT = 9;

	private const int REPUTATION_LIMIT = 1000;

	public int_z[] fractionToPlayer;

	[JsonIgnore]
	public int count
	{
		get
		{
			return fractionToPlayer.Length;
		}
	}

	public override void CheckValues()
	{
		base.CheckValues();
		// A missing or short array becomes nine entries at 0; a longer one keeps its extra
		// entries.
		fractionToPlayer = CheckArray(fractionToPlayer, FRACTIONS_COUNT, 0);
	}

	// Reputation stays within -1000..1000, the range the journal and the town checks use.
	// A captain under no faction's flag (-1) has no reputation of his own to change.
	public void ChangeFrac2Player(int fraction, int points)
	{
		if (fraction < 0)
		{
			return;
		}
		// fraction must be below count. Example: 950 + 100 gives 1050, stored as 1000.
		int value = fractionToPlayer[fraction].Get() + points;
		if (value > REPUTATION_LIMIT)
		{
			value = REPUTATION_LIMIT;
		}
		if (value < -REPUTATION_LIMIT)
		{
			value = -REPUTATION_LIMIT;
		}
		fractionToPlayer[fraction].Set(value);
	}
}
