using UnityEngine;
using AI;

/// <summary>
/// Chases pursueTarget over the grid, planning again twice a second. After pursueTime
/// seconds, or beyond maxAlertDis, it gives up: back to its route, else wandering (acto), else idle.
/// </summary>
public class PursueState : State<SeaNpc>
{
    float startTime;

    float planTime;

    public override void Enter(SeaNpc owner)
    {
        startTime = Time.time;
        planTime = 0;
    }

    public override void Execute(SeaNpc owner)
    {
        if (owner.pursueTarget == null || Time.time - startTime > owner.pursueTime
            || Vector3.Distance(owner.transform.position, owner.pursueTarget.position) > owner.maxAlertDis)
        {
            owner.SetFSM(owner.paths.Length > 2 ? "SearchPathState" : owner.moveOnPath.loopType == ShipMove.LoopType.acto ? "WanderState" : "DefaultState");
            return;
        }
        if (owner.moveOnPath.pause || Time.time < planTime)
        {
            return;
        }
        planTime = Time.time + 0.5f;
        GridManager grid = GridManager.GetInstance();
        MazePoint start = grid.PosToMazePoint(owner.transform.position);
        MazePoint end = grid.PosToMazePoint(owner.pursueTarget.position);
        if (start.x == end.x && start.y == end.y)
        {
            owner.moveOnPath.startMove = false;
        }
        else
        {
            owner.ActoMove(start, end);
        }
    }
}
