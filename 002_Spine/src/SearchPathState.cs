using UnityEngine;
using AI;

/// <summary>
/// Sails the grid path to toPosAtPath, then cruises the route from there.
/// </summary>
public class SearchPathState : State<SeaNpc>
{
    Vector3 end;

    public override void Enter(SeaNpc owner)
    {
        end = Sail(owner, GridManager.GetInstance().PosToMazePoint(owner.toPosAtPath));
    }

    public override void Execute(SeaNpc owner)
    {
        if (Arrived(owner, end))
        {
            owner.SetFSM("CruisingState");
        }
    }

    /// <summary>
    /// Sails the grid path from the ship's cell to end. Returns where that path ends, or the ship's
    /// own position when no path was found.
    /// </summary>
    internal static Vector3 Sail(SeaNpc owner, MazePoint end)
    {
        MazePoint start = GridManager.GetInstance().PosToMazePoint(owner.transform.position);
        if (start.x == end.x && start.y == end.y)
        {
            return owner.transform.position;
        }
        Vector3[] before = owner.moveOnPath.pathPoints;
        owner.ActoMove(start, end);
        Vector3[] points = owner.moveOnPath.pathPoints;
        return points != before && points.Length > 0 ? points[points.Length - 1] : owner.transform.position;
    }

    internal static bool Arrived(SeaNpc owner, Vector3 end)
    {
        return (owner.transform.position - end).sqrMagnitude < 0.0001f;
    }
}
