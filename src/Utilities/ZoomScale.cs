/*
 * Sets sizeDelta to a square of the current rect height, then removes itself.
 */
using UnityEngine;

public class ZoomScale : RectTransformMonoBehaviour
{
    protected override void Awake()
    {
        base.Awake();
        RectTransform.sizeDelta = new Vector2(RectTransform.rect.height, RectTransform.rect.height);
        Destroy(this);
    }
}
