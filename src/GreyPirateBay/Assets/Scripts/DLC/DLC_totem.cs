/*
 * Drives a three-stage totem event that advances only while the player stands next to it. Update
 * fills totemFill at 1.2 per second in range and mirrors it on the slider. At fill 7, 14 and 21 it
 * spawns three skeletons, lights a lamp and refreshes Explore.AllEnemOrAllay. The second stage
 * also shatters the Kuski pieces, and the last enables MyTotem, sets a totem buff and turns the
 * event off. Start keeps MyTotem disabled until then.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DLC_totem : MonoBehaviour
{
    public Totem MyTotem;
    public GameObject Light1;
    public GameObject Light2;
    public GameObject Light3;
    public GameObject Light4;
    public GameObject[] Kuski;
    /// <summary>
    /// Progress counter kept while the player is away, so leaving pauses the event rather than
    /// resetting it.
    /// </summary>
    private float totemFill;
    [SerializeField]
    private GameObject totem;
    [SerializeField]
    private Slider totemSlider;

    private void Start()
    {
        this.MyTotem.EnabledByQwest = false;
    }

    private void Update()
    {
        // In range means within about 0.057 units (the square root of 0.0032), measured in full
        // 3D.
        if ((base.transform.position - Explore.Singletone.Personague.position).sqrMagnitude < 0.0032f)
        {
            if (this.totem != null)
            {
                if (!this.totem.activeSelf)
                    this.totem.SetActive(true);
            }
            this.MyTotem.ProcIT = true;
            H_camera.ShakeRegular(3f);
            this.totemFill += 1.2f * Time.deltaTime;
            this.totemSlider.value = this.totemFill;
            // Reached after about 5.8 seconds in range (7 / 1.2); jumping to 8 leaves the 7-to-8
            // window, so each stage runs once.
            if (this.totemFill > 7f && this.totemFill < 8f)
            {
                this.totemFill = 8f;
                // SpounSFX and SpounFX are raised around the three spawns, and SpounFX is lowered
                // after them, so only these spawns see it set.
                Explore.SpounSFX = true;
                Explore.SpounFX = true;
                Instantiate((UnityEngine.Object)Explore.Singletone.CrewPrefabSkel, base.transform.position + new Vector3(-0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
                Instantiate((UnityEngine.Object)Explore.Singletone.CrewPrefabSkel, base.transform.position + new Vector3(-0.1f, -0.02f, 0f), H_math.ZeroAngle);
                Instantiate((UnityEngine.Object)Explore.Singletone.CrewPrefabSkel, base.transform.position + new Vector3(-0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
                Explore.SpounFX = false;
                // Re-scanned after spawning so the shared skeleton list includes the three new
                // ones.
                Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
                this.Light1.SetActive(true);
            }
            if (this.totemFill > 14f && this.totemFill < 15f)
            {
                this.totemFill = 15f;
                Explore.SpounSFX = true;
                Explore.SpounFX = true;
                Instantiate((UnityEngine.Object)Explore.Singletone.CrewPrefabSkel, base.transform.position + new Vector3(-0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
                Instantiate((UnityEngine.Object)Explore.Singletone.CrewPrefabSkel, base.transform.position + new Vector3(-0.1f, -0.02f, 0f), H_math.ZeroAngle);
                Instantiate((UnityEngine.Object)Explore.Singletone.CrewPrefabSkel, base.transform.position + new Vector3(-0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
                Explore.SpounFX = false;
                Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
                this.Light2.gameObject.SetActive(true);
                H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[21], this.MyTotem.transform.position, 1f, 0.5f, 2f);
                H_camera.ShakeOnce(40f);
                // Expects Kuski to hold at least 20 pieces; each is handed to physics, unparented
                // so it falls on its own, and destroyed after 60 seconds.
                for (int i = 0; i < 20; i++)
                {
                    this.Kuski[i].GetComponent<Rigidbody>().isKinematic = false;
                    this.Kuski[i].transform.parent = null;
                    Destroy(this.Kuski[i], 60f);
                }
            }
            if (this.totemFill > 21f && this.totemFill < 22f)
            {
                // Deactivating the object stops further Updates, but the rest of this block still
                // runs this frame.
                base.gameObject.SetActive(false);
                this.MyTotem.EnabledByQwest = true;
                this.totemFill = 22f;
                Explore.SpounSFX = true;
                Explore.SpounFX = true;
                Instantiate((UnityEngine.Object)Explore.Singletone.CrewPrefabSkel, base.transform.position + new Vector3(-0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
                Instantiate((UnityEngine.Object)Explore.Singletone.CrewPrefabSkel, base.transform.position + new Vector3(-0.1f, -0.02f, 0f), H_math.ZeroAngle);
                Instantiate((UnityEngine.Object)Explore.Singletone.CrewPrefabSkel, base.transform.position + new Vector3(-0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
                Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
                this.Light3.gameObject.SetActive(true);
                this.Light4.gameObject.SetActive(true);
                // Buff slot 8 gets 140, then RefreshBufs is called so the config panel reflects
                // it.
                SavesManager.Profile.totemBuffs[8].Set(140);
                ConfigPanel.Singleton.RefreshBufs();
                this.totem.SetActive(false);
                return;
            }
        }
        else
        {
            // Out of range only the totem UI object is hidden; the fill and MyTotem.ProcIT keep
            // their values.
            if (this.totem != null)
            {
                if (this.totem.activeSelf)
                    this.totem.SetActive(false);
            }
        }
    }
}
