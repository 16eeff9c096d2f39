/*
 * Animates a multi-segment creature built from sibling parts under one parent. Every part spins
 * around its local Z axis at a steady rate, and the spin angle is split into phases. Tail parts
 * only swap meshes per phase. Once per turn, the head finds the nearest enemy of its Ship and
 * shifts the body so each of the first three siblings takes the pose and position of the next one.
 * It then moves itself 2.5 units along a heading eased toward that enemy. When the ship is
 * defeated, the head instead sinks and finally destroys the segments and HeadTech.
 */
using UnityEngine;

public class UNICORN_part : MonoBehaviour
{
    public int Phase = 0; // фаза волнового алгоритма

    public float RotX = 0f; // фиксированный угол поворота вокруг оси X (рандом при старте игры)

    public float RotOnEnemRAD = 0f; // последний направляющий угол в СК ?OXZ (разворота на противника по горизонтали)

    public float RotOnEnemGRAD = 0f; // последний направляющий угол в СК ?OXZ (разворота на противника по горизонтали)

    /// <summary>
    /// Update advances this by 140 degrees per second and keeps it in [0, 360). Starting at 180
    /// puts the first frame straight into phase 2.
    /// </summary>
    public float Rot = 180f; // угол поворота вокруг оси Z

    public bool its_Head = false; // этот модуль - головной?
    public bool its_Hwist = false; // этот модуль - хвост?

    public AudioSource Death;

    public Ship MyShip; // ссылка на кораблик

    public Mesh HEAD; // меш модля-головы
    public Mesh HEADHALF; // меш модля-головы
    public Mesh BACK; // меш модля-части туловища
    public Mesh CASE; // меш полного футляра для тела змея
    public Mesh HALFBACK; // меш половиночки футляра для тела змея

    /// <summary>
    /// The head moves and turns this together with itself in phase 2 and destroys it with the
    /// segments. It is read there without a null check.
    /// </summary>
    public Transform HeadTech;

    /// <summary>
    /// Only the head sets these in Start, from the parent's children 0 to 3. Other parts leave them
    /// null and never read them.
    /// </summary>
    private UNICORN_part part_0;
    private UNICORN_part part_1;
    private UNICORN_part part_2;
    private UNICORN_part part_3;

    void Awake()
    {
        Phase = 0; // начальная фаза отсчета

        RotX = Random.Range(-20f, 20f); // случайный наклон вветх/вниз
        // Every part's Awake writes the same y to the shared parent, so the parent ends at y =
        // -0.38 whichever part runs first.
        Vector3 pos = transform.parent.position;
        pos.y = -0.38f;
        transform.parent.position = pos;
    }

    void Start()
    {
        if (its_Head)
        {
            // Expects the parent to have at least four children carrying UNICORN_part. Their
            // sibling order defines the chain part_0 to part_3.
            part_0 = transform.parent.GetChild(0).GetComponent<UNICORN_part>();
            part_1 = transform.parent.GetChild(1).GetComponent<UNICORN_part>();
            part_2 = transform.parent.GetChild(2).GetComponent<UNICORN_part>();
            part_3 = transform.parent.GetChild(3).GetComponent<UNICORN_part>();
        }

        if (its_Head)
        {
            MyShip.FracIndex = 500; // метка меша
        }
    }

    void Update()
    {
        // At 140 degrees per second one full turn takes about 2.57 s, and the head's phase-2 step
        // runs once per turn.
        float StepRot = 140f * Time.deltaTime;
        Rot = Rot + StepRot;

        int mNextPhase = 0;

        // Rot below 180 is phase 1, and 180 up to 360 is phase 2. On reaching 360 the angle wraps
        // and mNextPhase stays 0, so phase 0 lasts a single frame per turn. For example, 359 + 2.8
        // = 361.8 wraps to 1.8 with phase 0, and the next frame gives phase 1.
        if (Rot < 180f)
            mNextPhase = 1;
        else if (Rot < 360f)
            mNextPhase = 2;
        else if (Rot >= 360f)
            Rot -= 360f;

        // Applied every frame to every part: tilt RotX around X, heading RotOnEnemGRAD around Y
        // and the negated spin Rot around Z.
        transform.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, -Rot);

        if (its_Head) // головной модуль
        {
            // Mesh and movement work happens only on the frame the phase changes, not every frame.
            if (Phase != mNextPhase) //если началась новая итерация отсчета
            {
                Phase = mNextPhase;

                if (Phase == 0)
                {
                    gameObject.GetComponent<MeshFilter>().mesh = HEAD;
                }
                else if (Phase == 1)
                {
                    gameObject.GetComponent<MeshFilter>().mesh = HEADHALF;
                }
                else if (Phase == 2)
                {
                    // Шаг 0
                    MyShip.FindNearesShip(false, 1500f, false, false);
                    // Read after FindNearesShip runs. Without an enemy the head makes no step and
                    // only sets its mesh back to HEAD.
                    if (MyShip.NearestEnemyShip)
                    {
                        // Shifts the body one slot toward part_3. Each of part_0 to part_2 copies
                        // the next sibling's angles, rebuilds its rotation with its own Rot, and
                        // below takes that sibling's world position. The order 0←1, 1←2, 2←3
                        // matters: reversed, every part would end with part_3's values. part_3
                        // itself is not changed here.
                        part_0.RotOnEnemGRAD = part_1.RotOnEnemGRAD;
                        part_0.RotOnEnemRAD = part_1.RotOnEnemRAD;
                        part_0.RotX = part_1.RotX;
                        part_0.transform.localRotation = Quaternion.Euler(part_0.RotX, part_0.RotOnEnemGRAD, -part_0.Rot);

                        part_1.RotOnEnemGRAD = part_2.RotOnEnemGRAD;
                        part_1.RotOnEnemRAD = part_2.RotOnEnemRAD;
                        part_1.RotX = part_2.RotX;
                        part_1.transform.localRotation = Quaternion.Euler(part_1.RotX, part_1.RotOnEnemGRAD, -part_1.Rot);

                        part_2.RotOnEnemGRAD = part_3.RotOnEnemGRAD;
                        part_2.RotOnEnemRAD = part_3.RotOnEnemRAD;
                        part_2.RotX = part_3.RotX;
                        part_2.transform.localRotation = Quaternion.Euler(part_2.RotX, part_2.RotOnEnemGRAD, -part_2.Rot);

                        part_0.transform.position = part_1.transform.position;
                        part_1.transform.position = part_2.transform.position;
                        part_2.transform.position = part_3.transform.position;




                        // The head picks a new random tilt each turn.
                        RotX = Random.Range(-20f, 20f); // случайный наклон вветх/вниз

                        // This offset is added to the bearing toward the enemy. It is H_math.PI05
                        // with up to ±0.4 of random spread, or exactly 1 while
                        // Explore.AbordageMode is set.
                        float RotPihodDelt = H_math.PI05 + Random.Range(-0.4f, 0.4f); // угол "прихода" ко врагу
                        if (Explore.AbordageMode)
                        {
                            RotPihodDelt = 1f;
                        }

                        // When defeated, each turn the head and HeadTech drift 2.5 units sideways
                        // and sink 0.36 along y, with extra drops further down.
                        if (MyShip.DEFEATED)
                        {
                            // The death sound plays only while the head is still above y -0.4, so
                            // only on the early sinking steps.
                            if (transform.position.y > -0.4f)
                            {
                                Death.Play();
                            }

                            transform.position = transform.position - new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.5f, 0.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);
                            HeadTech.position = HeadTech.position - new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.5f, 0.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);

                            // Below -2.1 an extra 5.36 drop speeds the sinking. From y -2.0, one
                            // turn reaches -2.36 and then -7.72. Later turns give -13.44, -19.16
                            // and then -24.88, which passes -20.1 and destroys the parts.
                            if (transform.position.y < -2.1f) 
                            {
                                transform.position = transform.position - new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.2f, 5.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.2f);
                                HeadTech.position = HeadTech.position - new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.2f, 5.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.2f);
                            }
                            if (transform.position.y < -20.1f)
                            {
                                // Destroy takes effect at the end of the frame, so the steering
                                // lines below still run this frame with HeadTech and the parts in
                                // place.
                                Destroy(part_0.gameObject);
                                Destroy(part_1.gameObject);
                                Destroy(part_2.gameObject);
                                Destroy(part_3.gameObject);
                                Destroy(HeadTech.gameObject);
                            }

                            // Target heading is the XZ-plane bearing from the ship to the enemy
                            // plus the approach offset.
                            float RequestRot = H_math.GetAngle2D(MyShip.transform.position.x, MyShip.transform.position.z, MyShip.NearestEnemyShip.transform.position.x, MyShip.NearestEnemyShip.transform.position.z) + RotPihodDelt;

                            // разворот на препятствие, с учетом AntiOsciZ
                            float DeltaRotInioOsciZ = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, RequestRot, 0.34906584f);
                            float DeltaRotInioOsciY = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, RequestRot, 0.2617994f);
                            float DeltaRotInioOsciX = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, RequestRot, 0.17453292f);
                            // Three interpolation deltas toward RequestRot with different factors
                            // are summed, and the defeated branch applies the whole sum at once.
                            RotOnEnemRAD += DeltaRotInioOsciZ + DeltaRotInioOsciY + DeltaRotInioOsciX;
                            // 57.29578 is 180/π, turning the radian heading into the degrees
                            // Quaternion.Euler expects.
                            RotOnEnemGRAD = RotOnEnemRAD * 57.295780f;
                            transform.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, -Rot);

                            // HeadTech gets the same tilt and heading but no Z spin.
                            HeadTech.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, 0f);
                        }
                        else
                        {
                            float RequestRot = H_math.GetAngle2D(MyShip.transform.position.x, MyShip.transform.position.z, MyShip.NearestEnemyShip.transform.position.x, MyShip.NearestEnemyShip.transform.position.z) + RotPihodDelt;

                            // разворот на препятствие, с учетом AntiOsciZ
                            float DeltaRotInioOsciZ = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, RequestRot, 0.34906584f);
                            float DeltaRotInioOsciY = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, RequestRot, 0.2617994f);
                            float DeltaRotInioOsciX = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, RequestRot, 0.17453292f);
                            // Half the turn is applied before moving and half after, so the step
                            // follows the midpoint heading and the path bends. The total turn
                            // equals that of the defeated branch.
                            RotOnEnemRAD += (DeltaRotInioOsciZ + DeltaRotInioOsciY + DeltaRotInioOsciX) * 0.5f;
                            RotOnEnemGRAD = RotOnEnemRAD * 57.295780f;

                            // Subtracting this vector moves x by +2.5·GRADcos(heading) and z by
                            // −2.5·GRADsin(heading), with no vertical change while the ship is
                            // alive.
                            transform.position = transform.position - new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.5f, 0f, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);
                            HeadTech.position = HeadTech.position - new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.5f, 0f, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);

                            RotOnEnemRAD += (DeltaRotInioOsciZ + DeltaRotInioOsciY + DeltaRotInioOsciX) * 0.5f;
                            RotOnEnemGRAD = RotOnEnemRAD * 57.295780f;

                            transform.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, -Rot);

                            HeadTech.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, 0f);
                        }







                        // The splash at the ship's shoot target with child index 5 appears only
                        // while the ship is not defeated.
                        if (!MyShip.DEFEATED)
                        {
                            T_Core.MySelf.PutEpicWaterSplash(MyShip.MyShootTargets.GetChild(5).position, 0.3f);
                        }
                    }

                    // Whatever happened in phase 2, the head ends the turn showing the HEAD mesh.
                    gameObject.GetComponent<MeshFilter>().mesh = HEAD;
                }
            }
        }
        else if (its_Hwist)
        {
            // The tail shows HALFBACK in phases 0 and 2 and BACK in phase 1. Parts that are
            // neither head nor tail only rotate.
            if (Phase != mNextPhase) //если началась новая итерация отсчета
            {
                Phase = mNextPhase;

                if (Phase == 0)
                {
                    gameObject.GetComponent<MeshFilter>().mesh = HALFBACK;
                }
                else if (Phase == 1)
                {
                    gameObject.GetComponent<MeshFilter>().mesh = BACK;
                }
                else if (Phase == 2)
                {
                    gameObject.GetComponent<MeshFilter>().mesh = HALFBACK;
                }
            }
        }
    }
}
