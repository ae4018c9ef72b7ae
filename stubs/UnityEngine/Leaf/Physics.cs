// Stand-in for the Unity engine: physics types. There is no physics simulation: bodies, colliders and
// joints only hold their values, Physics.Raycast finds nothing, and no trigger or collision message is raised.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public override string ToString() { return string.Format("Origin: {0}, Dir: {1}", origin, direction); }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity);
        }

        // Nothing is simulated, so no ray ever hits.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class PhysicMaterial : Object
    {
    }

    public class Rigidbody : Component
    {
        private const float FixedStep = 0.02f;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;

        // Changes the velocity at once as one physics step of the given kind would: an impulse by force/mass.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += Change(force, mode);
        }

        // Torque in local axes; the stand-in has no inertia tensor and treats inertia as equal to the mass.
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity += Change(transform.rotation * torque, mode);
        }

        private Vector3 Change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return v / mass;
                case ForceMode.VelocityChange: return v;
                case ForceMode.Force: return v * FixedStep / mass;
                default: return v * FixedStep;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
    }

    public class Collision
    {
        public Collision(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; private set; }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
    }

    public class FixedJoint : Joint
    {
    }

    public class HingeJoint : Joint
    {
    }
}
