/*
 * The saved list of events; CheckValues swaps a null list for an empty one.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveDataEvents : SaveDataBase
{
	public List<SaveDataEvent> events = new List<SaveDataEvent>();

	public override void CheckValues()
	{
		base.CheckValues();
		if (events == null)
		{
			events = new List<SaveDataEvent>();
		}
	}
}
