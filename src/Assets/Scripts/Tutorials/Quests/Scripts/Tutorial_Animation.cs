/*
 * Slides the object's local x on a 5-second loop, passing Position to H_math.Flow with target
 * 54.85 for the first 2.5 seconds and -54.85 for the rest.
 */
using UnityEngine;

public class Tutorial_Animation : MonoBehaviour
{
    private float Position;
    private float Timer;

    void Start()
    {
    }

    void Update()
    {
        Timer+= Time.deltaTime;

        if (Timer > 5.0f) { Timer = 0.0f; }

        if (Timer < 2.5f) { H_math.Flow(ref Position, 54.85f, 3, 4); }
        else { H_math.Flow(ref Position, -54.85f, 3, 4); }

        transform.localPosition = new Vector3(Position, 0, 0);
    }
}
