/*
 * Each frame this moves a palm billboard by one LoopSize2X step per axis toward the camera and
 * snaps it to terrain with a -0.242 offset. It then sinks the palm by a distance-based amount,
 * hides its renderer outside a height band and turns it toward the camera.
 */
using UnityEngine;

public class TilerPalms : MonoBehaviour 
{
	public float LoopSize;
	public float LoopSize2X;

	void Update()
	{
		Vector3 v = transform.position;

		if (v.x > H_camera.CurCamera.transform.position.x + LoopSize) { v.x -= LoopSize2X; }
        if (v.x < H_camera.CurCamera.transform.position.x - LoopSize) { v.x += LoopSize2X; }
        if (v.z > H_camera.CurCamera.transform.position.z + LoopSize) { v.z -= LoopSize2X; }
        if (v.z < H_camera.CurCamera.transform.position.z - LoopSize) { v.z += LoopSize2X; }

		Vector3 vec = H_camera.CurCamera.transform.position - transform.position;
		vec.y = 0;

		float sin = (vec.magnitude / LoopSize);
		sin *= 1.666f;
		sin *= H_math.PI;

		sin = Mathf.Sin(sin - 0.4f * H_math.PI) * 2.0f;
		sin = Mathf.Clamp(sin, 0, 1);
		// After the clamp, subtracting 1 leaves the sink between -1 and 0: fully sunk where the
		// clamped sine is 0, and at terrain height where it reaches 1.
		sin -= 1;		

		Vector3 wv = Explore.Singletone.SetZcoordTerra(v, Explore.Singletone.ConnectedToTerrian, -0.242f);

		v = wv;
		v.y += sin;

		transform.position = v;

		GetComponent<Renderer>().enabled = wv.y >= 0.012f && wv.y <= 1.45f;

		float angl = H_math.GetAngle2D(H_camera.CurCamera.transform.position.x, H_camera.CurCamera.transform.position.z, transform.position.x, transform.position.z) * Mathf.Rad2Deg;

		transform.rotation = Quaternion.Euler(-87.37f, angl + 90 + 180, -23.84f);
	}
}
