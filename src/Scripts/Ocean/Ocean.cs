using UnityEngine;

// The sea surface: keeps what the weather, camera and settings set on it. There is no surface mesh here.
public class Ocean : MonoBehaviour
{
	public static Ocean Singleton;

	// Wave scale (weather and landing set it).
	public float scale;

	// Wind strength; the weather eases it towards the wind power of its state.
	public float humidity;

	public Color surfaceColor;

	// Quality preset last loaded by presetLoader.
	public string preset;

	// The sea is drawn around this target (the ship or the free camera).
	private Transform followTarget;

	private void Awake()
	{
		Singleton = this;
	}

	public void AssignFolowTarget(Transform target)
	{
		followTarget = target;
	}

	// Builds the surface; there is no surface mesh here.
	public void Initialize(bool spreadOverFrames)
	{
	}
}
