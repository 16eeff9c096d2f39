/*
 * Animates map scenery lights: lampada sways and flickers, LightHouse hides its renderers when the
 * camera is far, and LightOnlyNight enables its Light only at night.
 */
using UnityEngine;
using System.Threading;

public class lampada : MonoBehaviour
{
    public bool LocalRot = true;
    float rot1, rot2;
    public Light Lamp;
    public Color BaseColor;
    public float TargLight, CurrLight;
    public float LightChangeSpeed;

    void Awake()
    {
    }

    void Update()
    {
        // rot2 advances at 70% of rot1's rate, so the cosines sway out of step, by up to 4 and 5
        // degrees.
        rot1 += 300 * Time.deltaTime;
        if (rot1 > 360) rot1 -= 360;
        rot2 += 300 * Time.deltaTime * 0.7f;
        if (rot2 > 360) rot2 -= 360;
        if (LocalRot)
            transform.localRotation = Quaternion.Euler(75.323f + H_math.GRADcos(rot1) * 4, -210.67f + H_math.GRADcos(rot2) * 5, 10.29f);
        else transform.localRotation = Quaternion.Euler(H_math.GRADcos(rot1) * 4, H_math.GRADcos(rot2) * 5, 17);

        LightChangeSpeed += Time.deltaTime;
        if (LightChangeSpeed > 0.3f)
        {
            // The timer restarts between -0.1 and 0.1, so a new brightness target comes every 0.2
            // to 0.4 seconds.
            TargLight = UnityEngine.Random.Range(0.4f, 1);
            LightChangeSpeed = UnityEngine.Random.Range(-0.1f, 0.1f);
        }
        H_math.Flow(ref CurrLight, TargLight, 1f, 2f, false);
        Lamp.color = BaseColor * CurrLight;
    }
}

public class LightHouse : MonoBehaviour
{
    bool IAmVisible = true;
    Vector3 LightCoord;

    void Start()
    {
        LightCoord = transform.position;
    }

    void Update()
    {
        // Distance is |dx| + |dz| on the ground plane, measured from the position cached in Start.
        bool ich = (Mathf.Abs(LightCoord.x - H_camera.CurCamera.transform.position.x) + Mathf.Abs(LightCoord.z - H_camera.CurCamera.transform.position.z) < 105);
        if (ich != IAmVisible)
        {
            IAmVisible = ich;
            transform.GetChild(0).GetComponent<Renderer>().enabled = IAmVisible;
            gameObject.GetComponent<Renderer>().enabled = IAmVisible;
        };
    }
}

public class LightOnlyNight : MonoBehaviour
{
    Light My;
    float Timer = 10;

    void Start()
    {
        My = GetComponent<Light>();
    }

    void Update()
    {
        Timer += Time.deltaTime * 5;
        if (Timer > 10)
        {
            // The int Range gives 0, 1 or 2, so checks come 2, 1.8 or 1.6 seconds apart; the
            // initial 10 makes the first frame check at once.
            Timer = UnityEngine.Random.Range(0, 3);
            My.enabled = SavesManager.Profile.map.IsNightTime();
        };
    }
}
