using System;

[Serializable]
public class SaveDataMap : SaveDataBase
{
	// The game's calendar: 12 months of 30 days.
	private const int DAYS_IN_MONTH = 30;

	private const int MONTHS_IN_YEAR = 12;

	public int currentMapNumber;

	// Hour of the day, 0..24.
	public float time;

	public int_z day = new int_z(1);

	public int_z month = new int_z(1);

	public int_z year = new int_z(1);

	// Moves the calendar one day on and returns the new day of the month.
	public int IncreaseDate()
	{
		// Day 30 becomes 1 with the month moved on; after month 12 the year moves on.
		day += 1;
		if (day > DAYS_IN_MONTH)
		{
			day = 1;
			month += 1;
			if (month > MONTHS_IN_YEAR)
			{
				month = 1;
				year += 1;
			}
		}
		return day;
	}

	public string GetDate()
	{
		return day.ToString() + " " + H_Localization.GetTextLang("month" + month.ToString(), "") + " " + year.ToString();
	}

	public bool IsTimeInRange(float from, float to)
	{
		return time >= from && time <= to;
	}

	public bool IsNightTime()
	{
		// Night runs before 6:00 and after 21:00; both bounds count as day.
		return !IsTimeInRange(6f, 21f);
	}
}
