// Stand-in for UnityEngine.Rect: a 2D rectangle from x, y, width, height.
namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public void Set(float x, float y, float width, float height) => this = new Rect(x, y, width, height);
        public Vector2 position { get => new Vector2(x, y); set { x = value.x; y = value.y; } }
        public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
        public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);
        public float xMin => x;
        public float yMin => y;
        public float xMax => x + width;
        public float yMax => y + height;
        // Negative sizes are allowed, as in Unity.
        public bool Overlaps(Rect o)
        {
            // Both rects are put into min-to-max order before the edge test. Unity's one-argument
            // Overlaps compares the edges as they stand, so it gives a different result for
            // negative sizes. Only Unity's Overlaps(other, true) orders them first, as this stub
            // does.
            float ax0 = Mathf.Min(xMin, xMax), ax1 = Mathf.Max(xMin, xMax), ay0 = Mathf.Min(yMin, yMax), ay1 = Mathf.Max(yMin, yMax);
            float bx0 = Mathf.Min(o.xMin, o.xMax), bx1 = Mathf.Max(o.xMin, o.xMax), by0 = Mathf.Min(o.yMin, o.yMax), by1 = Mathf.Max(o.yMin, o.yMax);
            return bx1 > ax0 && bx0 < ax1 && by1 > ay0 && by0 < ay1;
        }
    }
}
