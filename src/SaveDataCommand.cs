/*
 * One saved command of an event (SaveDataEvent.commands): intP, journP and the boolP list, stored
 * as passed.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveDataCommand
{
	public int intP;

	public int journP;

	public List<bool> boolP;

	public SaveDataCommand(int intP, int journP, List<bool> boolP)
	{
		this.intP = intP;
		this.journP = journP;
		this.boolP = boolP;
	}
}
