/*
 * Plays the day clip when the saved map time is in range 7 to 17.9, otherwise the night clip, then
 * removes this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class IslandNature : MonoBehaviour
{
    public AudioSource Day;
    public AudioSource Night;

    void Start()
    {
        if (SavesManager.Profile.map.IsTimeInRange(7f, 17.9f))
        {
            Day.Play();
            Night.Stop();
        }
        else
        {
            Night.Play();
            Day.Stop();
        }

        Destroy(this);
    }
}
