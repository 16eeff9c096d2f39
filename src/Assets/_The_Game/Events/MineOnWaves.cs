/*
 * A floating mine. After 0.8 seconds, and then every 1.2 seconds, it checks every object tagged
 * Ship and explodes on the first one closer than 0.45, which damages that ship, shakes the camera
 * and destroys the mine. Unless Immortal, the mine also removes itself after 60 seconds.
 */
using UnityEngine;

public class MineOnWaves : MonoBehaviour
{

    public bool Immortal;

    /// <summary>
    /// This ship is skipped by the explosion check for the first 10 seconds and is set to null
    /// after that.
    /// </summary>
    public GameObject MyMine;

    float ExploionCheck = 10f;
    public float ItPower = 1f;
    
    float HitMyselfAfter10seconds = 10f;
    float Lifetime = 60f;

    void Awake()
    {
        ExploionCheck = 0.8f;
        HitMyselfAfter10seconds = 10f;

        Update();
    }

    void Update()
    {
        if (HitMyselfAfter10seconds > 0)
        {
            HitMyselfAfter10seconds -= Time.deltaTime;

            if (HitMyselfAfter10seconds < 0)
                MyMine = null;
        }


        ExploionCheck -= Time.deltaTime;

        if (ExploionCheck < 0f)
        {
            ExploionCheck = 1.2f;

            GameObject[] all_ship = GameObject.FindGameObjectsWithTag("Ship");
            for (int s = 0; s < all_ship.Length; s++)
            {
                if (all_ship[s] != MyMine && H_math.FindDistance3D_opt(all_ship[s].transform.position, transform.position) < 0.45f)
                {
                    Ship ThisShip = all_ship[s].GetComponent<Ship>();

                    T_Core.MySelf.PutEpicWaterSplash(transform.position,1.2f);
                    // Damage scales with ItPower; at 1.5 the three values are 225, 30 and 75.
                    ThisShip.DamageShip(Mathf.RoundToInt(150 * ItPower), Mathf.RoundToInt(20 * ItPower), Mathf.RoundToInt(50 * ItPower), 0, true);

                    if (ThisShip.is_Me)
                        H_camera.ShakeOnce(10);
                    else
                        H_camera.ShakeOnce(3);

                    DestroyImmediate(gameObject);

                    break;
                }
            }
        }

        if (!Immortal)
        {
            Lifetime -= Time.deltaTime;

            if (Lifetime < 0)
            {
                DestroyImmediate(gameObject);
            }
        }        
    }
    
}
