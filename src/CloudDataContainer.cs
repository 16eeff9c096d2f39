/*
 * One cloud save: profile, events, maps with their ids, difficulty and play time; CheckValues
 * repairs the profile, which must be non-null.
 */
using System;

[Serializable]
public class CloudDataContainer : SaveDataBase
{
	public SaveDataProfile profile;

	public SaveDataEvents events;

	public string[] maps = new string[0];

	public int[] mapsIDs = new int[0];

	public float difficulty = 1f;

	public TimeSpan timeInGame = TimeSpan.Zero;

	public override void CheckValues()
	{
		base.CheckValues();
		profile.CheckValues();
	}
}
