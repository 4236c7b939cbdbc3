// Stand-in for the Unity engine (UnityEngine): the 3D colliders (box, sphere) and Rigidbody, for the
// trigger messages OnTriggerEnter/Stay/Exit(Collider) only (there are no 3D queries). As in Unity, a
// pair needs a trigger on one side and a Rigidbody (kinematic or not) on either side. Shapes are
// placed through the Transform (position, rotation, lossy scale); Rigidbody only holds its settings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Behaviour
    {
        public bool isTrigger;

        protected Collider() { Physics3D.Register(this); }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // World centre, the three world axes scaled to half extents (box), radius (sphere).
        internal abstract bool Box(out Vector3 center, Vector3[] halfAxes, out float radius);

        internal static Vector3 World(Vector3 local, Transform t)
        {
            return t.position + t.rotation * Vector3.Scale(t.lossyScale, local);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Box(out Vector3 c, Vector3[] halfAxes, out float radius)
        {
            Transform t = transform;
            Quaternion r = t.rotation;
            Vector3 s = Vector3.Scale(t.lossyScale, size) * 0.5f;
            c = World(center, t);
            halfAxes[0] = r * new Vector3(Mathf.Abs(s.x), 0f, 0f);
            halfAxes[1] = r * new Vector3(0f, Mathf.Abs(s.y), 0f);
            halfAxes[2] = r * new Vector3(0f, 0f, Mathf.Abs(s.z));
            radius = 0f;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override bool Box(out Vector3 c, Vector3[] halfAxes, out float r)
        {
            Vector3 s = transform.lossyScale;
            c = World(center, transform);
            r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return false;
        }
    }

    public sealed class Rigidbody : Component
    {
        public bool isKinematic;
    }

    static class Physics3D
    {
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly TriggerTracker triggers = new TriggerTracker("OnTriggerEnter", "OnTriggerStay", "OnTriggerExit");

        static Physics3D()
        {
            Host.FixedStep += Step;
            Host.Resetting += () => { colliders.Clear(); triggers.Reset(); };
        }

        internal static void Register(Collider c) { colliders.Add(c); }

        static bool Live(Component c) { return ((Collider)c).isActiveAndEnabled; }

        sealed class Shape
        {
            internal bool box;
            internal Vector3 center;
            internal readonly Vector3[] axes = new Vector3[3];
            internal float radius;
        }

        static void Step()
        {
            colliders.RemoveAll(c => c.destroyed);
            List<Collider> live = colliders.FindAll(Live);
            Rigidbody[] bodies = live.ConvertAll(c => c.attachedRigidbody).ToArray();
            Shape[] shapes = new Shape[live.Count];
            for (int i = 0; i < live.Count; i++)
            {
                Shape s = shapes[i] = new Shape();
                s.box = live[i].Box(out s.center, s.axes, out s.radius);
            }
            List<TriggerPair> now = new List<TriggerPair>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger || bodies[i] == null && bodies[j] == null) continue;
                    if (ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (!Overlap(shapes[i], shapes[j])) continue;
                    now.Add(new TriggerPair { a = a, b = b, bodyA = bodies[i], bodyB = bodies[j], triggerA = a.isTrigger, triggerB = b.isTrigger });
                }
            triggers.Update(now, Live);
        }

        static bool Overlap(Shape a, Shape b)
        {
            if (!a.box && !b.box) return (a.center - b.center).sqrMagnitude <= (a.radius + b.radius) * (a.radius + b.radius);
            if (!a.box) return SphereBox(a, b);
            if (!b.box) return SphereBox(b, a);
            // Separating axes: the six face normals and the nine edge cross products.
            List<Vector3> tests = new List<Vector3>(a.axes);
            tests.AddRange(b.axes);
            foreach (Vector3 u in a.axes)
                foreach (Vector3 v in b.axes) tests.Add(Vector3.Cross(u, v));
            Vector3 d = b.center - a.center;
            foreach (Vector3 axis in tests)
            {
                if (axis.sqrMagnitude < 1e-12f) continue;
                float ra = 0f, rb = 0f;
                for (int k = 0; k < 3; k++)
                {
                    ra += Mathf.Abs(Vector3.Dot(a.axes[k], axis));
                    rb += Mathf.Abs(Vector3.Dot(b.axes[k], axis));
                }
                if (Mathf.Abs(Vector3.Dot(d, axis)) > ra + rb) return false;
            }
            return true;
        }

        static bool SphereBox(Shape sphere, Shape box)
        {
            Vector3 d = sphere.center - box.center, closest = box.center;
            foreach (Vector3 axis in box.axes)
            {
                float len = axis.sqrMagnitude;
                if (len > 0f) closest += axis * Mathf.Clamp(Vector3.Dot(d, axis) / len, -1f, 1f);
            }
            return (sphere.center - closest).sqrMagnitude <= sphere.radius * sphere.radius;
        }
    }
}
