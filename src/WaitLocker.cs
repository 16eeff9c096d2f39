/*
 * Full-screen blocker with a wait icon that covers the UI either for a limited time or until
 * hidden, and can mute game audio while it is up. Show starts a countdown in unscaled time, and
 * Update calls Hide when it runs out. ShowBlack mutes sound and stays until Hide is called. Hide
 * brings sound back if it was muted.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitLocker : SingletonMonoBehaviour<WaitLocker>
{
    private float soundVolume = 1f;
    private float musicVolume = 1f;
    private bool soundStopped = false;

    [SerializeField]
    private Image background;
    [SerializeField]
    private GameObject waitIcon;

    /// <summary>
    /// Captured in Start. A Show call before Start would tint the background with an unset colour
    /// instead.
    /// </summary>
    private Color bgColor;

    private float time = 0f;
    private bool updateTime = false;

    private void Start()
    {
        Log.OutDebug(Log.Lvl.WaitLocker, "Start...");

        bgColor = background.color;
    }

    public void ShowBlack()
    {
        Log.OutDebug(Log.Lvl.WaitLocker, "ShowBlack...");

        background.color = Color.black;
        background.gameObject.SetActive(true);
        waitIcon.SetActive(true);
        // updateTime false freezes the countdown, so the black screen never times out by itself.
        time = 1f;
        updateTime = false;

        StopSound();
    }

    public void Show(float delay = 30f)
    {
        Log.OutDebug(Log.Lvl.WaitLocker, "Show...");

        background.color = bgColor;
        background.gameObject.SetActive(true);
        waitIcon.SetActive(true);
        // Counted down with unscaledDeltaTime, so the lock still expires while Time.timeScale is
        // 0.
        time = delay;
        updateTime = true;
    }

    public void StopSound()
    {
        Log.OutDebug("StopSound");

        var conf = H_Settings.singletone;

        // soundStopped keeps a second call from saving the already zeroed volumes over the real
        // ones.
        if (conf != null && !soundStopped)
        {
            soundStopped = true;
            soundVolume = conf.GetGlobalVolumeGame();
            musicVolume = conf.GetGlobalVolumeMusic();

            conf.SetGlobalVolumeGame(0f);
            conf.SetGlobalVolumeMusic(0f);
            AudioListener.pause = true;
        }
    }

    public void RestoreSound()
    {
        Log.OutDebug("RestoreSound");

        var conf = H_Settings.singletone;

        // Only undoes a prior StopSound, so Hide after a plain Show leaves the audio alone.
        if (conf != null && soundStopped)
        {
            soundStopped = false;
            conf.SetGlobalVolumeGame(soundVolume);
            conf.SetGlobalVolumeMusic(musicVolume);
            AudioListener.pause = false;
        }
    }

    public void Hide()
    {
        Log.OutDebug(Log.Lvl.WaitLocker, "Hide...");

        waitIcon.SetActive(false);
        background.gameObject.SetActive(false);
        time = 0f;
        updateTime = false;

        RestoreSound();
    }

    public void OnBackgroundClick()
    {
        Log.OutDebug(Log.Lvl.WaitLocker, "OnBackgroundClick...");
    }

    private void Update()
    {
        // Nothing ticks while the background is inactive.
        if (background.gameObject.activeSelf)
        {
            if (updateTime)
            {
                time -= Time.unscaledDeltaTime;
            }

            if (time <= 0f)
            {
                Hide();
            }
        }
    }
}
