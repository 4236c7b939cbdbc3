using UnityEngine;
using AI;

/// <summary>
/// Sails the grid to a random free cell, then on to another.
/// </summary>
public class WanderState : State<SeaNpc>
{
    Vector3 end;

    public override void Enter(SeaNpc owner)
    {
        GridManager grid = GridManager.GetInstance();
        end = SearchPathState.Sail(owner, grid.PosToMazePoint(grid.GetCanMovePos()));
    }

    public override void Execute(SeaNpc owner)
    {
        if (SearchPathState.Arrived(owner, end))
        {
            Enter(owner);
        }
    }
}
