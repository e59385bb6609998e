// Stand-in for UnityEngine's Rigidbody and ForceMode: velocity, forces and gravity integrated in the fixed step (Physics.Step).
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public Rigidbody() { Physics.bodies.Add(this); }
        public Vector3 velocity, angularVelocity;
        public bool isKinematic, useGravity = true;
        public float mass = 1f;
        internal Vector3 pending;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>
        /// The body moves at once, not during the next physics step as with Unity's MovePosition.
        /// </summary>
        public void MovePosition(Vector3 p) => position = p;
        public void MoveRotation(Quaternion q) => rotation = q;

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) =>
            pending += mode == ForceMode.Force ? f * (Time.fixedDeltaTime / mass) : mode == ForceMode.Acceleration ? f * Time.fixedDeltaTime
                : mode == ForceMode.Impulse ? f / mass : f;
        public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) => AddForce(rotation * f, mode);
        /// <summary>
        /// Torque is divided by mass, not applied through the inertia tensor as in Unity, and no
        /// angular drag slows the spin.
        /// </summary>
        public void AddTorque(Vector3 t) => angularVelocity += t * (Time.fixedDeltaTime / mass);

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity += pending + (useGravity ? Physics.gravity * dt : Vector3.zero);
                if (!velocity.Equals(Vector3.zero)) position += velocity * dt;
                if (!angularVelocity.Equals(Vector3.zero))
                    rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * rotation;
            }
            pending = Vector3.zero;
        }
    }
}
