// Stand-in for UnityEngine's colliders (3D and 2D): they hold their settings; there is no shape geometry, so bounds is a point at the object.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }
    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class BoxCollider2D : Collider2D { }
    public class CircleCollider2D : Collider2D { }
}
