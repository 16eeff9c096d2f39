using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The black screen over scene changes: it fades in, runs what was asked once the screen is black, then fades out
// (ShowBlackScreen keeps it black until HideBlackScreen). Its object is active only while it shows.
public class H_blackScreen : MonoBehaviour
{
    public static H_blackScreen singletone;
    // The screen is fully black: the callbacks run now, or ShowBlackScreen holds it.
    public static bool ShowingPeek;

    public float FadeSpeed = 4f;

    bool called;
    bool hold;
    readonly List<H_Core.H_delegate> callbacks = new List<H_Core.H_delegate>();

    public static void CallBlackScreen(H_Core.H_delegate callback)
    {
        singletone.Begin(callback);
    }

    public static void ShowBlackScreen(H_Core.H_delegate callback)
    {
        singletone.hold = true;
        singletone.Begin(callback);
    }

    public static void HideBlackScreen()
    {
        singletone.hold = false;
    }

    void Begin(H_Core.H_delegate callback)
    {
        // A call during a fade only queues its callback; all queued callbacks run together once
        // the screen is black.
        called = true;
        if (callback != null)
        {
            callbacks.Add(callback);
        }
        gameObject.SetActive(true);
    }

    void Update()
    {
        // Unscaled time, so the fade still runs while the time scale is 0.
        Image image = GetComponent<Image>();
        Color color = image.color;
        if (called || hold)
        {
            color.a = Mathf.MoveTowards(color.a, 1f, FadeSpeed * Time.unscaledDeltaTime);
            image.color = color;
            if (color.a < 1f)
            {
                return;
            }
            ShowingPeek = true;
            called = false;
            // Copied and cleared before running, so a callback that calls Begin again queues for
            // the next black frame instead of changing the list mid-loop.
            H_Core.H_delegate[] toRun = callbacks.ToArray();
            callbacks.Clear();
            foreach (H_Core.H_delegate callback in toRun)
            {
                callback();
            }
        }
        else
        {
            ShowingPeek = false;
            color.a = Mathf.MoveTowards(color.a, 0f, FadeSpeed * Time.unscaledDeltaTime);
            image.color = color;
            if (color.a <= 0f)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
