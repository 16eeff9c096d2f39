/*
 * Drives a kraken enemy built on a Ship. Its head rises from the water while an enemy ship is
 * near, and its twelve tentacles surface one at a time on a timer; every other one surfaces at a
 * spot predicted from the target's speed, where the Attack telegraph is shown. Awake hides the
 * head and tentacles below the water. Update eases each tentacle's local position toward a target
 * and sinks it again when it arrives. On death a sound plays once.
 */
using UnityEngine;

public class Octopus_kraken : MonoBehaviour {
    public AudioSource DeathSound;
    public AudioSource CrabSound;
    bool DIED = false;
    public Telegraph Attack;
    public Transform Head;
    public float TimeToHit = 1;
    /// <summary>
    /// Fixed at 12 entries, and Update reads 12 tentacles, so Laps must hold exactly 12.
    /// </summary>
    Vector3[] LapsOnWater  = new Vector3[12];
    Vector3[] LapsTarg     = new Vector3[12];
    float[]   LapsSped     = new float[12];
    Vector3[] LapsCurr     = new Vector3[12];

    float TargetY;


    public Ship Me;
    public GameObject[] Laps;
    int AttackWithLap = 0;


    void Awake()
    {
        for (int i=0;i<Laps.Length;i++)
        {
            Laps[i].GetComponent<Animation>().Play();
            Laps[i].GetComponent<Animation>()["Take 001"].speed = (Random.Range(0.11f, 0.18f));
            Laps[i].GetComponent<Animation>()["Take 001"].time = (Random.Range(0, Laps[i].GetComponent<Animation>()["Take 001"].length));
            Laps[i].GetComponent<Animation>()["Take 001"].wrapMode = WrapMode.Once;
            
            // The tentacle's surface position is kept as its raise target, then the tentacle is
            // sunk to y -1.9.
            LapsOnWater[i] = LapsCurr[i] = LapsTarg[i] = Laps[i].transform.localPosition;
            LapsCurr[i].y = LapsTarg[i].y = - 1.9f;
            Laps[i].transform.localPosition = LapsCurr[i];
            LapsSped[i] = 0;
        }

        Head.localPosition =  new Vector3(0, -0.8f, 0);
        TargetY =  -0.8f;
    }
    void Start()
    {
        Vector3 V = transform.position; V.y = 0;  transform.position = V;
        Me.FracIndex = 500;

        Attack.DmgStartAditionalFunc = () => { T_Core.MySelf.PutEpicWaterSplash(Attack.transform.position, UnityEngine.Random.Range(0.2f, 0.7f)); };

    }


	void Update () {

        bool wasDied = DIED;
        // DIED never resets, so the death sound plays only on the first defeated frame.
        if (Me.DEFEATED) DIED = true;

        if (DIED != wasDied && DIED)
            {
                DeathSound.Play();
                CrabSound.Stop();
            }



        for (int i=0;i<12;i++)
        {
            H_math.Fade(ref LapsCurr[i].x, LapsTarg[i].x, LapsSped[i]);
            H_math.Fade(ref LapsCurr[i].y, LapsTarg[i].y, LapsSped[i]);

            // A tentacle that has reached its target height is sent straight back down: even ones
            // slowly (0.02), odd ones faster (0.18).
            if (LapsCurr[i].y == LapsTarg[i].y)
            {
                LapsTarg[i].y = -1.9f;
                if (i % 2 == 0) LapsSped[i] = 0.02f; else LapsSped[i] = 0.18f;
            }


            H_math.Fade(ref LapsCurr[i].z, LapsTarg[i].z, LapsSped[i]);


            Laps[i].transform.localPosition = LapsCurr[i];
        }











        Me.FindNearesShip(false);

        // With no target, or once defeated, the head sinks, the kraken cannot be targeted and
        // every tentacle goes under.
        if (Me.NearestEnemyShip == null || Me.DEFEATED)
        {
            H_math.Fade(ref TargetY, -0.8f, 0.35f);

            Me.canBeTargeted = false;

            for (int i = 0; i < 12; i++)
            {
                LapsSped[i] = 0.16f; LapsTarg[i].y = -1.9f;
            }
        }
        else
        {
            H_math.Fade(ref TargetY, 0, 0.3f);
            Me.canBeTargeted = true;








            TimeToHit -= Time.deltaTime;
            if (TimeToHit < 0)
            {
                // The integer overload excludes the maximum, so this is always 3 seconds.
                TimeToHit = UnityEngine.Random.Range(3, 4);




                LapsTarg[AttackWithLap] = LapsOnWater[AttackWithLap];
                if (AttackWithLap%2==0)    LapsSped[AttackWithLap] = 0.25f;
                else
                {
                    LapsSped[AttackWithLap] = 0.5f;

                    // Leads the target by 3.2 times its velocity plus up to 0.35 of jitter: a ship
                    // at (10, 0, 5) moving at (1, 0, 0) gives a point near (13.2, 0, 5).
                    Attack.transform.position = new Vector3(Me.NearestEnemyShip.transform.position.x + Random.Range(-0.35f, 0.35f), 0, Me.NearestEnemyShip.transform.position.z + Random.Range(-0.35f, 0.35f)) + Me.NearestEnemyShip.GetComponent<Rigidbody>().velocity * 3.2f;
                    Attack.SetVisible(true);
                    // The tentacle jumps sideways to the strike spot and only rises there.
                    LapsCurr[AttackWithLap].x = LapsTarg[AttackWithLap].x = Attack.transform.localPosition.x;
                    LapsCurr[AttackWithLap].z = LapsTarg[AttackWithLap].z = Attack.transform.localPosition.z;

                }




                Vector3 V = Attack.transform.position; V.y = 0; Attack.transform.position = V;


                AttackWithLap++;
                // Tentacles take turns in order from 0 to 11, then repeat.
                if (AttackWithLap == 12) AttackWithLap = 0;
            }







        }






        Vector3 v = Head.localPosition;
        H_math.Flow(ref v.y, TargetY, 9, 10);
        Head.localPosition = v;




    }
}
