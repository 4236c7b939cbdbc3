// Stand-in for the Unity engine (UnityEngine): Physics2D queries (OverlapCircleAll, OverlapPoint,
// Linecast) over the enabled colliders of active objects, and the trigger messages after each fixed
// step. As in Unity, queries hit triggers too and a line starting inside a collider hits it at its
// start; trigger messages need at least one trigger in the pair and a Rigidbody2D on one side.
// Layer collision settings are not kept: every layer meets every layer.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        Collider2D m_Collider;
        Vector2 m_Point;

        internal RaycastHit2D(Collider2D collider, Vector2 point)
        {
            m_Collider = collider;
            m_Point = point;
        }

        public Collider2D collider { get { return m_Collider; } }
        public Vector2 point { get { return m_Point; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly TriggerTracker triggers = new TriggerTracker("OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerExit2D");

        static Physics2D()
        {
            Host.FixedStep += () => triggers.Step(colliders, c => c.Shape(), (a, b) => a.Overlaps(b), c => c.isTrigger, c => c.attachedRigidbody);
            Host.Resetting += () => { colliders.Clear(); triggers.Reset(); };
        }

        internal static void Register(Collider2D c) { colliders.Add(c); }

        static bool InMask(Collider2D c, int layerMask)
        {
            return c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, DefaultRaycastLayers); }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in colliders)
                if (InMask(c, layerMask) && c.Shape().OverlapsCircle(point, radius)) found.Add(c);
            return found.ToArray();
        }

        // Of several colliders at the point, the one with the lowest z, as in Unity.
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            Collider2D best = null;
            foreach (Collider2D c in colliders)
                if (InMask(c, layerMask) && c.Shape().Contains(point) && (best == null || c.transform.position.z < best.transform.position.z)) best = c;
            return best;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            Collider2D best = null;
            float bestT = 2f;
            foreach (Collider2D c in colliders)
            {
                if (!InMask(c, layerMask)) continue;
                float t = c.Shape().Cast(start, end);
                if (t >= 0f && t < bestT)
                {
                    best = c;
                    bestT = t;
                }
            }
            if (best == null) return new RaycastHit2D();
            return new RaycastHit2D(best, start + (end - start) * bestT);
        }
    }
}
