// Stand-in for Simple Waypoint System (SWS.WaypointManager): the curved path through waypoints
// (a Catmull-Rom spline through every point, ends included) and the editor's path gizmos (no-ops).
using UnityEngine;

namespace SWS
{
    public static class WaypointManager
    {
        const int SegmentsPerSpan = 10;

        public static Vector3[] GetCurvedPoints(Vector3[] points)
        {
            if (points.Length < 2) return (Vector3[])points.Clone();
            int spans = points.Length - 1;
            Vector3[] curve = new Vector3[spans * SegmentsPerSpan + 1];
            curve[0] = points[0];
            for (int i = 0; i < spans; i++)
            {
                // The ends are mirrored so the curve starts and stops along the first and last spans.
                Vector3 p0 = i > 0 ? points[i - 1] : 2f * points[0] - points[1];
                Vector3 p1 = points[i], p2 = points[i + 1];
                Vector3 p3 = i + 2 < points.Length ? points[i + 2] : 2f * p2 - p1;
                for (int s = 1; s <= SegmentsPerSpan; s++)
                {
                    float t = (float)s / SegmentsPerSpan, t2 = t * t, t3 = t2 * t;
                    curve[i * SegmentsPerSpan + s] = 0.5f * (2f * p1 + (p2 - p0) * t
                        + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
                }
            }
            return curve;
        }

        public static void DrawCurved(Vector3[] points) { }

        public static void DrawStraight(Vector3[] points) { }
    }
}
