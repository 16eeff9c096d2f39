/*
 * Each time it is enabled, the panel is hidden at zero scale and sized at the end of the frame.
 * Width is the widest preferred width of its layout groups, and height is the sum of their
 * preferred heights, plus padding. The selected max entry clamps the size, the selected min entry
 * then raises it, and the scroll view jumps to the top. Disabling restores the start size and
 * resets both indices.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileLayoutGroupSizeFitter : RectTransformMonoBehaviour
{
    [SerializeField] private bool verticalMode;
    [SerializeField] private Vector2 padding = new Vector2(0f, 0f);
    [SerializeField] private Vector2[] minSizes;
    [SerializeField] private Vector2[] maxSizes;
    [SerializeField] private LayoutGroup[] layoutGroups;
    [SerializeField] private ScrollRect scrollRect;

    /// <summary>
    /// Captured in Awake, which runs before the first OnEnable, so CalculateSize restores the true
    /// scale.
    /// </summary>
    private Vector2 startSize;
    private Vector3 startLocalScale;

    public Vector2[] MinSizes
    {
        get
        {
            return minSizes;
        }
    }

    public int CurrentMinSize { get; set; }

    public Vector2[] MaxSizes
    {
        get
        {
            return maxSizes;
        }
    }

    public int CurrentMaxSize { get; set; }

    protected override void Awake()
    {
        base.Awake();

        startSize = new Vector2(RectTransform.sizeDelta.x, RectTransform.sizeDelta.y);
        startLocalScale = transform.localScale;
    }

    private void OnEnable()
    {
        // Zero scale hides the frame in which layout groups have not yet computed their preferred
        // sizes.
        transform.localScale = Vector3.zero;
        // The deferred call lets callers set CurrentMaxSize or CurrentMinSize just after
        // activating the panel in the same frame. If the panel is deactivated first, the scale
        // stays zero.
        this.ActionAfterFrame(CalculateSize);
    }

    private void OnDisable()
    {
        RectTransform.sizeDelta = startSize;
        CurrentMaxSize = 0;
        CurrentMinSize = 0;
    }

    private void CalculateSize()
    {
        transform.localScale = startLocalScale;
        float width = 0f;
        float height = 0f;

        foreach (var layoutGroup in layoutGroups)
        {
            // Only vertical mode adds anything. Otherwise the size comes from padding and the min
            // and max entries alone.
            if (verticalMode)
            {
                if (layoutGroup.preferredWidth > width)
                {
                    width = layoutGroup.preferredWidth;
                }

                height += layoutGroup.preferredHeight;
            }
        }

        // -1 on an axis means no maximum there, and so does an index outside MaxSizes.
        var calculatedMaxSize = new Vector2(-1f, -1f);
        if (MaxSizes != null && MaxSizes.Length > 0 && CurrentMaxSize >= 0 && CurrentMaxSize < MaxSizes.Length)
        {
            calculatedMaxSize = MaxSizes[CurrentMaxSize];
        }
        // For example, groups with preferred sizes (200,100) and (250,80) and padding (10,20) give
        // (260,200). A max of (240,-1) then makes it (240,200).
        width = calculatedMaxSize.x != -1f ? Mathf.Min(width + padding.x, calculatedMaxSize.x) : width + padding.x;
        height = calculatedMaxSize.y != -1f ? Mathf.Min(height + padding.y, calculatedMaxSize.y) : height + padding.y;

        var calculatedMinSize = Vector2.zero;
        if (MinSizes != null && MinSizes.Length > 0 && CurrentMinSize >= 0 && CurrentMinSize < MinSizes.Length)
        {
            calculatedMinSize = MinSizes[CurrentMinSize];
        }
        // The minimum is applied last, so it wins over a conflicting maximum. Continuing the
        // example, a min of (0,300) gives (240,300).
        width = width < calculatedMinSize.x ? calculatedMinSize.x : width;
        height = height < calculatedMinSize.y ? calculatedMinSize.y : height;

        RectTransform.sizeDelta = new Vector2(width, height);

        if (verticalMode && scrollRect)
        {
            scrollRect.verticalNormalizedPosition = 1f;
        }
    }
}
