/*
 * Switches a particle system's emission on for an optional number of seconds and may play the
 * object's sound along with it. Awake turns emission off and disables the component, so LateUpdate
 * runs only after PlayFX enables it. When the timer expires, LateUpdate stops emission and clears
 * the sound's loop flag. With DeleteWhenNoParticles set, it then destroys the object once no
 * particles remain.
 */
using UnityEngine;

public class H_FX : MonoBehaviour
{
    public bool PlayOnAwake;
    public float PlayOnAwake_Sec;

    public int FxPercentWithSound;
    public bool DeleteWhenNoParticles;

    public float seconds = 0;
    AudioSource mySFX;
    bool SndLoop;

    public void PlayFX(float Sec = 0f)
    {
        seconds = Sec;

        // With Sec 0 and no deletion, the component stays disabled, so emission keeps running with
        // no timer.
        if (Sec > 0.0f || DeleteWhenNoParticles)
        {
            enabled = true;
        }
        GetComponent<ParticleSystem>().enableEmission = true;

        // Range(0, 100) returns 0–99, so a value of 30 plays the sound on 31 of 100 calls; 100 or
        // more plays it every time.
        if (mySFX != null && Random.Range(0, 100) <= FxPercentWithSound)
        {
            mySFX.loop = SndLoop;
            mySFX.Play();
        }
    }

    void Awake()
    {
        if (GetComponent<AudioSource>() != null)
        {
            mySFX = GetComponent<AudioSource>();
            // The authored loop flag is kept because LateUpdate clears loop when the timer ends,
            // and PlayFX restores it.
            SndLoop = mySFX.loop;
        }

        GetComponent<ParticleSystem>().enableEmission = false;
        enabled = false;

        if (PlayOnAwake)
        {
            PlayFX(PlayOnAwake_Sec);
        }
    }

    void LateUpdate()
    {
        if (seconds > 0f)
        {
            seconds -= Time.deltaTime;

            if (seconds < 0f)
            {
                GetComponent<ParticleSystem>().enableEmission = false;

                if (!DeleteWhenNoParticles)
                {
                    enabled = false;
                }

                if (mySFX != null)
                {
                    mySFX.loop = false;
                }
            }
        }

        // The component stays enabled in delete mode, so this check runs every frame after the
        // timer.
        if (DeleteWhenNoParticles
            && GetComponent<ParticleSystem>().particleCount == 0
            && !GetComponent<ParticleSystem>().enableEmission)
        {
            Destroy(gameObject, 0f);
        }
    }
}
