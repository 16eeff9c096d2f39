/*
 * Runs a player-triggered chest opening. When the unarmed character reaches the open-area marker,
 * it locks exploration, switches to the chest camera and starts a countdown from 7.1 seconds.
 * During the countdown the lid angle is faded open and then shut, and the character is pinned to
 * an alignment pose. Two reward stages each pay once, guarded by Take1 and Take2, and the second
 * also fires the callback set with SetOnChestOpen. At 0.5 seconds left the static
 * Explore.LockForChest is released, which lets every chest toggle its open area again, and the
 * explore camera is restored.
 */
using UnityEngine;

public class ChestOpening : MonoBehaviour
{
    /// <summary>
    /// Lid transform, whose local X rotation is set to Opened on each frame of the sequence.
    /// </summary>
    public Transform Cover;
    /// <summary>
    /// Lid angle in degrees, faded toward 65 and then back toward 0 by H_math.Fade during the
    /// countdown.
    /// </summary>
    public float Opened;
    public H_camera ChestCam;
    /// <summary>
    /// Marker whose active state means the chest can be opened. The character must come within
    /// about 0.014 units of it (squared distance below 0.0002).
    /// </summary>
    public Transform OpenArea;
    /// <summary>
    /// Pose that the character's position and rotation are pinned to for the whole sequence.
    /// </summary>
    public Transform PersAlign;

    /// <summary>
    /// Reward-stage flags: Take1 marks the coin payout at 4.3 s as done and Take2 the main reward
    /// at 2.7 s. True means that stage will not pay.
    /// </summary>
    public bool Take1;
    public bool Take2;

    /// <summary>
    /// Seconds left in the opening sequence, with 0 meaning idle. It starts at 7.1 and the sequence
    /// ends at 0.5, so it lasts about 6.6 seconds.
    /// </summary>
    public float ProcIt;

    /// <summary>
    /// Invoked once, at the start of the second reward stage, and may be null.
    /// </summary>
    System.Action _callback;
    public void SetOnChestOpen(System.Action callback)
    {
        _callback = callback;
    }

    void Start()
    {
    }

    /// <summary>
    /// Passing false sets both reward flags, so a later opening pays nothing, and Take1 also stops
    /// Update from re-showing the open area. Passing true re-arms both stages.
    /// </summary>
    public void SetActive(bool active)
    {
        Take1 = !active;
        Take2 = !active;
        OpenArea.gameObject.SetActive(active);
    }

    void Update()
    {
        // While no chest is mid-sequence, the open area shows only when the character is unarmed,
        // Take1 is false and the black screen is off. Because && binds tighter than ||, an active
        // black screen alone is enough to hide it.
        if (!Explore.LockForChest)
        {
            if (!Explore.Singletone.Weapon && !Take1 && !OpenArea.gameObject.activeSelf && !H_blackScreen.singletone.gameObject.activeSelf)
            {
                OpenArea.gameObject.SetActive(true);
            } else if (Explore.Singletone.Weapon && !Take1 && OpenArea.gameObject.activeSelf || H_blackScreen.singletone.gameObject.activeSelf) { OpenArea.gameObject.SetActive(false); }
        }

        if (!Explore.Singletone.Weapon && OpenArea.gameObject.activeSelf)
        {
            // A squared distance below 0.0002 means within about 0.014 units, so the character is
            // standing on the marker.
            if ((Explore.Singletone.Personague.position - OpenArea.position).sqrMagnitude < 0.0002f)
            {
                // Cancels aiming by zeroing the aim, IK and reload values before the camera
                // change.
                if (Explore.Singletone.AIM)
                {
                    Explore.MinShootTimer = 0; Explore.Singletone.AIM_breaked = true; IK_hand.WeightIK = 0; Explore.showAimWeight = 0; Explore.showRapireWeight = 0; Explore.Singletone.AIM = false; Explore.MicroReload = 0;
                }
                OpenArea.gameObject.SetActive(false);

                H_camera.ChangeCamera(ChestCam.GetComponent<Camera>());
                // Shrinks the current camera's eye-camera offsets to a fifth; for example, a local
                // x of 0.05 becomes 0.01.
                if (H_camera.CurCamera.FirstEyeCamera != null) { H_camera.CurCamera.FirstEyeCamera.transform.localPosition *= 0.2f; }
                if (H_camera.CurCamera.SecondEyeCamera != null) { H_camera.CurCamera.SecondEyeCamera.transform.localPosition *= 0.2f; }
                Explore.LockForChest = true;
                ProcIt = 7.1f;
                H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[0], transform.position, 0.9f, 0.05f, 0.2f);
            }
        }

        if (ProcIt > 0)
        {
            // Lid timeline: from 7.1 down to 5.6 the angle is held, from 5.6 to 1.47 it is faded
            // toward 65, and below 1.47 toward 0.
            if (ProcIt < 1.47f)
            {
                H_math.Fade(ref Opened, 0f, 155f);
            } else if (ProcIt < 5.6f)
            {
                H_math.Fade(ref Opened, 65f, 100f);
            }

            // The else-if lets at most one stage pay per frame. Counting down, 4.3 is reached
            // before 2.7, so Take1 normally pays first. If one frame jumps past both marks, Take2
            // pays that frame and Take1 the next, unless the countdown ends first.
            if (ProcIt < 2.7f && !Take2)
            {
                Take2 = true;
                if (_callback != null)
                    _callback();

                // In explore mode a key comes first, while level type 1 or 6 has fewer than 3 keys
                // and QuestExploreAnsver is null; otherwise the item rolls follow.
                if (Explore.ExploreMode)
                {
                    if ((Explore.Level_Type == 1 || Explore.Level_Type == 6) && Explore.LandQwestKeys < 3 && Explore.QuestExploreAnsver == null)
                    {
                        Explore.LandQwestKeys += 1;
                        H_Notify.AddNotify(Explore.Singletone.KeyIcon, 5f, false, "+1 ", false, false, true, -1);
                    } else
                    if (Random.value >= 0.93f)
                    {
                        // Int Random.Range excludes its maximum, so this picks index 285 to 290 of
                        // the Tovars list.
                        int Rand = Random.Range(285, 291);

                        Tovar _r = ConfigPanel.Singleton.TowarListLoad.Tovars[Rand];
                        SavesManager.Profile.AddTovarUNIVERSAL(Rand, 1);
                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(_r), 5, false, "+1 ", false, false, true, -1);
                    } else if (Random.value >= 0.86f)
                    {
                        // Grants 7 to 14 XP points.
                        int Pio1 = Random.Range(7, 15);
                        SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, Pio1);
                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.XP_pointTowar), 5, false, "+" + Pio1 + " ", false, false, true, -1);
                    } else if (Random.value >= 0.79f)
                    {
                        // Grants 7 of the first item in TEAM_rank_Wund1's price list.
                        int Rand = TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex;

                        SavesManager.Profile.AddTovarUNIVERSAL(Rand, 7);
                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]), 5, false, "+7 ", false, false, true, -1);
                    } else if (Random.value >= 0.72f)
                    {
                        SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.LeviatansClaw._SysIndex, 1);
                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.LeviatansClaw), 5, false, "+1 ", false, false, true, -1);
                    } else
                    {
                        // Fallback coins: 220 to 449 on level type 3 or in free explore, otherwise
                        // 30 to 119, added with showNotify false.
                        int Pio1;
                        if (Explore.Level_Type == 3 || Explore.Singletone.FREE_EXPLORE)
                        {
                            Pio1 = Random.Range(220, 450);
                        } else
                        {
                            Pio1 = Random.Range(30, 120);
                        }

                        SavesManager.Profile.ChangePiastres(Pio1, showNotify: false);
                        Analytics.singletone.EventPiastrIn("ChestOpening", Pio1.ToString());
                    }
                } else
                {
                    // Outside explore mode: a 5% chance of one item from index 285 to 290,
                    // otherwise 30 to 119 coins.
                    if (Random.value >= 0.95f)
                    {
                        int Rand = Random.Range(285, 291);

                        Tovar _r = ConfigPanel.Singleton.TowarListLoad.Tovars[Rand];
                        SavesManager.Profile.AddTovarUNIVERSAL(Rand, 1);
                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(_r), 5, false, "+1 ", false, false, true, -1);
                    } else
                    {
                        int Pio1 = Random.Range(30, 120);
                        SavesManager.Profile.ChangePiastres(Pio1);
                        Analytics.singletone.EventPiastrIn("ChestOpening", Pio1.ToString());
                    }

                }
            } else if (ProcIt < 4.3f && !Take1)
            {
                // The first stage pays coins only: 220–449 on type 3 or in free explore, 40–119 on
                // other explore levels, and 20–119 outside explore mode.
                Take1 = true;
                int Pio1;
                if (Explore.ExploreMode)
                {
                    if (Explore.Level_Type == 3 || Explore.Singletone.FREE_EXPLORE)
                    {
                        Pio1 = Random.Range(220, 450);
                    } else
                    {
                        Pio1 = Random.Range(40, 120);
                    }
                } else
                {
                    Pio1 = Random.Range(20, 120);
                }

                SavesManager.Profile.ChangePiastres(Pio1);
                Analytics.singletone.EventPiastrIn("ChestOpening", Pio1.ToString());
            }

            // Applied on every sequence frame, so the lid follows Opened even while the angle is
            // held.
            Cover.localRotation = Quaternion.Euler(Opened, 0.0f, 0.0f);

            // Re-pinned on every frame, so the character stays on the chest pose for the whole
            // sequence.
            Explore.Singletone.Personague.position = PersAlign.position;
            Explore.Singletone.PersonagueSubRot.rotation = PersAlign.rotation;

            // Once 0.5 s or less remain, the sequence ends: the lock is released, ProcIt is zeroed
            // so this block stops running, and the explore camera is restored.
            ProcIt -= Time.deltaTime;if (ProcIt <= 0.5f) { Explore.LockForChest = false; ProcIt = 0; H_camera.ChangeCamera("CameraEXPLORE"); }
        }

    }
}
