using UnityEngine;

// Camera image effect: light shafts from the sun. H_camera points it at the main light.
public class SunShafts : MonoBehaviour
{
    public Transform sunTransform;
}
