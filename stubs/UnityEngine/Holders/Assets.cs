// Stand-in for UnityEngine's art assets (Material, MaterialPropertyBlock, Texture, Texture2D, Sprite, Mesh, Font): blank holders; nothing is drawn, so shader values go nowhere.
using System.Collections.Generic;
namespace UnityEngine
{
    public class Material : Object
    {
        public int renderQueue { get; set; } = 2000;
        public void SetColor(string name, Color value) { }
        public void SetTexture(string name, Texture value) { }
        public void SetTextureOffset(string name, Vector2 value) { }
    }

    public class MaterialPropertyBlock
    {
        public void SetFloat(string name, float value) { }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }
    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { name = texture != null ? texture.name : "" };
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void SetTriangles(int[] triangles, int submesh) { }
    }

    public class Font : Object { }
}
