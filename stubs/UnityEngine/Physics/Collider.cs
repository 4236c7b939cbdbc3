// Stand-in for the Unity engine (UnityEngine): the 3D box collider and Rigidbody, for the trigger
// messages OnTriggerEnter/Stay/Exit(Collider) only (there are no 3D queries). As in Unity, a pair
// needs a trigger on one side and a Rigidbody (kinematic or not) on either side. A box is centred
// on its Transform and placed through it (position, rotation, lossy scale); Rigidbody only holds
// its setting.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Behaviour
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        public BoxCollider() { Physics3D.Register(this); }

        // The world centre and the three world axes scaled to half extents.
        internal Box WorldBox()
        {
            Transform t = transform;
            Quaternion r = t.rotation;
            Vector3 s = Vector3.Scale(t.lossyScale, size) * 0.5f;
            Box b = new Box { center = t.position };
            b.axes[0] = r * new Vector3(Mathf.Abs(s.x), 0f, 0f);
            b.axes[1] = r * new Vector3(0f, Mathf.Abs(s.y), 0f);
            b.axes[2] = r * new Vector3(0f, 0f, Mathf.Abs(s.z));
            return b;
        }
    }

    public sealed class Rigidbody : Component
    {
        public bool isKinematic;
    }

    sealed class Box
    {
        internal Vector3 center;
        internal readonly Vector3[] axes = new Vector3[3];

        // Separating axes: the six face normals and the nine edge cross products.
        internal bool Overlaps(Box b)
        {
            List<Vector3> tests = new List<Vector3>(axes);
            tests.AddRange(b.axes);
            foreach (Vector3 u in axes)
                foreach (Vector3 v in b.axes) tests.Add(Vector3.Cross(u, v));
            Vector3 d = b.center - center;
            foreach (Vector3 axis in tests)
            {
                if (axis.sqrMagnitude < 1e-12f) continue;
                float ra = 0f, rb = 0f;
                for (int k = 0; k < 3; k++)
                {
                    ra += Mathf.Abs(Vector3.Dot(axes[k], axis));
                    rb += Mathf.Abs(Vector3.Dot(b.axes[k], axis));
                }
                if (Mathf.Abs(Vector3.Dot(d, axis)) > ra + rb) return false;
            }
            return true;
        }
    }

    static class Physics3D
    {
        static readonly List<BoxCollider> colliders = new List<BoxCollider>();
        static readonly TriggerTracker triggers = new TriggerTracker("OnTriggerEnter", "OnTriggerStay", "OnTriggerExit");

        static Physics3D()
        {
            Host.FixedStep += () => triggers.Step(colliders, c => c.WorldBox(), (a, b) => a.Overlaps(b), c => c.isTrigger, c => c.attachedRigidbody);
            Host.Resetting += () => { colliders.Clear(); triggers.Reset(); };
        }

        internal static void Register(BoxCollider c) { colliders.Add(c); }
    }
}
