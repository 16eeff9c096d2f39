// Stand-in for the UnityEngine.UI layout components, TextAnchor and RectOffset: they hold their values; no layout pass runs.
using UnityEngine.EventSystems;
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5 }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }
}

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset(0, 0, 0, 0);
        public TextAnchor childAlignment { get; set; }

        // The axis along which children are stacked (-1: none, they overlap).
        internal virtual int stackAxis => -1;
        internal virtual float stackSpacing => 0f;

        /// <summary>
        /// Unity's LayoutGroup returns the sizes stored by its last layout pass. This stub walks
        /// the children again on every read of preferredWidth or preferredHeight.
        /// </summary>
        public virtual float preferredWidth => Preferred(0) + padding.left + padding.right;
        public virtual float preferredHeight => Preferred(1) + padding.top + padding.bottom;

        // Plain estimate from the active children's preferred (LayoutElement) or current sizes.
        float Preferred(int axis)
        {
            float sum = 0f, max = 0f;
            int n = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeSelf) continue;
                var le = child.GetComponent<LayoutElement>();
                float size = axis == 0 ? child.rect.width : child.rect.height;
                if (le != null && (axis == 0 ? le.preferredWidth : le.preferredHeight) >= 0f) size = axis == 0 ? le.preferredWidth : le.preferredHeight;
                sum += size;
                max = Mathf.Max(max, size);
                n++;
            }
            return axis == stackAxis ? sum + stackSpacing * Mathf.Max(0, n - 1) : max;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        internal override float stackSpacing => spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override int stackAxis => 0;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override int stackAxis => 1;
    }

    /// <summary>
    /// Unity's grid sizes itself from cellSize, spacing and its constraint. This stub has none of
    /// those, so its preferred size is the largest active child plus padding.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup { }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }

    public class GraphicRaycaster : UIBehaviour { }
}
