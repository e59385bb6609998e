// Stand-in for UnityEngine.Camera: Camera.main and a plain perspective mapping; the rest is data.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => Engine.Find(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public int cullingMask { get; set; } = -1;
        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            // Taking |z| leaves points behind the camera unmirrored, unlike Unity's projection,
            // and zero depth gives the centre.
            float h = Mathf.Abs(p.z) * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return h < 1e-6f ? new Vector3(0.5f, 0.5f, p.z) : new Vector3(0.5f + 0.5f * p.x / (h * aspect), 0.5f + 0.5f * p.y / h, p.z);
        }
    }
}
