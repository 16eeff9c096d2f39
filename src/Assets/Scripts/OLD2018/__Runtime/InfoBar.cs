/*
 * Updates the ship status bar on each physics step with a pulsing auto-fight alert and three
 * health sliders with text read-outs. Awake publishes the instance through the static Singleton.
 * When the player's ship exists, its hull, sail and crew health are clamped to the range 0 to
 * maximum before being shown.
 */
using UnityEngine;
using UnityEngine.UI;


public class InfoBar : MonoBehaviour
{
    public Image AlertAutoFight;
    /// <summary>
    /// Alert phase: zero means idle, and any nonzero value advances by 20 per second until it
    /// passes 35, then resets.
    /// </summary>
    public float AlertAF;


    public static InfoBar Singleton;
    public GameObject MyInfoBar;
    public Slider HP_case;
    public Slider HP_paru;
    public Slider HP_team;

    public Text out_HP_paru;
    public Text out_HP_abor;
    public Text out_HP_case;



    private void Awake()
    {
        Singleton = this;
    }

    private void FixedUpdate()
    {
        if (AlertAF != 0)
        {
            AlertAF += 20 * Time.deltaTime;

            if (!AlertAutoFight.gameObject.activeSelf)                
                AlertAutoFight.gameObject.SetActive(true);

            Events.FightBAR_shadowAlpha = 0;
            // Alpha is half the RADcos value plus one half, so a result from -1 to 1 becomes 0 to
            // 1.
            AlertAutoFight.color = new Color(1, 0.27f, 0, H_math.RADcos(AlertAF) * 0.5f + 0.5f);
            if (AlertAF > 35)
            {
                AlertAF = 0;
                AlertAutoFight.gameObject.SetActive(false);
            }
        }

        {
            if(T_Core.MyShip != null)
            {
                Ship ship = T_Core.MyShip;
                float szich = ship.case_HP.Get();
                float szitm = ship.team_HP.Get();
                float szitp = ship.parus_HP.Get();

                float szpch = ship.Max_HP_case.Get();
                float szptm = ship.Max_HP_team.Get();
                float szptp = ship.Max_HP_parus.Get();

                // Hull and sail values are clamped down and also saved at CaseIndex - 1, so
                // CaseIndex must start at 1.
                if (szich > szpch)
                {
                    ship.case_HP.Set((int)szpch);
                    szich = szpch;
                    SavesManager.Profile.shipCaseHP[ship.CaseIndex-1].Set ((int)szpch);
                }
                if (szitp > szptp)
                {
                    ship.parus_HP.Set((int)szptp);
                    szitp = szptp;
                    SavesManager.Profile.shipSailsHP[ship.CaseIndex - 1].Set((int)szptp);
                }
                // Crew overflow is clamped on the ship only and is not written to the profile.
                if (szitm > szptm)
                {
                    ship.team_HP.Set((int)szptm);
                    szitm = szptm;
                }

                if (szich < 0)
                {
                    ship.case_HP.Set(0);
                    szich = 0;
                }
                if (szitp < 0)
                {
                    ship.parus_HP.Set(0);
                    szitp = 0;
                }
                if (szitm < 0)
                {
                    ship.team_HP.Set(0);
                    szitm = 0;
                }

                // Adding 0.01 stops a zero maximum from dividing by zero, so 50 of 100 gives about
                // 0.49995.
                HP_case.value = szich / (szpch + 0.01f);
                HP_paru.value = szitp / (szptp + 0.01f);
                // With a crew maximum of 20 or less, the slider shows a fixed 3 over the maximum,
                // so a maximum of 10 gives about 0.3.
                if (szptm > 20)
                    HP_team.value = szitm / (szptm + 0.01f);
                else
                    HP_team.value = 3 / (szptm + 0.01f);

                // Each label shows the current and maximum values as truncated integers with
                // spaces between them.
                out_HP_paru.text = ((int)(szitp)).ToString() + "      " + ((int)(szptp)).ToString();
                out_HP_abor.text = ((int)(szitm)).ToString() + "      " + ((int)(szptm)).ToString();
                out_HP_case.text = ((int)(szich)).ToString() + "      " + ((int)(szpch)).ToString();
            }
        }
    }
}
