// Stand-in for Unity's physics (Rigidbody, sphere colliders, Physics.OverlapSphere, trigger messages).
// Unity does not run here: a step moves each body by its velocity (unit mass, no rotation, no
// collision response), and a trigger that starts to overlap another collider sends OnTriggerEnter to
// both objects' scripts and to those of each one's Rigidbody owner.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;
        public float maxAngularVelocity = 7;
        Vector3 push, spin;

        // Forces act in the next physics step, as in Unity.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { push += Change(force, mode); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { spin += Change(torque, mode); }

        static Vector3 Change(Vector3 f, ForceMode mode)
        {
            return mode <= ForceMode.Acceleration ? f * Time.fixedDeltaTime : f;
        }

        internal void Step()
        {
            if (!isKinematic)
            {
                velocity += push;
                angularVelocity = Vector3.ClampMagnitude(angularVelocity + spin, maxAngularVelocity);
                transform.position += velocity * Time.fixedDeltaTime;
            }
            push = spin = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Spheres().Where(s => (layerMask & 1 << s.gameObject.layer) != 0 && Touch(s, position, radius)).ToArray();
        }

        static IEnumerable<SphereCollider> Spheres() { return Object.Running<SphereCollider>().Where(s => s.enabled); }

        static bool Touch(SphereCollider s, Vector3 position, float radius)
        {
            return (s.transform.position - position).magnitude <= s.radius + radius;
        }

        internal static void Step()
        {
            foreach (Rigidbody body in Object.Running<Rigidbody>()) body.Step();
            List<SphereCollider> all = Spheres().ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (SphereCollider a in all.Where(s => s.isTrigger))
                foreach (SphereCollider b in all)
                    if (a != b && Touch(a, b.transform.position, b.radius) && now.Add((a, b)) && now.Add((b, a)) && !touching.Contains((a, b)))
                    {
                        Enter(a, b);
                        Enter(b, a);
                    }
            touching = now;
        }

        static void Enter(Collider self, Collider other)
        {
            MonoBehaviour.Send(self.gameObject, "OnTriggerEnter", other);
            GameObject owner = self.GetComponentInParent<Rigidbody>()?.gameObject;
            if (owner != null && owner != self.gameObject) MonoBehaviour.Send(owner, "OnTriggerEnter", other);
        }
    }
}
