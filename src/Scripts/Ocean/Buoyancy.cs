using UnityEngine;

// Keeps a ship afloat from its descriptor; Sink lets it go down. Water physics is not simulated here.
public class Buoyancy : MonoBehaviour
{
	/// <summary>
	/// Nothing in this class reads this flag.
	/// </summary>
	public bool correction_enabled;

	public void LoadFromDescriptor(BuoyancyDescriptor desc)
	{
	}

	public void Sink(bool sink)
	{
	}
}
