/*
 * Calls CallUpdate on the sibling MyLOD every updateTime seconds instead of every frame. It
 * removes itself when no MyLOD is present.
 */
using UnityEngine;

public class LodUpdater : MonoBehaviour
{
    [SerializeField]
    private float updateTime = 0.1f;

    private float timer = 0f;
    private MyLOD lod;

    void Start()
    {
        lod = GetComponent<MyLOD>();
        if (lod == null)
        {
            Destroy(this);
        }
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= updateTime)
        {
            // Resetting to zero drops the overshoot. With 0.03 s frames the call fires at 0.12 and
            // the extra 0.02 is lost.
            timer = 0f;
            lod.CallUpdate();
        }
    }
}
