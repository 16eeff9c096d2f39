// Stand-in for UnityEngine.Camera: holds its settings and does the perspective projection between world and screen; nothing is drawn.
namespace UnityEngine
{
    public enum CameraClearFlags { SolidColor = 2 }
    public enum TransparencySortMode { Orthographic = 2 }

    public class Camera : Behaviour
    {
        const float nearClipPlane = 0.3f;
        float? fixedAspect;
        public float fieldOfView { get; set; } = 60f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; }
        public TransparencySortMode transparencySortMode { get; set; }
        // Viewport part of the screen, 0..1.
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public float aspect
        {
            get => fixedAspect ?? (pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f);
            set => fixedAspect = value;
        }
        public void ResetAspect() => fixedAspect = null;
        public static void SetupCurrent(Camera cur) { }

        float TanHalfFov => (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);

        // Screen pixels (x, y) and z = distance along the view direction.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float t = TanHalfFov, d = p.z != 0f ? p.z : 1E-06f;
            float nx = p.x / (d * t * aspect), ny = p.y / (d * t);
            Rect r = pixelRect;
            return new Vector3(r.x + (nx + 1f) * 0.5f * r.width, r.y + (ny + 1f) * 0.5f * r.height, p.z);
        }

        // Screen pixels (x, y) at distance z along the view direction, back to the world.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float nx = r.width > 0f ? (position.x - r.x) / r.width * 2f - 1f : 0f;
            float ny = r.height > 0f ? (position.y - r.y) / r.height * 2f - 1f : 0f;
            float t = TanHalfFov, z = position.z;
            return transform.position + transform.rotation * new Vector3(nx * t * aspect * z, ny * t * z, z);
        }

        // A ray from the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Rect r = pixelRect;
            float nx = r.width > 0f ? (pos.x - r.x) / r.width * 2f - 1f : 0f;
            float ny = r.height > 0f ? (pos.y - r.y) / r.height * 2f - 1f : 0f;
            float t = TanHalfFov;
            Vector3 dir = transform.rotation * new Vector3(nx * t * aspect, ny * t, 1f);
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
    }
}
