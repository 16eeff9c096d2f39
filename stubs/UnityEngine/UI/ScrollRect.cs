// Stand-in for UnityEngine.UI.ScrollRect: normalized positions move the content within the scroll rect's own rect.
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        /// <summary>
        /// This property only stores the scrollbar. Unity's setter also links the scrollbar to the
        /// scroll position, so that each one follows the other; here changing a normalized position
        /// leaves the scrollbar's value unchanged.
        /// </summary>
        public Scrollbar horizontalScrollbar { get; set; }

        public float horizontalNormalizedPosition { get => Get(0); set => Set(0, value); }
        public float verticalNormalizedPosition { get => Get(1); set => Set(1, value); }
        public Vector2 normalizedPosition
        {
            get => new Vector2(Get(0), Get(1));
            set { Set(0, value.x); Set(1, value.y); }
        }

        // viewMin, contentMin and hidden length along an axis, in the scroll rect's local space.
        bool Bounds(int axis, out float viewMin, out float contentMin, out float hidden)
        {
            viewMin = contentMin = hidden = 0f;
            var view = transform as RectTransform;
            if (content == null || view == null) return false;
            Rect v = view.rect, c = content.rect;
            viewMin = axis == 0 ? v.xMin : v.yMin;
            contentMin = axis == 0 ? content.anchoredPosition.x + c.xMin : content.anchoredPosition.y + c.yMin;
            hidden = axis == 0 ? c.width - v.width : c.height - v.height;
            return true;
        }

        float Get(int axis)
        {
            if (!Bounds(axis, out var viewMin, out var contentMin, out var hidden)) return 0f;
            if (hidden <= 0f) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        void Set(int axis, float value)
        {
            if (!Bounds(axis, out var viewMin, out var contentMin, out var hidden)) return;
            float shift = viewMin - value * hidden - contentMin;
            var p = content.anchoredPosition;
            if (axis == 0) p.x += shift; else p.y += shift;
            content.anchoredPosition = p;
        }

        // The host has no pointer: drags forwarded here do not move the content.
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
