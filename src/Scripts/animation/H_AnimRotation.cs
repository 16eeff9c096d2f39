using UnityEngine;

// Spins its object about the local Z axis, SpeedZ degrees per second.
public class H_AnimRotation : MonoBehaviour
{
	public float SpeedZ;

	private void Update()
	{
		transform.Rotate(0f, 0f, SpeedZ * Time.deltaTime);
	}
}
