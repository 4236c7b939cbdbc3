// Stand-in for the Unity engine (UnityEngine): the 2D colliders (circle, box, polygon) and
// Rigidbody2D. A collider's shape is placed in the world through its Transform (position, rotation,
// lossy scale) and cached until the transform or the shape changes. Rigidbody2D only marks a body
// for trigger messages: no motion, gravity or collision response is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [NonSerialized] internal bool dirty = true;
        [NonSerialized] Link[] links = new Link[0];
        [NonSerialized] Shape2D shape = new Shape2D();

        // The local placement of each transform from the collider up to the root, as of the last build.
        struct Link
        {
            internal Transform t;
            internal Vector3 p, s;
            internal Quaternion r;
        }

        protected Collider2D() { Physics2D.Register(this); }

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        public bool OverlapPoint(Vector2 point) { return isActiveAndEnabled && Shape().Contains(point); }

        // Rebuilt only when the shape or a transform up the chain changed: queries come in the
        // thousands (grid sampling) and the world placement is costly to recompute each time.
        internal Shape2D Shape()
        {
            if (dirty || Moved())
            {
                List<Link> chain = new List<Link>();
                for (Transform t = transform; (object)t != null; t = t.parent)
                    chain.Add(new Link { t = t, p = t.localPosition, s = t.localScale, r = t.localRotation });
                links = chain.ToArray();
                dirty = false;
                Build(shape, transform.position, transform.rotation, transform.lossyScale);
            }
            return shape;
        }

        bool Moved()
        {
            int i = 0;
            for (Transform t = transform; (object)t != null; t = t.parent, i++)
            {
                if (i == links.Length) return true;
                Quaternion r = t.localRotation, lr = links[i].r;
                if (!ReferenceEquals(links[i].t, t) || !links[i].p.Equals(t.localPosition) || !links[i].s.Equals(t.localScale)
                    || r.x != lr.x || r.y != lr.y || r.z != lr.z || r.w != lr.w) return true;
            }
            return i != links.Length;
        }

        internal abstract void Build(Shape2D s, Vector3 position, Quaternion rotation, Vector3 scale);

        internal static Vector2 World(Vector2 local, Vector3 position, Quaternion rotation, Vector3 scale)
        {
            return position + rotation * new Vector3(local.x * scale.x, local.y * scale.y, 0f);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; dirty = true; } }

        internal override void Build(Shape2D s, Vector3 position, Quaternion rotation, Vector3 scale)
        {
            s.SetCircle(position, m_Radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y)));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; dirty = true; } }

        internal override void Build(Shape2D s, Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Vector2 h = m_Size * 0.5f;
            s.SetPath(new[]
            {
                World(new Vector2(-h.x, -h.y), position, rotation, scale), World(new Vector2(h.x, -h.y), position, rotation, scale),
                World(new Vector2(h.x, h.y), position, rotation, scale), World(new Vector2(-h.x, h.y), position, rotation, scale),
            });
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = new Vector2[0];

        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); dirty = true; }
        }

        internal override void Build(Shape2D s, Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Vector2[] world = new Vector2[m_Points.Length];
            for (int i = 0; i < world.Length; i++) world[i] = World(m_Points[i], position, rotation, scale);
            s.SetPath(world);
        }
    }

    public sealed class Rigidbody2D : Component { }
}
