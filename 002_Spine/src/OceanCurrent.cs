using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A current along a route, drawn in the sea's colour. Init lays a trigger box over each
/// span of path; the player ship sailing into one is carried along the curved route (pathPoints)
/// from the nearest point to its end, faster by speedAcce. A frozen current carries nobody.
/// </summary>
public class OceanCurrent : CollisionModel
{
    public Vector3[] path;

    public List<Vector3> pathPoints = new List<Vector3>();

    public float r, g, b, a;

    public float speedAcce = 1f;

    public float width = 0.6f;

    bool freeze;

    public override void Init()
    {
        base.Init();
        pathPoints = new List<Vector3>(SWS.WaypointManager.GetCurvedPoints(path));
        LineRenderer line = GetComponentInChildren<LineRenderer>(true);
        if (line != null)
        {
            line.positionCount = pathPoints.Count;
            line.SetPositions(pathPoints.ToArray());
            line.material.color = new Color(r, g, b, a);
        }
        for (int i = 1; i < path.Length; i++)
        {
            GameObject span = new GameObject("span" + i);
            span.transform.SetParent(transform, false);
            span.transform.position = (path[i - 1] + path[i]) * 0.5f;
            span.transform.right = path[i] - path[i - 1];
            BoxCollider2D box = span.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2((path[i] - path[i - 1]).magnitude, width);
        }
    }

    public void Freeze(bool stage)
    {
        freeze = stage;
    }

    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        base.ShipEnterTrigger(other, collider);
        if (freeze || other.actoMove)
        {
            return false;
        }
        int nearest = 0;
        for (int i = 1; i < pathPoints.Count; i++)
        {
            if (Vector3.Distance(pathPoints[i], other.transform.position) < Vector3.Distance(pathPoints[nearest], other.transform.position))
            {
                nearest = i;
            }
        }
        if (nearest >= pathPoints.Count - 1)
        {
            return false;
        }
        other.MoveOnOceanCurrent();
        other.SetSpeedAcce(speedAcce);
        other.shipMove.Move(pathPoints.ToArray(), nearest + 1);
        return true;
    }
}
