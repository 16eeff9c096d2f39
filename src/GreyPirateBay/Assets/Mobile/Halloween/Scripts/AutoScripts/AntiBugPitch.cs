/*
 * Resets the attached AudioSource pitch to normal whenever the object is enabled.
 */
using UnityEngine;

public class AntiBugPitch : MonoBehaviour
{
    private void OnEnable()
    {
        base.GetComponent<AudioSource>().pitch = 1f;
    }

    private void Update()
    {
    }
}
