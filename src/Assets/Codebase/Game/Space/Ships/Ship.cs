/*
 * Partial Ship behaviour covering network smoothing, damage after defence, sail texturing, aim
 * indicators, auto-turning toward a broadside target and bulk removal of ships. UpdateMultiplayer
 * eases yaw and position from the previous synced values toward MustBeRotation and MustBeHere over
 * moveDuration. It also shows the side telegraphs only on the local player's nearest enemy, and
 * runs SyncTime through H_math.Fade. Once SyncTime falls to -9.9 or lower, a ship that is neither
 * AI nor the local player becomes AI, or is destroyed in tournament mode. LockOnTarget turns the
 * angle to a target into a per-frame rotation change through RotateAngles, and ClearShips works on
 * the static ShipsArray that every instance shares.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class Ship : MonoBehaviour
{
    readonly List<CanonBall> canonBallsLeft = new List<CanonBall>();
    readonly List<CanonBall> canonBallsRight = new List<CanonBall>();
    int initialFracIndex = -1;
    bool AllowOffixerSprite = true;
    public string Sys_config = "";
    private static float positionAround = 0;
    public static bool isDisabledWindChanging = false;
    public static bool isSearchAreaIncreased = false;
    static int Num = 0;
    public float AI_surrender_value = 0.35f;
    public float AI_surrender_value_team = 0.35f;
    float MarkerFactor = 1f;
    public static bool isLockedMyShipHP = false;
    public static bool isLockedEnemyShipParusHP = false;
    public static bool isLockedEnemyShipCaseHP = false;
    public static GameObject[] MapShipsArray = new GameObject[0];
    /// <summary>
    /// Four entries each, like the four artefact slots that ShipParams holds and the list loader
    /// fills.
    /// </summary>
    private int[] WasArtefactOnBoard = new int[4];
    public Tovar[] ArtefactTovar = new Tovar[4];
    bool[] Artefact_ON_pfx = new bool[4];
    public Vector2[] bounce = new Vector2[9];
    float[] height = new float[9];
    public bool canBeTargeted = true;
    public int FracIndex = -1;
    public int DecoInx_Aura = -2, DecoInx_Path = -2, DecoInx_Watr = -2, DecoInx_Bort = -2, DecoInx_Nose = -2;
    public int DefenceCase = 2, DefenceTeam = 2, DefenceParus = 2, ZalpCnt = 10;
    public float ShootPrecission_z = 60;
    private float FireFreq = 1f;
    /// <summary>
    /// Zoom is -1, so the remaining views run from 0 (Default) to 4 (ThirdPerson).
    /// </summary>
    public enum ViewType { Zoom = -1, Default, FirstPerson, Boarding, CaptainSkills, ThirdPerson }
    public static bool isDisabledShipRam = false;
    public string MultiplayerName = "";
    public float AUTO_reload_left = 5;
    public float AUTO_reload_right = 5;
    public int AI_Amunition = -1;
    int CurTexPrs1 = -1, CurTexTeam = -1, NewTexTeam = 3, CurTexCase = -1;
    [HideInInspector]
    public static Ship[] ShipsArray = new Ship[0];
    private float SinkinLeft = 1.5f, SinkinRotation = -0.5f, SinkinFront = 1f;

    /// <summary>
    /// Both lerps divide their elapsed timer by this value, so with 1 the ship reaches its synced
    /// yaw and position one second after the timers reset.
    /// </summary>
    float moveDuration = 1f;
    private void UpdateMultiplayer()
    {
        // SyncTime landing exactly on 0.5 starts a new interpolation: the current yaw becomes the
        // start angle and both elapsed timers go back to zero.
        if (SyncTime == 0.5f && !NewGlobalMap.MapShowed)
        {
            PrevMustBeRotation = transform.rotation.eulerAngles.y;
            moveTimeElapsed = 0;
            rotationTimeElapsed = 0;
        }

        if (SyncTime >= 0 && !NewGlobalMap.MapShowed)
        {
            // Telegraph cooldowns tick down only while SyncTime is non-negative and the map is
            // hidden; a telegraph can be shown only once its cooldown is at or below zero.
            telegrCulldownL -= Time.deltaTime;
            telegrCulldownR -= Time.deltaTime;

            if (!DEFEATED && telegrCulldownL <= 0)
            {
                // Shown only when this ship is the local ship's nearest enemy and closer than 180
                // units.
                if (Telegraph_LEFT != null && !Telegraph_LEFT.GetVisiblity && this == T_Core.MyShip.NearestEnemyShip && T_Core.MyShip.NearestEnemyShip_dst < 180)
                {
                    Telegraph_LEFT.SetVisible(true);
                }

                if (Telegraph_LEFT != null && Telegraph_LEFT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
                {
                    Telegraph_LEFT.SetVisible(false);
                }
            }
            else
            {
                // During cooldown or after defeat a telegraph can still be hidden, but never
                // shown.
                if (Telegraph_LEFT != null && Telegraph_LEFT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
                {
                    Telegraph_LEFT.SetVisible(false);
                }
            }

            if (!IsTower)
            {
                // Non-tower ships get their precision timers forced to -1 and both auto reloads
                // zeroed every frame this branch runs.
                PrecissionTime_LEFT = -1;
                PrecissionTime_RIGHT = -1;
                AUTO_reload_left = 0;
                AUTO_reload_right = 0;

                if (SyncTime >= 0)
                {
                    if (!DEFEATED && telegrCulldownR <= 0)
                    {
                        if (!Telegraph_RIGHT.GetVisiblity && this == T_Core.MyShip.NearestEnemyShip && T_Core.MyShip.NearestEnemyShip_dst < 180)
                        {
                            Telegraph_RIGHT.SetVisible(true);
                        }
                        else if (Telegraph_RIGHT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
                        {
                            Telegraph_RIGHT.SetVisible(false);
                        }
                    }
                    else
                    {
                        if (Telegraph_RIGHT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
                        {
                            Telegraph_RIGHT.SetVisible(false);
                        }
                    }
                }
            }
        }

        if (!NewGlobalMap.MapShowed)
        {
            if (!IsTower)
            {
                if (PrevMustBeRotation != MustBeRotation)
                {
                    // LerpAngle takes the short way round and clamps t to 1, e.g. from 350 to 10
                    // at half time it gives 360 (that is, 0), and after moveDuration it stays on
                    // MustBeRotation; pitch and roll are kept from the Rigidbody.
                    var angle = Mathf.LerpAngle(PrevMustBeRotation, MustBeRotation, rotationTimeElapsed / moveDuration);
                    var vector = rigidBody.rotation.eulerAngles;
                    transform.rotation = Quaternion.Euler(vector.x, angle, vector.z);
                    rotationTimeElapsed += Time.deltaTime;
                }

                if (MustBeHere != PrevMustBeHere)
                {
                    // Position is eased only when a Rigidbody is attached.
                    Rigidbody rb = gameObject.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        var currentPos = rb.position;
                        var distance = (PrevMustBeHere - MustBeHere).magnitude;

                        // A gap of more than 4 units between the two synced positions is treated
                        // as a teleport and snapped to.
                        if (distance > 4f)
                            transform.position = MustBeHere;

                        if (UnderAbordage == null && !DEFEATED)
                        {
                            // Both endpoints take the Rigidbody's current height, so the lerp
                            // moves the ship only horizontally and leaves its vertical position as
                            // the Rigidbody has it.
                            PrevMustBeHere.y = MustBeHere.y = currentPos.y;
                            transform.position = Vector3.Lerp(PrevMustBeHere, MustBeHere, moveTimeElapsed / moveDuration);
                            moveTimeElapsed += Time.deltaTime;
                        }
                    }
                }
            }
        }

        H_math.Fade(ref SyncTime, -10, 1, false);
        if (SyncTime <= -9.9f && !is_AI && !is_Me && !NewGlobalMap.MapShowed)
        {
            is_AI = true;
            if (H_Network.TournamentMode) { Destroy(gameObject); }
        }

        // In tournament mode a ship that is neither local nor AI and whose MultiplayerName has
        // fewer than 2 characters is destroyed.
        if (H_Network.TournamentMode && (!is_Me) && (!is_AI) && (MultiplayerName.Length < 2))
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Defence is subtracted and the result floored at zero, e.g. base 5 against defence 2 gives 3,
    /// base 1 gives 0; the local ship uses the ConfigPanel defence instead of its own field.
    /// </summary>
    public int GetDmgCaseWithDefence(int baseDmgCase)
    {
        if (!is_Me)
            return Mathf.Max(0, baseDmgCase - DefenceCase);
        return Mathf.Max(0, baseDmgCase - ConfigPanel.__Def_case);
    }

    public int GetDmgParusWithDefence(int baseDmgParus)
    {
        if (!is_Me)
            return Mathf.Max(0, baseDmgParus - DefenceParus);
        return Mathf.Max(0, baseDmgParus - ConfigPanel.__Def_pars);
    }

    public int GetDmgTeamWithDefence(int baseDmgTeam)
    {
        if (!is_Me)
            return Mathf.Max(0, baseDmgTeam - DefenceTeam);
        return Mathf.Max(0, baseDmgTeam - ConfigPanel.__Def_team);
    }

    public void ChangeMyAimState(bool isActivate)
    {
        if (PrecisionImage)
        {
            PrecisionImage.gameObject.SetActive(isActivate);
        }
    }

    /// <summary>
    /// Optionally swaps the material, then sets _DetailAlbedoMap on the main sails renderer and on
    /// the first, and if present second, child of each ParusJunk transform.
    /// </summary>
    void SetSailsTextureAndMaterial(Texture texture, Material material = null)
    {
        if (ParusesRenderer)
        {
            if (material)
            {
                ParusesRenderer.material = material;
            }
            ParusesRenderer.material.SetTexture("_DetailAlbedoMap", texture);
            for (int i = 0; i < ParusJunk.Length; i++)
            {
                Renderer r = ParusJunk[i].GetChild(0).GetComponent<Renderer>();
                if (material)
                {
                    r.material = material;
                }
                r.material.SetTexture("_DetailAlbedoMap", texture);
                if (ParusJunk[i].childCount > 1)
                {
                    r = ParusJunk[i].GetChild(1).GetComponent<Renderer>();
                    if (material)
                    {
                        r.material = material;
                    }
                    r.material.SetTexture("_DetailAlbedoMap", texture);
                }
            }
        }
    }

    /// <summary>
    /// Zone 0 advances at twice the frame time, zone 2 at 0.7 times, any other zone at 1x; at 60
    /// fps (about 0.0167 s) zone 0 gives about 0.033.
    /// </summary>
    float GetPrecissionDelta(int targetZone)
    {
        switch (targetZone)
        {
            case 0:
                return Time.deltaTime * 2;
            case 2:
                return Time.deltaTime * 0.7f;
            default:
                return Time.deltaTime;
        }
    }

    /// <summary>
    /// Zeroes the referenced timer in one step whatever the zone.
    /// </summary>
    void FadePrecissionTime(ref float precissionTime, int targetZone)
    {
        precissionTime = 0f;
    }

    /// <summary>
    /// A positive precision shows the target's image and uses it as fillAmount; zero or below hides
    /// it and nulls the caller's reference so the target is no longer tracked.
    /// </summary>
    void SetPrecisionOnLastTarget(ref Ship lastTarget, float precision)
    {
        if (precision > 0)
        {
            if (lastTarget.PrecisionImage)
            {
                lastTarget.PrecisionImage.gameObject.SetActive(true);
                lastTarget.PrecisionImage.fillAmount = precision;
            }
        }
        else
        {
            if (lastTarget.PrecisionImage)
            {
                lastTarget.PrecisionImage.gameObject.SetActive(false);
            }
            lastTarget = null;
        }
    }

    void LockOnTarget()
    {
        if (TargetLeft != null)
        {
            // The yaw of the rotation from the ship's right axis to the target direction is the
            // turning error; a left target wins over a right one.
            Quaternion rotation = Quaternion.FromToRotation(transform.right, TargetLeft.transform.position - transform.position);
            RotateAngles(rotation.eulerAngles.y);
        }
        else if (TargetRight != null)
        {
            Quaternion rotation = Quaternion.FromToRotation(transform.right * -1, TargetRight.transform.position - transform.position);
            RotateAngles(rotation.eulerAngles.y);
        }
    }

    void RotateAngles(float angleDifferense)
    {
        float speedFactor = 45f;

        // Maps 0..360 to -180..180 so the ship turns the short way, e.g. 350 becomes -10.
        if (angleDifferense > 180)
            angleDifferense -= 360;

        // Small errors turn more slowly: 30 degrees gives factor 1, 3 degrees gives 0.2, clamped
        // up to 0.3.
        float factor = Mathf.Clamp(Mathf.Abs(angleDifferense) / 15f, 0.3f, 1f);
        Ship_RotationChange = angleDifferense * Time.deltaTime * speedFactor * factor;
    }

    public static void ClearShips()
    {
        // Every ship except the local one and towers is destroyed.
        foreach (Ship _ship in ShipsArray)
            if (_ship != T_Core.MyShip && !_ship.IsTower)
                Destroy(_ship.gameObject);
        RecalcShipList();
    }

    /// <summary>
    /// A ship counts as junk whenever it has at least one ParusJunk transform.
    /// </summary>
    public bool IsJunk()
    {
        return ParusJunk.Length > 0;
    }
}
