/*
 * Plays one-shot 3D clips and runs the background music. playTrack only records which track to
 * play; after the StartMusicAfterSeconds delay, Update starts that track at volume 0 and fades it
 * toward the saved musicVolume, while every other playing track fades to 0 and stops.
 */
using UnityEngine;

public class H_Sound_Music : MonoBehaviour {

    public static H_Sound_Music singletone;

    public static void PlayClipAt(AudioClip clip, Vector3 pos, float _Volume = 1f, float minDst = 3f, float maxDst = 25f) {
        GameObject tempGO = new GameObject("s");
        tempGO.transform.position = pos;
        AudioSource aSource = tempGO.AddComponent<AudioSource>();
        aSource.clip = clip;
        aSource.volume = _Volume;
        aSource.spatialBlend = 0.9f;
        aSource.minDistance = minDst;
        aSource.maxDistance = maxDst;
        aSource.Play();
        // The temporary object is destroyed once the clip's length has passed.
        Destroy(tempGO, clip.length);
    }

    public AudioSource[] AllTracks;

    public float StartMusicAfterSeconds = 3f;

    public static void playTrack(int Index) {
        singletone.PlayIt = Index;
    }

    public bool AllowSlowMotionOnMusic;

    /// <summary>
    /// A value of -1 selects no track, so every playing track fades out.
    /// </summary>
    public int PlayIt = -1;

    private void Awake() {
        singletone = this;
        if (AllTracks.Length != 0) {
            if (AllowSlowMotionOnMusic) {
                transform.position = new Vector3(0f, 0f, 0.4f);
            } else {
                transform.position = new Vector3(0f, 0f, 0f);
            }
        }else {
            enabled = false;
        }

    }

    void Update() {

        if (StartMusicAfterSeconds != 0) {
            StartMusicAfterSeconds -= Time.deltaTime;

            if (StartMusicAfterSeconds <= 0) {
                StartMusicAfterSeconds = 0;
            }
            return;
        }

        for (int i = 0; i < AllTracks.Length; i++) {
            if (i == PlayIt) {

                // A track isn't started while musicVolume is 0, and it ignores
                // AudioListener.volume, so only musicVolume sets its level.
                if (!AllTracks[i].isPlaying && SavesManager.Instance.Settings.musicVolume != 0) {
                    AllTracks[i].volume = 0;
                    AllTracks[i].Play();
                    AllTracks[i].ignoreListenerVolume = true;
                }

                float volume = AllTracks[i].volume;
                if (volume != SavesManager.Instance.Settings.musicVolume) {
                    H_math.Fade(ref volume, SavesManager.Instance.Settings.musicVolume, 0.15f, false);
                    AllTracks[i].volume = volume;
                }

            } else if (AllTracks[i].isPlaying) {
                float volume = AllTracks[i].volume;
                H_math.Fade(ref volume, 0, 0.15f, false);
                AllTracks[i].volume = volume;
                if (volume == 0) AllTracks[i].Stop();
            }
        }

    }

}
