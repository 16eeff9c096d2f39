/*
 * A floor trap springs when the player, or any enemy or ally in Explore.AllEnemOrAllay, comes
 * close, and then drives its blades up out of the ground. Update polls distances until Actvated is
 * set, then waits half a second and animates. In the plain mode the Knifes rise, deal one heavy
 * hit and the component disables itself. In Pila mode the _Pila part slides out and deals small
 * hits on a 0.07 s tick for about 2.6 s, then its collider is enabled.
 */
using System;
using UnityEngine;

public class Trap : MonoBehaviour
{
    public bool Pila;
    public bool Actvated;
    /// <summary>
    /// Local z offset of Knifes. Awake replaces the Inspector value with -0.0144 in Pila mode or
    /// -0.026 otherwise, and after the trap springs it is faded toward 0.
    /// </summary>
    public float UnerGround = -0.026f;
    private float UnerGroundPila = -0.0287f;
    private float UnerGroundPilaX = -0.1926f;
    private float TickTock;
    public GameObject Pfx1, Pfx2, Pfx3, Pfx4, Pfx5;
    public Transform Knifes;
    public Transform _Pila;
    public float PilaDisabler;
    private float PilaDmgFreq;
    private bool PilaDmgPlayerOnce = true;

    /// <summary>
    /// Keeps the blades and the _Pila part hidden, with its collider off, until the trap springs.
    /// </summary>
    private void Awake()
    {
        Knifes.gameObject.SetActive(false);
        if (Pila)
        {
            _Pila.gameObject.SetActive(false);
            UnerGround = -0.0144f;
            _Pila.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            UnerGround = -0.026f;
        }
    }
    private void Update()
    {
        if (!Actvated)
        {
            Vector3 Delta = (this.transform.position - Explore.Singletone.Personague.position);
            // The squared distance 0.0032 is a trigger radius of about 0.057 units.
            if (Delta.sqrMagnitude < 0.0032f * 1f)
            {
                Knifes.gameObject.SetActive(true);
                if (Pila)
                {
                    _Pila.gameObject.SetActive(true);
                    // Random.Range with ints excludes the upper bound, so this picks clip 9, 10 or
                    // 11, and the plain mode picks 19 or 20.
                    H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[UnityEngine.Random.Range(9, 12)], this.transform.position, 1, 0.1f, 0.5f);
                }
                else
                {
                    H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[UnityEngine.Random.Range(19, 21)], this.transform.position, 1, 0.1f, 0.5f);
                }
                Actvated = true;
                Pfx1.SetActive(true);
                Pfx2.SetActive(true);
                if (Pila)
                {
                    Pfx3.SetActive(true);
                    Pfx4.SetActive(true);
                    Pfx5.SetActive(true);
                }
            }
            // Enemies and allies spring the trap at the same radius but without a sound, and null
            // entries are skipped.
            if (!Actvated && Explore.AllEnemOrAllay != null)
            {
                foreach (var item in Explore.AllEnemOrAllay)
                {
                    if (item != null)
                    {
                        Delta = (this.transform.position - item.transform.position);
                        if (Delta.sqrMagnitude < 0.0032f * 1)
                        {
                            Knifes.gameObject.SetActive(true);
                            if (Pila)
                            {
                                _Pila.gameObject.SetActive(true);
                            }
                            Actvated = true;
                            Pfx1.SetActive(true);
                            Pfx2.SetActive(true);
                            if (Pila)
                            {
                                Pfx3.SetActive(true);
                                Pfx4.SetActive(true);
                                Pfx5.SetActive(true);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            TickTock += Time.deltaTime;
            if (TickTock > 0.5f)
            {
                if (Pila)
                {
                    // Each frame after the delay, three values are faded toward their targets at
                    // separate rates: the part's z, the part's x and the knife offset.
                    H_math.Fade(ref UnerGroundPila, 0f, 0.1f);

                    H_math.Fade(ref UnerGroundPilaX, 0.0028f, 0.17f);

                    H_math.Fade(ref UnerGround, 0f, 0.25f);


                    PilaDisabler += Time.deltaTime;
                    // Past 2.6 s, later frames no longer update and the part's collider turns
                    // solid, but the rest of this frame still runs.
                    if (PilaDisabler > 2.6f)
                    {
                        this.enabled = false;
                        _Pila.GetComponent<BoxCollider>().enabled = true;
                    }

                    _Pila.localPosition = new Vector3(UnerGroundPilaX, -0.0007f, UnerGroundPila);
                    PilaDmgFreq += Time.deltaTime;
                    // Damage is applied at most once per frame and about every 0.07 s. A squared
                    // distance of 0.0006 is a radius of about 0.024 units.
                    if (PilaDmgFreq > 0.07f)
                    {
                        PilaDmgFreq = 0;
                        Vector3 Delta = (_Pila.position - Explore.Singletone.Personague.position);
                        if (Delta.sqrMagnitude < 0.0006f * 1)
                        {
                            // The last argument is true only for the first hit on the player.
                            Explore.Singletone.DamagePlayer(2.5f, true, PilaDmgPlayerOnce);
                            PilaDmgPlayerOnce = false;
                        }
                        foreach (var item in Explore.AllEnemOrAllay)
                        {
                            if (item != null)
                            {
                                Delta = (_Pila.position - item.transform.position);
                                if (Delta.sqrMagnitude < 0.0006f * 1)
                                {
                                    // The last flag is true on about one tick in ten.
                                    item.DamageIt(3.5f, true, true, null, UnityEngine.Random.value > 0.9f);
                                }
                            }
                        }
                    }
                }
                else
                {
                    H_math.Fade(ref UnerGround, 0f, 0.2f);
                }

                // This runs in both modes, so in Pila mode the knives rise along with the part.
                Knifes.localPosition = new Vector3(0, 0, UnerGround);
                if (!Pila)
                {
                    // The single hit happens on the frame UnerGround reaches exactly 0. Disabling
                    // the component first keeps the hit from repeating.
                    if (UnerGround == 0)
                    {
                        this.enabled = false;
                        Vector3 Delta = (this.transform.position - Explore.Singletone.Personague.position);

                        // The hit radii are about 0.053 for the player and 0.055 for others.
                        if (Delta.sqrMagnitude < 0.0028f)
                        {
                            Explore.Singletone.DamagePlayer(25f, true, true);
                        }

                        foreach (var item in Explore.AllEnemOrAllay)
                        {
                            if (item != null)
                            {
                                Delta = (this.transform.position - item.transform.position);
                                if (Delta.sqrMagnitude < 0.003f)
                                {
                                    item.DamageIt(30, true, true, null, true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
