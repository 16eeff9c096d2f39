/*
 * Controls a dragon that is also a Ship. Each frame it idles, turns toward and swims to the
 * nearest live non-tower ship, or attacks it with fire and hand attacks in turn. FindNearesShip
 * picks the target. Update then runs a chain: death, rest after an attack (WaitForIdle), a running
 * hand attack (WaitForAttackHand), a running fire attack (WaitForAttack), approach when farther
 * than 8 units, else a new attack. cmd holds the animation state so triggers are set only on
 * change. Once the Ship is defeated, death effects play and the script disables itself.
 */
using UnityEngine;

public class Dragon_AI : MonoBehaviour
{
    public AudioSource DeathSound;
    public AudioSource FireAttack;
    private bool DIED;
    public Telegraph Attack;
    private bool switchattack;
    public ParticleSystem[] PFXfire;
    [SerializeField]
    private Light FireLight;
    public Ship MyShip;
    public Animator MyAnim;
    private float WaitForAttack;
    private float WaitForAttackHand;
    private bool attackedByHand;
    private float WaitForIdle;
    /// <summary>
    /// Animation state: 0 idle, 1 move, 2 fire attack, 3 turn left, 4 turn right, 5 hand attack;
    /// triggers are sent only when it changes.
    /// </summary>
    public int cmd;
    public Transform SplashHit;
    public float TimeToHit;
    private Ship NearestEnemyShip;
    /// <summary>
    /// Written only when a target is found, so it can keep an old value while NearestEnemyShip is
    /// null.
    /// </summary>
    private float NearestEnemyShip_dst;

    private void Start()
    {
        for (int i = 0; i < this.PFXfire.Length; i++)
        {
            this.PFXfire[i].enableEmission = false;
        }
        this.FireLight.gameObject.SetActive(false);
        this.MyAnim.SetTrigger("Idle");
        this.cmd = 0;
        Vector3 position = base.transform.position;
        // Fixes the dragon's height at -0.39 wherever it was placed.
        position.y = -0.39f;
        base.transform.position = position;
        this.MyShip = base.GetComponent<Ship>();
        this.MyShip.FracIndex = 500;
    }

    /// <summary>
    /// Scans Ship.ShipsArray for the closest ship on the XZ plane, skipping itself, defeated ships
    /// and towers. minDst shrinks to each closer hit, so the result is the nearest ship under the
    /// starting limit, or null if there is none; with limit 200 and ships at 150 and 90, the one at
    /// 90 wins.
    /// </summary>
    public void FindNearesShip(float minDst = 110f)
    {
        this.NearestEnemyShip = null;
        int shipCount = Ship.ShipsArray.Length;

        for (int i = 0; i < shipCount; i++)
        {
            if (Ship.ShipsArray[i].gameObject != base.gameObject)
            {
                Ship ship = Ship.ShipsArray[i];
                if (!ship.DEFEATED && !ship.IsTower)
                {
                    float num = H_math.FindDistance2D_opt(new Vector2(base.transform.position.x, base.transform.position.z), new Vector2(ship.transform.position.x, ship.transform.position.z));
                    if (num < minDst)
                    {
                        minDst = num;
                        this.NearestEnemyShip_dst = num;
                        this.NearestEnemyShip = ship;
                    }
                }
            }
        }
    }

    private void Update()
    {
        FindNearesShip(200f);

        // Previous DIED value, so the death effects run only on the frame the Ship first reports
        // DEFEATED.
        bool died = DIED;
        if (base.GetComponent<Ship>().DEFEATED)
        {
            this.DIED = true;
        }
        if (this.DIED != died && this.DIED)
        {
            this.DeathSound.Play();
            this.MyAnim.SetTrigger("Death");
            for (int i = 0; i < this.PFXfire.Length; i++)
            {
                this.PFXfire[i].enableEmission = false;
            }
            this.FireLight.gameObject.SetActive(false);
            this.FireAttack.Pause();
            // Disabling takes effect from the next frame; DIED being set keeps the rest of this
            // frame inert.
            base.enabled = false;
        }
        if (!this.DIED)
        {
            // With no target the dragon drops to idle once and then does nothing.
            if (this.NearestEnemyShip == null)
            {
                if (this.cmd != 0)
                {
                    this.cmd = 0;
                    this.MyAnim.SetTrigger("Idle");
                    return;
                }
            }
            else
            {
                // Rest after an attack: 1.5 drained at 3 per second lasts 0.5 seconds, during
                // which the dragon neither turns nor moves.
                if (this.WaitForIdle > 0)
                {
                    this.WaitForIdle -= 3f * Time.deltaTime;
                    return;
                }
                if (this.WaitForAttackHand > 0f)
                {
                    // The hit lands once, when the 4.5 countdown first drops below 3.1, about 1.4
                    // seconds in; the shake is doubled when the target is the player's ship.
                    if (!this.attackedByHand && this.WaitForAttackHand < 3.1f)
                    {
                        this.attackedByHand = true;
                        if (this.NearestEnemyShip != null && this.NearestEnemyShip.is_Me)
                        {
                            H_camera.ShakeOnce(120f);
                        }
                        else
                        {
                            H_camera.ShakeOnce(60f);
                        }
                        T_Core.MySelf.PutEpicWaterSplash(this.SplashHit.position, 1.2f);
                    }
                    this.WaitForAttackHand -= Time.deltaTime;
                    if (this.WaitForAttackHand <= 0f)
                    {
                        this.attackedByHand = false;
                        this.WaitForIdle = 1.5f;
                        this.WaitForAttackHand = 0f;
                        this.cmd = 0;
                    }
                    // Yaw is converted from degrees to radians, eased toward the enemy direction
                    // plus PI, and written back in degrees, so the dragon keeps facing the target
                    // during the attack.
                    float enemyAngle = H_math.GetAngle2D(base.transform.position.x, base.transform.position.z, this.NearestEnemyShip.transform.position.x, this.NearestEnemyShip.transform.position.z) + H_math.PI;
                    float shipAngle = base.transform.rotation.eulerAngles.y * 0.017453292f;
                    float interpolAngle = H_math.AngularInterpol_RAD_noTimeFactor(shipAngle, enemyAngle, 0.2f);
                    shipAngle += interpolAngle * 6f * Time.deltaTime;
                    base.transform.rotation = Quaternion.Euler(0f, shipAngle * 57.29578f, 0f);
                }
                else if (this.WaitForAttack > 0)
                {
                    float enemyAngle2 = H_math.GetAngle2D(base.transform.position.x, base.transform.position.z, this.NearestEnemyShip.transform.position.x, this.NearestEnemyShip.transform.position.z) + H_math.PI;
                    float shipAngle2 = base.transform.rotation.eulerAngles.y * 0.017453292f;
                    float interpolAngle2 = H_math.AngularInterpol_RAD_noTimeFactor(shipAngle2, enemyAngle2, 0.2f);
                    shipAngle2 += interpolAngle2 * 6f * Time.deltaTime;
                    base.transform.rotation = Quaternion.Euler(0f, shipAngle2 * 57.29578f, 0f);
                    for (int j = 0; j < this.PFXfire.Length; j++)
                    {
                        // Flames and light are on only while the countdown is between 1 and 3.98,
                        // that is from about 0.5 to 3.5 seconds into the 4.5-second attack.
                        this.PFXfire[j].enableEmission = (this.WaitForAttack > 1f && this.WaitForAttack < 3.98f);
                    }
                    // The argument runs from 0 at a countdown of 1 to about 3.14 at 3.98, so the
                    // range climbs to 3 near 2.49 and falls back to near 0.
                    this.FireLight.range = H_math.RADsin((this.WaitForAttack - 1f) * 1.055f) * 3f;
                    this.FireLight.gameObject.SetActive(this.WaitForAttack > 1f && this.WaitForAttack < 3.98f);
                    this.WaitForAttack -= Time.deltaTime;
                    if (this.WaitForAttack <= 0f)
                    {
                        this.WaitForIdle = 1.5f;
                        this.WaitForAttack = 0f;
                        this.cmd = 0;
                    }
                }
                else if (this.NearestEnemyShip_dst > 8f)
                {
                    float enemyAngle3 = H_math.GetAngle2D(base.transform.position.x, base.transform.position.z, this.NearestEnemyShip.transform.position.x, this.NearestEnemyShip.transform.position.z) + H_math.PI;
                    float shipAngle3 = base.transform.rotation.eulerAngles.y * 0.017453292f;
                    float interpolAngle3 = H_math.AngularInterpol_RAD_noTimeFactor(shipAngle3, enemyAngle3, 0.1f);
                    float interpolAngle4 = H_math.AngularInterpol_RAD_noTimeFactor(shipAngle3, enemyAngle3, 0.5f);
                    if (interpolAngle4 < 0f)
                    {
                        if (this.cmd != 3)
                        {
                            this.cmd = 3;
                            this.MyAnim.SetTrigger("MoveLeft");
                        }
                    }
                    else if (interpolAngle4 > 0f)
                    {
                        if (this.cmd != 4)
                        {
                            this.cmd = 4;
                            this.MyAnim.SetTrigger("MoveRight");
                        }
                    }
                    else if (this.cmd != 1)
                    {
                        this.cmd = 1;
                        this.MyAnim.SetTrigger("Move");
                    }
                    // Turning uses the gentler 0.1 factor at speed 7; the 0.5 value serves only to
                    // choose the animation.
                    shipAngle3 += interpolAngle3 * 7f * Time.deltaTime;
                    base.transform.rotation = Quaternion.Euler(0f, shipAngle3 * 57.29578f, 0f);
                    H_camera.ShakeRegular(3f);
                    base.transform.position += base.transform.forward * 0.8f * Time.deltaTime;
                }
                else
                {
                    // Toggled only when this branch starts an attack (running attacks and rest
                    // take earlier branches), so consecutive attacks alternate between fire and
                    // hand.
                    this.switchattack = !this.switchattack;
                    if (this.switchattack)
                    {
                        if (this.cmd != 2)
                        {
                            this.WaitForAttack = 4.5f;
                            this.NearestEnemyShip.FireOnShip = true;
                            this.cmd = 2;
                            this.FireAttack.Play();
                            this.MyAnim.SetTrigger("AttackFire");
                        }
                    }
                    else if (this.cmd != 5)
                    {
                        this.Attack.SetVisible(true);
                        this.WaitForAttackHand = 4.5f;
                        this.attackedByHand = false;
                        this.cmd = 5;
                        this.MyAnim.SetTrigger("AttackHand");
                    }
                }
                // A target defeated this frame is dropped, and the fire effects are cut at once
                // instead of waiting for the attack countdown.
                if (this.NearestEnemyShip.DEFEATED)
                {
                    this.NearestEnemyShip = null;
                    for (int k = 0; k < this.PFXfire.Length; k++)
                    {
                        this.PFXfire[k].enableEmission = false;
                    }
                    this.FireLight.gameObject.SetActive(false);
                    this.FireAttack.Pause();
                }
            }
        }
    }
}
