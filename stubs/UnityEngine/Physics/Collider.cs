// Stand-in for UnityEngine's Collider, BoxCollider and SphereCollider: world-space boxes (axis-aligned around the rotated box) and spheres.
namespace UnityEngine
{
    public class Collider : Component
    {
        public Collider() { Physics.colliders.Add(this); }
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal Vector3 c, e;
        internal float r = -1f;   // >= 0: a sphere of radius r around c; < 0: a box of half extents e around c

        internal Vector3 WorldScale()
        {
            Vector3 s = Vector3.one;
            for (Transform t = transform; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale);
            return s;
        }

        /// <summary>
        /// A plain Collider, MeshCollider included, is a zero-size box at the transform's position,
        /// so only that point can be hit or touched, where Unity uses the real shape.
        /// </summary>
        internal virtual void Shape() { c = transform.position; e = Vector3.zero; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        internal override void Shape()
        {
            Vector3 s = WorldScale(), h = Vector3.Scale(size, s) * 0.5f;
            Quaternion q = transform.rotation;
            Vector3 ax = q * new Vector3(h.x, 0f, 0f), ay = q * new Vector3(0f, h.y, 0f), az = q * new Vector3(0f, 0f, h.z);
            c = transform.position + q * Vector3.Scale(center, s);
            e = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void Shape()
        {
            Vector3 s = WorldScale();
            c = transform.position + transform.rotation * Vector3.Scale(center, s);
            r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }
}
