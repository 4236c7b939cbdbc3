// Stand-in for the Unity engine (UnityEngine): the geometry behind the 2D colliders. A shape in world
// space is a circle or a closed outline; overlap, point and segment tests are exact. Touching counts.
namespace UnityEngine
{
    sealed class Shape2D
    {
        bool circle;
        Vector2 center, min, max;
        float radius;
        Vector2[] path = new Vector2[0];

        internal void SetCircle(Vector2 c, float r)
        {
            circle = true;
            center = c;
            radius = r;
            min = new Vector2(c.x - r, c.y - r);
            max = new Vector2(c.x + r, c.y + r);
        }

        internal void SetPath(Vector2[] points)
        {
            circle = false;
            path = points;
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 p in points)
            {
                min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
            }
        }

        bool Empty { get { return !circle && path.Length < 3; } }

        static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

        internal bool Contains(Vector2 p)
        {
            if (circle) return (p - center).sqrMagnitude <= radius * radius;
            if (Empty || p.x < min.x || p.x > max.x || p.y < min.y || p.y > max.y) return false;
            bool inside = false;
            for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
            {
                Vector2 a = path[i], b = path[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        float EdgeDistanceSq(Vector2 p)
        {
            float best = float.MaxValue;
            for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
            {
                Vector2 a = path[j], ab = path[i] - a;
                float len = ab.sqrMagnitude;
                float t = len == 0f ? 0f : Mathf.Clamp(Vector2.Dot(p - a, ab) / len, 0f, 1f);
                best = Mathf.Min(best, (a + ab * t - p).sqrMagnitude);
            }
            return best;
        }

        internal bool OverlapsCircle(Vector2 c, float r)
        {
            if (c.x + r < min.x || c.x - r > max.x || c.y + r < min.y || c.y - r > max.y || Empty) return false;
            if (circle) return (c - center).sqrMagnitude <= (r + radius) * (r + radius);
            return Contains(c) || EdgeDistanceSq(c) <= r * r;
        }

        internal bool Overlaps(Shape2D o)
        {
            if (o.max.x < min.x || o.min.x > max.x || o.max.y < min.y || o.min.y > max.y || Empty || o.Empty) return false;
            if (circle) return o.OverlapsCircle(center, radius);
            if (o.circle) return OverlapsCircle(o.center, o.radius);
            for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                for (int k = 0, l = o.path.Length - 1; k < o.path.Length; l = k++)
                {
                    float t;
                    if (Intersect(path[j], path[i], o.path[l], o.path[k], out t)) return true;
                }
            return Contains(o.path[0]) || o.Contains(path[0]);
        }

        // Where segment a-b meets segment c-d, as a fraction of a-b.
        static bool Intersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out float t)
        {
            Vector2 r = b - a, s = d - c, ac = c - a;
            float den = Cross(r, s);
            t = 0f;
            if (den == 0f) return false;
            t = Cross(ac, s) / den;
            float u = Cross(ac, r) / den;
            return t >= 0f && t <= 1f && u >= 0f && u <= 1f;
        }

        // The fraction of segment a-b at which it first touches the shape (0 if a lies inside), or -1.
        internal float Cast(Vector2 a, Vector2 b)
        {
            if (Empty) return -1f;
            if (Contains(a)) return 0f;
            Vector2 d = b - a;
            if (circle)
            {
                Vector2 f = a - center;
                float qa = d.sqrMagnitude, qb = 2f * Vector2.Dot(f, d), qc = f.sqrMagnitude - radius * radius;
                float disc = qb * qb - 4f * qa * qc;
                if (qa == 0f || disc < 0f) return -1f;
                float t = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
                return t >= 0f && t <= 1f ? t : -1f;
            }
            float best = -1f;
            for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
            {
                float t;
                if (Intersect(a, b, path[j], path[i], out t) && (best < 0f || t < best)) best = t;
            }
            return best;
        }
    }
}
