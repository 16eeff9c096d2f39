/*
 * Runs the base Awake and removes itself, leaving its anchored-position values, including those
 * per AspectAnchoredPosition, unapplied.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Mobile_anchored_position : RectTransformMonoBehaviour
{
    [SerializeField] private Vector2 anchoredPosition;
    [SerializeField] private AspectAnchoredPosition[] anchoredPositionByAspect;
    [SerializeField] private Vector2 iPhoneXAnchoredPosition = new Vector2(float.NaN, float.NaN);

    protected override void Awake()
    {
        base.Awake();
        Destroy(this);
    }

    /// <summary>
    /// A closed, serializable form of KeyValuePairClass that pairs one Vector2 key with one Vector2
    /// value.
    /// </summary>
    [Serializable]
    public class AspectAnchoredPosition : KeyValuePairClass<Vector2, Vector2> { }
}
