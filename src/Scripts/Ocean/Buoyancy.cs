using UnityEngine;

// Keeps a ship afloat from its descriptor; Sink lets it go down. Water physics is not simulated here.
public class Buoyancy : MonoBehaviour
{
	public bool correction_enabled;

	private bool sinking;

	private BuoyancyDescriptor descriptor;

	public void LoadFromDescriptor(BuoyancyDescriptor desc)
	{
		descriptor = desc;
	}

	public void Sink(bool sink)
	{
		sinking = sink;
	}
}
