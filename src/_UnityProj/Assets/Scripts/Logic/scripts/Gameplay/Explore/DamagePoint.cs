/*
 * Detects weapon hits by line-casting on each physics step from this transform's previous position
 * to its current one, so fast swings are still caught between steps. Only the first collider on
 * that segment counts. Enemy blades (MySword false) damage the player, and the player's blade
 * damages foliage and non-allied skeletons.
 */
using UnityEngine;

public class DamagePoint : MonoBehaviour
{
    public bool MySword = true;


    Vector3 WasPos;

    void OnEnable()
    {
        // Reset on enable, so the first sweep starts here and not from where the object was last
        // disabled.
        WasPos = transform.position;
    }

    void FixedUpdate()
    {
        RaycastHit ray;
        if (Physics.Linecast(WasPos , transform.position, out ray))
        {          
            if(!MySword && ray.collider.gameObject == Explore.Singletone.Personague.gameObject)
            {
                Explore.Singletone.DamagePlayer(Random.Range(10f, 20f), true);
            }

            if (MySword && ray.collider.GetComponent<FoliageDestr>() != null)
            {
                // DamageItFromPlayer gates hits: damage applies only while it is 0 and sets it to
                // 0.5, so further sweeps don't stack damage while it stays non-zero.
                if (ray.collider.GetComponent<FoliageDestr>().DamageItFromPlayer == 0)
                {
                    ray.collider.GetComponent<FoliageDestr>().DamageItFromPlayer = 0.5f;
                    ray.collider.GetComponent<FoliageDestr>().HP -= Random.Range(10f, 20f);
                    H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[Random.Range(15, 19)], transform.position, 0.9f, 0.1f, 0.8f);
                }
            }

            if (MySword && ray.collider.GetComponent<Skeleton>() != null)
            {
                if(!ray.collider.GetComponent<Skeleton>().Allay && ray.collider.GetComponent < Skeleton>().DamageItFromPlayer ==0)
                {
                    ray.collider.GetComponent<Skeleton>().DamageItFromPlayer = 0.5f;
                    // Int Random.Range excludes its maximum; for example, min 5 and max 10 give
                    // 15–19, plus 7 with the physDPSLow totem buff.
                    int Damage = 10+ Random.Range(ConfigPanel.__AbordDamage_min, ConfigPanel.__AbordDamage_max);
                    if (SavesManager.Profile.totemBuffs[(int)SaveDataProfile.TotemBuff.physDPSLow].Get() > 0) { Damage += 7; }
                    ray.collider.GetComponent<Skeleton>().DamageIt(Damage, false,
                                                                true, Explore.Singletone.Personague,
                                                                true);
                }
            }
        }
        // Updated whether or not something was hit, so each segment covers exactly one step.
        WasPos = transform.position;
    }
}
