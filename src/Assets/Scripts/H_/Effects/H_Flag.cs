/*
 * Animates a flag by cycling through shared meshes in T_Core.MySelf.Anim and picks its picture by
 * shifting the texture offset within a flag atlas. Awake may take the index from Events and starts
 * from a random frame. Start assigns that first mesh. Update turns the flag toward the wind
 * direction, or toward an angle derived from position on the global map, and advances the mesh
 * frame every 0.04 seconds.
 */
using UnityEngine;

public class H_Flag : MonoBehaviour
{
    int frm;
    float frmcnt;
    MeshFilter MyMesh;
    public int FlagIndex;
    public bool AutoSet = true;

    public void SetFlag(int index)
    {
        // Indices -1 and -2 both show flag 0.
        if (index == -1 || index == -2) // Модификации
        {
            index = 0;
        }

        FlagIndex = index;

        if (FlagIndex < 32) // флаги 8х4
        {
            Renderer R = GetComponent<Renderer>();
            R.material = T_Core.MySelf.Ship_Flags_Mtrl[0];
            // Example: index 10 gives column 2 and row 1, so the offset is (0.252, -1.753).
            R.material.SetTextureOffset("_MainTex", new Vector2(FlagIndex % 8 * 0.125f + 0.002f, -1.503f - FlagIndex / 8 * 0.25f));
        }
        else // флаги 4х8
        {
            Renderer R = GetComponent<Renderer>();
            R.material = T_Core.MySelf.Ship_Flags_Mtrl[1];
            int newindex = index - 32;

            // Example: index 37 gives newindex 5, column 1 and row 1, so the offset is (0.252,
            // -4.503).
            Vector2 v = new Vector2(newindex % 4 * 0.25f + 0.002f, -4.003f - (newindex / 4) * 0.5f);
            R.material.SetTextureOffset("_MainTex", v);
        }
    }

    void Awake()
    {
        MyMesh = GetComponent<MeshFilter>();

        if (AutoSet)
        {
            if (Events.Singletone != null)
            {
                FlagIndex = Events.InTownFortFraction;
            }
            else
            {
                FlagIndex = 0;
            }
        }

        if (FlagIndex == -1 || FlagIndex == -2) // Модификации
        {
            FlagIndex = 0;
        }

        // Awake applies only the 8x4 layout and keeps the renderer's current material, whatever
        // the index.
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex",
            new Vector2(FlagIndex % 8 * 0.125f + 0.002f,
                -1.503f - (FlagIndex / 8) * 0.25f));
        // The start frame is random (0–31) so that several flags do not wave in step.
        frm = UnityEngine.Random.Range(0, 32);
    }

    void Start()
    {
        if (T_Core.MySelf != null)
        {
            MyMesh.mesh = T_Core.MySelf.Anim[frm];
        }
    }

    void Update()
    {
        // Расчет угла
        float ang = 0f;
        if (NewGlobalMap.MapShowed)
        {
            // On the global map the angle is the scaled sum of x and z, so flags in different
            // places point different ways.
            ang = transform.position.x * NewGlobalMap.SCALE_COORD + transform.position.z * NewGlobalMap.SCALE_COORD;
        }
        else if (T_Core.MyShip != null)
        {
            ang = T_Core.MyShip.GetWindDirection();
        }

        transform.rotation = Quaternion.Euler(-90, 90, ang); // транскормируем повороты от чайки! удивительно что так

        frmcnt += Time.deltaTime;
        if (frmcnt > 0.04f)
        {
            // At most two steps are removed, so one long frame still advances only one mesh frame.
            frmcnt -= 0.04f;
            if (frmcnt > 0.04f)
            {
                frmcnt -= 0.04f; //if lag very big!
            }

            frm += 1;
            // Frames run from 0 to 37, so Anim needs at least 38 meshes.
            if (frm == 38)
            {
                frm = 0;
            }

            if (T_Core.MySelf != null)
            {
                MyMesh.mesh =
                    T_Core.MySelf.Anim[frm]; //чего-то рассинхрон немного, но это не критично, просто иногда лягает
            }
        }
    }
}
