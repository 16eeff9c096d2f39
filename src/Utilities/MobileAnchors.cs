/*
 * Caches the RectTransform through the base Awake and then removes itself. The anchor values are
 * not applied here.
 */
using UnityEngine;

public class MobileAnchors : RectTransformMonoBehaviour
{
    [SerializeField] private Vector2 anchorMin;
    [SerializeField] private Vector2 anchorMax;

    protected override void Awake()
    {
        base.Awake();
        Destroy(this);
    }
}
