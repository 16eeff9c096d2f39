/*
 * Casts a UI behaviour's transform to RectTransform, and throws if it is a plain Transform.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public static class UIBehaviourExtensions
{
    public static RectTransform GetRectTransform(this UIBehaviour uiBehaviour)
    {
        return (RectTransform)uiBehaviour.transform;
    }
}
