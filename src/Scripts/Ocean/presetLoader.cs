// Loads a named quality preset into the ocean.
public static class presetLoader
{
	public static void loadPreset(Ocean ocean, string presetName, bool atRuntime, bool keepMaterial)
	{
		if (ocean != null)
		{
			ocean.preset = presetName;
		}
	}
}
