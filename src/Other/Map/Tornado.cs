/*
 * Tornado moves along a circle of radius globalDistance around the map origin, shifted by
 * NewGlobalMap.OFFSET, and is shown only while the player's ship is close. While it is shown and
 * the global map is closed, it flashes random lights and damages nearby ships every 0.4 s. Outside
 * boarding and explore modes the damage hits more stats. SetEnabled switches the sound, the first
 * two child renderers and the particle systems on the other children together. The static
 * isDisabledTornado hides every tornado on its next physics step.
 */
using UnityEngine;
public class Tornado : MonoBehaviour {

    public bool showed = false;

    public AudioSource Mysound;
    public float globalRootation;
    public float globalDistance;
    public bool Backward;
    public static bool isDisabledTornado = false;
    private float timer = 0.5f;
    private float fracDmg = 0;
    private void Start() {
        // Starts at a random angle on the circle, so separate tornadoes do not begin at the same
        // spot.
        globalRootation = Random.Range(0, H_math.PI2);
        Mysound.Stop();
    }
    void FixedUpdate() {
        if (!NewGlobalMap.MapShowed) {
            if (showed) {
                // After each light flash, the next one is scheduled 0.1 to 1 s later.
                timer -= Time.fixedDeltaTime;
                if (timer <= 0) {
                    H_light.PutLight(transform.position + new Vector3(Random.Range(-3, 3), Random.Range(2, 7), Random.Range(-3, 3)), 20 /*Size*/, Random.Range(2.0f, 8), H_light.colorTornado);
                    timer = Random.Range(0.1f, 1.0f);
                }
                // Accumulates physics time; each time it passes 0.4 s it resets and one damage
                // tick runs.
                fracDmg += Time.fixedDeltaTime;
                if (fracDmg > 0.4f) {
                    fracDmg = 0;
                    int max = Ship.ShipsArray.Length;
                    if (!Explore.AbordageMode && !Explore.ExploreMode) {
                        for (int i = 0; i < max; i++) {
                            Ship s = Ship.ShipsArray[i];
                            // Thresholds are squared distances: 50 is about 7.07 units and 30
                            // about 5.48. A ship inside the inner radius therefore gets both calls
                            // in the same tick. Random.Range(0, 100) on ints returns 0 to 99, so
                            // the fifth argument is true for 91 to 99, 9 rolls in 100.
                            if ((s.transform.position - transform.position).sqrMagnitude < 50) { s.DamageShip(3, 20, 7, 0, (Random.Range(0, 100) > 90), false); }
                            if ((s.transform.position - transform.position).sqrMagnitude < 30) { s.DamageShip(30, 5, 15, 0, false, false); }//дополнительный урон вблизи центра
                        }
                    } else {
                        for (int i = 0; i < max; i++) {
                            Ship s = Ship.ShipsArray[i];
                            // In boarding or explore mode only the second damage argument is
                            // nonzero.
                            if ((s.transform.position - transform.position).sqrMagnitude < 50) { s.DamageShip(0, 20, 0, 0, (Random.Range(0, 100) > 90), false); }
                            if ((s.transform.position - transform.position).sqrMagnitude < 30) { s.DamageShip(0, 5, 0, 0, false, false); }
                        }
                    }
                }
            }
            if (T_Core.MyShip != null) {
                var sqrMagnitude = (T_Core.MyShip.transform.position - transform.position).sqrMagnitude;
                // 3500 is a squared distance of about 59.2 units. At exactly 3500 neither branch
                // fires, so the current state is kept.
                if (!showed && sqrMagnitude < 3500 && !isDisabledTornado) {
                    SetEnabled(true);
                }
                else if (showed) {
                    if (sqrMagnitude > 3500 || isDisabledTornado) {
                        SetEnabled(false);
                    }
                }
            }
        }
        if (Backward) {
            // The angle changes by 0.002 radians per second, in the direction set by Backward.
            globalRootation -= 0.002f * Time.fixedDeltaTime;
        }
        else {
            globalRootation += 0.002f * Time.fixedDeltaTime;
        }
        // Wraps the angle back into 0 to H_math.PI2 after each step.
        if (globalRootation > H_math.PI2) {
            globalRootation -= H_math.PI2;
        }
        if (globalRootation < 0) {
            globalRootation += H_math.PI2;
        }
        // Position is recomputed on every physics step, even while the global map is shown.
        transform.position = new Vector3(Mathf.Sin(globalRootation) * globalDistance, 0, Mathf.Cos(globalRootation) * globalDistance) - NewGlobalMap.OFFSET;
    }
    private void SetEnabled(bool isEnabled) {
        showed = isEnabled;
        if (isEnabled) { Mysound.Play(); } else { Mysound.Stop(); }
        // Children 0 and 1 must carry a Renderer. Children from index 2 that have no
        // ParticleSystem are skipped.
        transform.GetChild(0).GetComponent<Renderer>().enabled = isEnabled;
        transform.GetChild(1).GetComponent<Renderer>().enabled = isEnabled;
        for (int i = 2; i < transform.childCount; i++) {
            var part = transform.GetChild(i).GetComponent<ParticleSystem>();
            if (part == null) continue;
            var emission = part.emission;
            emission.enabled = isEnabled;
            if (isEnabled) {
                part.Play(true);
            }
            else {
                part.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            }
        }
    }
}
