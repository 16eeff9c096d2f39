/*
 * Fire segments are linked through Next and Prev. BurnIt lights a segment once, and a lit
 * segment's FixedUpdate deals periodic damage and, after three seconds, lights both neighbours, so
 * fire spreads along the chain both ways. The Burned flag makes later BurnIt calls do nothing,
 * which ends the spread when a neighbour calls back into a lit segment.
 */
using UnityEngine;

public class FireTrail : MonoBehaviour
{
   public bool Burned;
    public bool Trail;
    public bool Final;

    public GameObject MyFire;
    public GameObject MyFireFinal;

    /// <summary>
    /// Seconds since this segment lit. It counts up to 3 and then stops, so each neighbour is lit
    /// from here only once.
    /// </summary>
    float fireTimeToBurnNext;
   public FireTrail Next;
   public FireTrail Prev;
   /// <summary>
   /// Accumulates fixed time between damage ticks.
   /// </summary>
   float FireDamage;

    public void BurnIt()
    {
        if (!Burned)
        {
            if (!Trail)
            {
                // The integer Random.Range excludes its maximum, so the clip index is 5, 6 or 7.
                H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[UnityEngine.Random.Range(5, 8)], transform.position, 1f, 0.2f, 0.8f);
                T_Core.MySelf.PutEpicBoomSmall(transform.position);
            }
            else
            {
                H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[8], transform.position, 1f, 0.2f, 0.8f);
            }

            if (MyFire != null)
            {
                MyFire.SetActive(true);
            }
            if (MyFireFinal != null)
            {
                MyFireFinal.SetActive(true);

            }
            
            Burned = true;
            // Restarts the spread timer at the moment of lighting.
            fireTimeToBurnNext = 0;
        }
    }

    void Start()
    {
        
    }

    private void FixedUpdate()
    {
        if (Burned)
        {
            if (!Trail)
            {
                // Trail segments only spread fire. Other segments deal damage every 0.3 s of fixed
                // time.
                FireDamage += Time.fixedDeltaTime;

                if (FireDamage > 0.3f)
                {
                    FireDamage = 0;
                    // A squared distance under 0.0006 means within about 0.0245 units.
                    if ((transform.position - Explore.Singletone.Personague.position).sqrMagnitude < 0.0006f)
                    {
                        Explore.Singletone.DamagePlayer(2f, true, false);
                    }

                    foreach (Skeleton A in Explore.AllEnemOrAllay)
                    {
                        if (A != null)
                        {
                            if ((transform.position - A.transform.position).sqrMagnitude < 0.0006f)
                            {
                                // Random.value above 0.9 gives the last argument about a
                                // one-in-ten chance of being true.
                                A.DamageIt(2f, false, false, null, UnityEngine.Random.value > 0.9f);
                            }
                        }
                    }
                }
            }

            
            
            if (fireTimeToBurnNext < 3.0f)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
                fireTimeToBurnNext += Time.deltaTime;
                if (fireTimeToBurnNext >= 3.0f)
                {
                    
                    if (Next != null)
                        Next.BurnIt();
                    if (Prev != null)
                        Prev.BurnIt();
                }
            }
            
        }
    }
}
