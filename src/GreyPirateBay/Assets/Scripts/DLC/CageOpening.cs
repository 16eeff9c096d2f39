/*
 * Runs a cage that the unarmed player opens by stepping onto its open area, then plays the freed
 * captive's escape. Update shows or hides OpenArea by weapon state and detects the touch. On the
 * touch it fires the Escape triggers, the registered callback, a fraction change and a sound. It
 * then uses ProcIt as a timer that makes the captive run off and finally disables the script.
 * SetActive resets or retires the cage from outside, and SetOnCageOpen must be called before the
 * touch for its callback to run.
 */
using System;
using UnityEngine;

public class CageOpening : MonoBehaviour
{
    public Transform OpenArea;
    [SerializeField]
    private H_AnimRotation OpenAnim;
    /// <summary>
    /// True once the cage is opened or switched off through SetActive; while set, the area is never
    /// shown again.
    /// </summary>
    public bool Take1;
    public Animator HumInCage;
    public Animator HumInCageQWEST;
    /// <summary>
    /// Zero until the cage opens, then a timer that starts at 1 and grows by one per second; Update
    /// reads its stages.
    /// </summary>
    private float ProcIt;
    private Action _callback;

    private void Start()
    {

    }

    public void SetActive(bool active)
    {
        this.Take1 = !active;
        this.OpenArea.gameObject.SetActive(active);
        this.HumInCage.gameObject.SetActive(active);
    }

    public void SetOnCageOpen(Action callback)
    {
        _callback = callback;
    }

    private void Update()
    {
        // While LockForChest is set the area is left as it is; otherwise it follows whether the
        // player holds a weapon.
        if (!Explore.LockForChest)
        {
            if (!Explore.Singletone.Weapon && !this.Take1 && !this.OpenArea.gameObject.activeSelf)
            {
                this.OpenArea.gameObject.SetActive(true);
            }
            else if (Explore.Singletone.Weapon && !this.Take1 && this.OpenArea.gameObject.activeSelf)
            {
                this.OpenArea.gameObject.SetActive(false);
            }
        }
        if (!Explore.Singletone.Weapon && this.OpenArea.gameObject.activeSelf)
        {
            // A touch means the player is within about 0.014 units (the square root of 0.0002) of
            // the area.
            if (((Explore.Singletone.Personague.position - this.OpenArea.position).sqrMagnitude < 0.0002f))
            {
                this.OpenArea.gameObject.SetActive(false);
                this.HumInCage.SetTrigger("Escape");
                if (this.HumInCageQWEST != null)
                {
                    this.HumInCageQWEST.SetTrigger("Escape");
                }
                this.ProcIt = 1f;
                this.OpenAnim.enabled = true;
                this.Take1 = true;

                if (_callback != null)
                {
                    _callback();
                }

                // Range with ints excludes 9, so this gives 1 to 8; remapping 1 leaves 2 to 8,
                // with 4 twice as likely.
                int num = UnityEngine.Random.Range(1, 9);
                if (num == 1)
                {
                    num = 4;
                }
                SavesManager.Fractions.ChangeFrac2Player(num, 15);
                H_Sound_Music.PlayClipAt(T_Core.MySelf.DLC_cageOpen, base.transform.position, 1f, 0.05f, 0.2f);
            }
        }
        if (this.ProcIt >= 1f)
        {
            this.ProcIt += Time.deltaTime;
            // Five seconds after opening, Run fires once; the jump to 15 leaves the 6-to-15
            // window, so it is not repeated.
            if (this.ProcIt >= 6f && this.ProcIt < 15f)
            {
                this.HumInCage.SetTrigger("Run");
                this.ProcIt = 15f;
            }
            if (this.ProcIt >= 15f)
            {
                this.HumInCage.transform.position += this.HumInCage.transform.forward * 0.09f * Time.deltaTime;
            }
            if (this.ProcIt >= 15.5f)
            {
                Vector3 position = this.HumInCage.transform.position;
                this.HumInCage.transform.position = Explore.Singletone.SetZcoordTerra(position, Explore.Singletone.ConnectedToTerrian, 0.001f, false);
            }
            // After about 25 seconds of running the captive is hidden and this script stops.
            if (this.ProcIt > 40f)
            {
                base.enabled = false;
                this.HumInCage.gameObject.SetActive(false);
            }
        }
    } 
}
