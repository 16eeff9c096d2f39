/*
 * Each frame, turns this object to match only the camera's yaw.
 */
using UnityEngine;

public class FarBBrd : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        base.transform.rotation = Quaternion.Euler(0f, H_camera.CurCamera.transform.rotation.eulerAngles.y, 0f);
    }
}
