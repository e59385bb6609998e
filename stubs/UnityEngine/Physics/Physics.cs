// Stand-in for UnityEngine's Physics (queries, fixed-step integration, trigger/collision messages), RaycastHit, Collision, ContactPoint and LayerMask.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static Physics()
        {
            Engine.FixedTick += Step;
            Engine.Resetting += () => touching.Clear();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Cast(origin, 0f, direction, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Live(layerMask).FindAll(col => Touch(col.c, col.e, col.r, position, Vector3.zero, radius)).ToArray();

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            int n = 0;
            foreach (Collider col in Live(layerMask))
                if (n < results.Length && Touch(col.c, col.e, col.r, position, Vector3.zero, radius)) results[n++] = col;
            return n;
        }

        static bool IsLive(Collider col) => col != null && col.enabled && col.gameObject.activeInHierarchy;

        static List<Collider> Live(int layerMask)
        {
            var list = new List<Collider>();
            foreach (Collider col in colliders)
                if ((layerMask & (1 << col.gameObject.layer)) != 0 && IsLive(col)) { col.Shape(); list.Add(col); }
            return list;
        }

        // A ray (k = 0) or a swept sphere of radius k; colliders that already contain the start are not hit, as in Unity.
        static bool Cast(Vector3 o, float k, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            Vector3 d = direction.normalized;
            bool found = false;
            foreach (Collider col in Live(layerMask))
            {
                // A swept sphere against a box is tested as a ray against the box grown by the
                // radius on every axis, so near edges and corners it hits sooner than Unity's
                // exact sweep.
                float t = col.r >= 0f ? RaySphere(o, d, col.c, col.r + k) : RayBox(o, d, col.c, col.e + Vector3.one * k);
                if (t < 0f || t > maxDistance || (found && t >= hit.distance)) continue;
                hit = new RaycastHit { collider = col, distance = t, point = Closest(col, o + d * t) };
                found = true;
            }
            return found;
        }

        static float RayBox(Vector3 o, Vector3 d, Vector3 c, Vector3 e)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x - c.x : i == 1 ? o.y - c.y : o.z - c.z;
                float di = i == 0 ? d.x : i == 1 ? d.y : d.z, ei = i == 0 ? e.x : i == 1 ? e.y : e.z;
                if (Mathf.Abs(di) < 1e-9f) { if (Mathf.Abs(oi) > ei) return -1f; continue; }
                float t1 = (-ei - oi) / di, t2 = (ei - oi) / di;
                tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
            }
            return tmin <= tmax && tmin >= 0f ? tmin : -1f;
        }

        static float RaySphere(Vector3 o, Vector3 d, Vector3 c, float r)
        {
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d), cc = oc.sqrMagnitude - r * r, disc = b * b - cc;
            return cc < 0f || disc < 0f || b > 0f ? -1f : -b - Mathf.Sqrt(disc);
        }

        static Vector3 Clamp(Vector3 p, Vector3 c, Vector3 e) =>
            new Vector3(Mathf.Clamp(p.x, c.x - e.x, c.x + e.x), Mathf.Clamp(p.y, c.y - e.y, c.y + e.y), Mathf.Clamp(p.z, c.z - e.z, c.z + e.z));

        static Vector3 Closest(Collider col, Vector3 p) =>
            col.r < 0f ? Clamp(p, col.c, col.e) : (p - col.c).sqrMagnitude < 1e-12f ? col.c : col.c + (p - col.c).normalized * col.r;

        // Shapes: a sphere when r >= 0, else a box of half extents e.
        static bool Touch(Vector3 ac, Vector3 ae, float ar, Vector3 bc, Vector3 be, float br)
        {
            if (ar >= 0f && br >= 0f) return (ac - bc).sqrMagnitude < (ar + br) * (ar + br);
            if (ar >= 0f) return Touch(bc, be, br, ac, ae, ar);
            if (br >= 0f) return (bc - Clamp(bc, ac, ae)).sqrMagnitude < br * br;
            return Mathf.Abs(ac.x - bc.x) < ae.x + be.x && Mathf.Abs(ac.y - bc.y) < ae.y + be.y && Mathf.Abs(ac.z - bc.z) < ae.z + be.z;
        }

        static void Step()
        {
            colliders.RemoveAll(col => col == null);
            bodies.RemoveAll(body => body == null);
            // Bodies are only moved, never pushed apart: colliding bodies keep their velocity and
            // pass through one another, unlike Unity, which resolves the contact.
            foreach (Rigidbody body in bodies)
                if (body.gameObject.activeInHierarchy) body.Integrate(Time.fixedDeltaTime);
            List<Collider> live = Live(~0);
            List<Rigidbody> owners = live.ConvertAll(col => col.attachedRigidbody);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = 0; j < live.Count && owners[i] != null; j++)
                {
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = owners[i], rb = owners[j];
                    // Each pair once; static pairs and colliders of one body never meet.
                    // A collision needs a non-kinematic body, a trigger any body.
                    if ((rb != null && j <= i) || ra == rb || Ignored(a.gameObject.layer, b.gameObject.layer) || !Touch(a.c, a.e, a.r, b.c, b.e, b.r)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || touching.Contains((b, a)) || !IsLive(a) || !IsLive(b)) continue;
                    if (trigger) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
                    else { Send(a, "OnCollisionEnter", new Collision(b, a)); Send(b, "OnCollisionEnter", new Collision(a, b)); }
                }
            // As in Unity, a collider disabled, deactivated or destroyed while inside gets no exit message.
            foreach ((Collider a, Collider b) in touching)
                if (!now.Contains((a, b)) && !now.Contains((b, a)) && IsLive(a) && IsLive(b) && (a.isTrigger || b.isTrigger))
                {
                    Send(a, "OnTriggerExit", b);
                    Send(b, "OnTriggerExit", a);
                }
            touching = now;
        }

        // The project's layer collision matrix (Unity's Physics settings): layer pairs that never touch. The ship's
        // shots (Projectile) leave from inside the ship (Player) and pass through one another and the obstacles'
        // trigger zones (Default).
        static bool Ignored(int a, int b) => a == 19 && (b == 0 || b == 12 || b == 19) || b == 19 && (a == 0 || a == 12);

        // To the collider's object, and to its rigidbody's object when that is another one.
        static void Send(Collider col, string message, object arg)
        {
            col.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = col.attachedRigidbody;
            if (body != null && body.gameObject != col.gameObject) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        internal static Vector3 ContactOf(Collider other, Collider self) => Closest(other, self.c);
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider == null ? null : collider.transform;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public readonly Collider collider;
        public readonly ContactPoint[] contacts;
        internal Collision(Collider other, Collider self)
        {
            collider = other;
            // One contact only, the point of the other collider nearest this collider's center,
            // where Unity reports points on the touching surfaces.
            contacts = new[] { new ContactPoint { point = Physics.ContactOf(other, self) } };
        }
        public GameObject gameObject => collider.gameObject;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
    }

    public struct LayerMask
    {
        // Unity's built-in layers, "Player" (12) that the code names, and the numbers the code tests, named by their use.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "Floor", "Obstacle", "",
            "Player", "Orb", "Boost", "Powerup", "Ramp", "FloatingFloor", "", "Projectile", "Enemy", "ExitPoint", "ExitTrigger", "PatternChange" };
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName);
    }
}
