/*
 * Drops a meteor 3 units per second on every axis. The first frame y reaches 0, it stops emission
 * and spawns a splash, plus a boom with 19% chance (81–99 of 0–99).
 */
using UnityEngine;

public class MeteorProc : MonoBehaviour
{
    bool Fallen;

    void Update()
    {
        transform.position -= new Vector3(3f, 3f, 3f) * Time.deltaTime;

        if (transform.position.y <= 0f && !Fallen)
        {
            Fallen = true;
            GetComponent<ParticleSystem>().enableEmission = false;

            if (Random.Range(0, 100) > 80)
            {
                T_Core.MySelf.PutEpicBoom(transform.position);
            }
            T_Core.MySelf.PutEpicWaterSplash(transform.position, 1.2f);
        }
    }
}
