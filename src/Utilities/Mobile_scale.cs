/*
 * Removes itself in Awake. The target scales and the android and iphone flags are not applied
 * here.
 */
using UnityEngine;

public class Mobile_scale : BaseMonoBehaviour
{
    [SerializeField] private Vector3 scaleTo;
    [SerializeField] private Vector3 iPhoneXScaleTo = new Vector3(float.NaN, float.NaN, float.NaN);
    [SerializeField] private bool android = true;
    [SerializeField] private bool iphone = true;

    protected void Awake()
    {
        Destroy(this);
    }
}
