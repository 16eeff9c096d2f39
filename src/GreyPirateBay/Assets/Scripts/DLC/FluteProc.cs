/*
 * On each physics step, points this object away from HandLink, with world forward as up.
 */
using UnityEngine;

public class FluteProc : MonoBehaviour
{
    [SerializeField]
    private Transform HandLink;

    private void Start()
    {
    }

    private void FixedUpdate()
    {
        base.transform.rotation = Quaternion.LookRotation(base.transform.position - this.HandLink.position, Vector3.forward);
    }
}
