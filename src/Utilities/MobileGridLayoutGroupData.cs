/*
 * Requires a GridLayoutGroup, runs the base Awake and then removes itself. Its cell size and
 * constraint values are kept serialized and are not applied here.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class MobileGridLayoutGroupData : RectTransformMonoBehaviour
{
    
    [SerializeField] private Vector2 cellSize = new Vector2(float.NaN, float.NaN);
    [SerializeField] private Vector2 iPhoneXCellSize = new Vector2(float.NaN, float.NaN);
    [SerializeField] private int constraintCount = -1;

    protected override void Awake()
    {
        base.Awake();
        Destroy(this);
    }
}
