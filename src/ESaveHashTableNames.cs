/// <summary>
/// A static class, so it only holds constants and is never instantiated.
/// </summary>
public static class ESaveHashTableNames
{
	// A command parameter that is not saved.
	public const int none = -1;
}
