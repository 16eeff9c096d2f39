/*
 * Caches the transform as RectTransform in Awake. Subclasses that override Awake must call the
 * base first, or RectTransform stays null.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class RectTransformMonoBehaviour : BaseMonoBehaviour
{
    public RectTransform RectTransform { get; private set; }

    virtual protected void Awake()
    {
        RectTransform = transform as RectTransform;
    }
}
