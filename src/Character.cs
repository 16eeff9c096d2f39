/*
 * Gives a head an idle sway: a countdown picks random yaw and tilt targets every 2.1 to 4.5
 * seconds, and each frame H_math.Flow moves the angles before they are applied.
 */
using UnityEngine;

public class Turtle_Head : MonoBehaviour
{
	private float TimeToRot = 2f;

	private float TargRot;

	private float Rot;

	private float TargRotX;

	private float RotX;

	private void Update()
	{
		TimeToRot -= Time.deltaTime;
		if (TimeToRot < 0f)
		{
			TimeToRot = Random.Range(2.1f, 4.5f);
			TargRot = Random.Range(-16f, 16f);
			TargRotX = Random.Range(-5f, 5f);
		}
		H_math.Flow(ref RotX, TargRotX, 12, 13, false);
		H_math.Flow(ref Rot, TargRot, 19, 20, false);
		transform.localRotation = Quaternion.Euler(-90f + RotX, Rot, RotX * 2f);
	}
}
