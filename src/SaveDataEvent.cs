/*
 * Saved state of one event, found by its id, with its flags and its command list; commands starts
 * empty rather than null.
 */
using System;

[Serializable]
public class SaveDataEvent
{
	public string id;

	public bool enabled;

	public int EXE;

	public int toBlock;

	public int toUnblock;

	public bool newQwest;

	public bool showOnMap;

	public SaveDataCommand[] commands = new SaveDataCommand[0];

	public SaveDataEvent(string id, bool enabled, int EXE, int toBlock, int toUnblock, bool newQwest, bool showOnMap)
	{
		this.id = id;
		this.enabled = enabled;
		this.EXE = EXE;
		this.toBlock = toBlock;
		this.toUnblock = toUnblock;
		this.newQwest = newQwest;
		this.showOnMap = showOnMap;
	}
}
