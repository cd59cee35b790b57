// Stand-in for Unity's physics components (UnityEngine: Rigidbody, Collider, BoxCollider, ForceMode).
// No physics engine: Engine.cs moves the bodies each step and sends the box triggers.
namespace UnityEngine
{
    public enum ForceMode { Acceleration }

    public class Rigidbody : Component
    {
        Vector3 _acceleration;
        Vector3 _angularVelocity;

        public Vector3 velocity;
        public float drag;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force, ForceMode mode) { _acceleration += force; }

        // Torque in the body's own space, turning it at a rate that grows with each push (degrees).
        public void AddRelativeTorque(Vector3 torque) { _angularVelocity += torque * Engine.FixedStep; }

        // Drag takes a share of the velocity each step, in proportion to drag × step.
        internal void Step(float step)
        {
            velocity += _acceleration * step;
            velocity -= velocity * System.Math.Min(1f, drag * step);
            _acceleration = Vector3.zero;
            transform.position += velocity * step;
            if (_angularVelocity != Vector3.zero) transform.Rotate(_angularVelocity * step);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    // A box in world space around the object's position; rotation and scale are left out.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 d = transform.position + center - other.transform.position - other.center;
            Vector3 s = (size + other.size) / 2f;
            return Mathf.Abs(d.x) < s.x && Mathf.Abs(d.y) < s.y && Mathf.Abs(d.z) < s.z;
        }
    }
}
