/*
 * On Start, it sets 9 HP, a random uniform scale and a random yaw. Update plays hit effects,
 * destroys the object when HP runs out, and counts the player-damage timer down to zero.
 */
using UnityEngine;

public class FoliageDestr : MonoBehaviour
{
    public float HP;
    public float DamageItFromPlayer;
    public H_FX HitIt;
    public H_FX HitIt2;

    void Start ()
    {
        HP = 9;
        float sss = UnityEngine.Random.Range(0.2f, 0.27f);
        transform.localScale = new Vector3(sss, sss, sss);
        transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360.0f), 0);
    }
	
	void Update ()
    {
        // Exact equality holds only on the frame the value was just set to 0.5, because the
        // countdown below moves it off at once.
        if (DamageItFromPlayer == 0.5f)
        {
            HitIt.PlayFX(0.12f);
            HitIt2.PlayFX(0.07f);
        }

        if (HP <= 0)
        {
            // Detaching the effects lets them outlive the foliage for 2 seconds.
            HitIt.transform.parent = null;
            HitIt2.transform.parent = null;
            Destroy(HitIt.gameObject, 2f);
            Destroy(HitIt2.gameObject, 2f);
            Destroy(gameObject);
        }

        DamageItFromPlayer -= Time.deltaTime;
        if (DamageItFromPlayer <= 0)
            DamageItFromPlayer = 0;
    }
}
