/*
 * Keeps the object on the ground plane, three quarters of the way from the current camera to
 * TargPos.
 */
using UnityEngine;

public class FoamAligning : MonoBehaviour
{
	public Transform TargPos;
	private Transform CamPos;
	private Transform MyPos;

	void Start()
    {
		MyPos = transform;
    }

    void Update()
    {
		Vector3 a = (TargPos.position * 3 + H_camera.CurCamera.transform.position) * 0.25f;
		a.y = 0;
		MyPos.position = a;
	}
}
