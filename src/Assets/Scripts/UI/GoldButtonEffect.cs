/*
 * Replays a shine Animation on a gold button every 25 to 30 seconds, counting in unscaled time so
 * the cycle continues while the game's time scale is zero.
 */
using System;
using UnityEngine;

public class GoldButtonEffect : MonoBehaviour
{
    private const float ANIM_DURATION = 3.433f;
    private const float INTERVAL = 25f;

    [SerializeField] private Animation Shine;
    private float deltaTimePause = 0;


    void Start()
    {
        Shine.wrapMode = WrapMode.Once;
    }

    void OnEnable()
    {
        Shine.Stop();
        deltaTimePause = UnityEngine.Random.Range(0, INTERVAL/2); // Intend to differentiate start interval of several gold buttons on one view
    }

    void Update()
    {
        // This branch runs once a shine has ended, so the next wait counts from the end of a
        // shine.
        if(!Shine.isPlaying && deltaTimePause <= 0)
        {
            deltaTimePause = INTERVAL + UnityEngine.Random.Range(0, 5f);
            return;
        }

        deltaTimePause -= Time.unscaledDeltaTime;
        if (deltaTimePause <= 0)
        {
            Shine.Play();
        }
    }
}
