// Stand-in for UnityEngine.Rigidbody and ForceMode: holds its values; forces are not simulated.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>
        /// Velocity stays as set here; in Unity, added forces would change it on the next physics
        /// step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { }
        public void AddRelativeForce(float x, float y, float z, ForceMode mode) { }
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode) { }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode) { }
    }
}
