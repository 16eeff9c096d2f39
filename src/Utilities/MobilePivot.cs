/*
 * Runs the base Awake and removes itself. The pivot value is not applied.
 */
using UnityEngine;

public class MobilePivot : RectTransformMonoBehaviour
{
    [SerializeField] private Vector2 pivot;

    protected override void Awake()
    {
        base.Awake();
        Destroy(this);
    }
}
