/*
 * Removes itself in Start, after the base Awake has cached the RectTransform. The size values are
 * not applied.
 */
using UnityEngine;

public class MobileSizeDelta : RectTransformMonoBehaviour
{
    [SerializeField] private Vector2 sizeDelta;
    [SerializeField] private Vector2 iPhoneXSizeDelta = new Vector2(float.NaN, float.NaN);

    void Start()
    {
        Destroy(this);
    }
}
