/*
 * Eases deltaTime a tenth of the way to each frame's unscaled time, then shows its inverse.
 */
using UnityEngine;

// Cheat overlay: frames per second.
public class FPSDisplay : MonoBehaviour
{
	private float deltaTime;

	private void Update()
	{
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
	}

	private void OnGUI()
	{
		GUI.Label(new Rect(10f, 10f, 200f, 20f), (1f / deltaTime).ToString("0") + " FPS");
	}
}
