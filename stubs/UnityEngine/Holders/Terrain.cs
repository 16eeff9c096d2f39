// Stand-in for UnityEngine.Terrain and Cloth: no terrain data and no cloth simulation; values set are kept.
namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        // A terrain with no height data is flat at its own level.
        public float SampleHeight(Vector3 worldPosition) => 0f;
    }

    public class Cloth : Component
    {
        public bool enabled { get; set; } = true;
        public Vector3 externalAcceleration { get; set; }
        public Vector3 randomAcceleration { get; set; }
    }
}
