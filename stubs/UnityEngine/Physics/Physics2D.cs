// Stand-in for the Unity engine (UnityEngine): Physics2D queries (OverlapCircleAll, OverlapPoint,
// Linecast) over the enabled colliders of active objects, and the trigger messages after each fixed
// step. As in Unity, queries hit triggers too and a line starting inside a collider hits it at its
// start; trigger messages need at least one trigger in the pair and a Dynamic Rigidbody2D on one
// side (or a Kinematic one with useFullKinematicContacts). Layer collision settings are not kept:
// every layer meets every layer.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        Collider2D m_Collider;
        Vector2 m_Point;
        float m_Distance, m_Fraction;

        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance, float fraction)
        {
            m_Collider = collider;
            m_Point = point;
            m_Distance = distance;
            m_Fraction = fraction;
        }

        public Collider2D collider { get { return m_Collider; } }
        public Vector2 point { get { return m_Point; } }
        public float distance { get { return m_Distance; } }
        public float fraction { get { return m_Fraction; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly TriggerTracker triggers = new TriggerTracker("OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerExit2D");

        static Physics2D()
        {
            Host.FixedStep += Step;
            Host.Resetting += () => { colliders.Clear(); triggers.Reset(); };
        }

        internal static void Register(Collider2D c) { colliders.Add(c); }

        static bool Live(Collider2D c)
        {
            if (!c.isActiveAndEnabled) return false;
            Rigidbody2D body = c.attachedRigidbody;
            return body == null || body.simulated;
        }

        static bool InMask(Collider2D c, int layerMask)
        {
            return c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, DefaultRaycastLayers); }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in colliders)
                if (InMask(c, layerMask) && c.Shape().OverlapsCircle(point, radius) && Live(c)) found.Add(c);
            return found.ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, DefaultRaycastLayers); }

        // Of several colliders at the point, the one with the lowest z, as in Unity.
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            Collider2D best = null;
            foreach (Collider2D c in colliders)
                if (InMask(c, layerMask) && c.Shape().Contains(point) && Live(c) && (best == null || c.transform.position.z < best.transform.position.z)) best = c;
            return best;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return Linecast(start, end, DefaultRaycastLayers); }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            Collider2D best = null;
            float bestT = 2f;
            foreach (Collider2D c in colliders)
            {
                if (!InMask(c, layerMask)) continue;
                float t = c.Shape().Cast(start, end);
                if (t >= 0f && t < bestT && Live(c))
                {
                    best = c;
                    bestT = t;
                }
            }
            if (best == null) return new RaycastHit2D();
            return new RaycastHit2D(best, start + (end - start) * bestT, (end - start).magnitude * bestT, bestT);
        }

        static bool Drives(Rigidbody2D body)
        {
            return body != null && (body.bodyType == RigidbodyType2D.Dynamic
                || body.bodyType == RigidbodyType2D.Kinematic && body.useFullKinematicContacts);
        }

        static void Step()
        {
            colliders.RemoveAll(c => c.destroyed);
            List<Collider2D> live = colliders.FindAll(Live);
            Rigidbody2D[] bodies = live.ConvertAll(c => c.attachedRigidbody).ToArray();
            Shape2D[] shapes = live.ConvertAll(c => c.Shape()).ToArray();
            List<TriggerPair> now = new List<TriggerPair>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger || !Drives(bodies[i]) && !Drives(bodies[j])) continue;
                    if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (!shapes[i].Overlaps(shapes[j])) continue;
                    now.Add(new TriggerPair { a = a, b = b, bodyA = bodies[i], bodyB = bodies[j], triggerA = a.isTrigger, triggerB = b.isTrigger });
                }
            triggers.Update(now, c => Live((Collider2D)c));
        }
    }
}
