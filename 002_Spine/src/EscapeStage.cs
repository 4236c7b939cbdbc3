using UnityEngine;
using AI;

/// <summary>
/// Sails away from frightTar toward the sea's edge; once out of its reach (minAlertDis) it
/// goes back to wandering (acto) or to its route.
/// </summary>
public class EscapeStage : State<SeaNpc>
{
    Vector3 end;

    public override void Enter(SeaNpc owner)
    {
        owner.frighting = true;
        Vector3 dir = owner.transform.position - owner.frightTar.transform.position;
        end = SearchPathState.Sail(owner, GridManager.GetInstance().FindCanMovePosByDir(owner.transform.position, dir));
    }

    public override void Execute(SeaNpc owner)
    {
        if (!SearchPathState.Arrived(owner, end))
        {
            return;
        }
        if (owner.frightTar != null && Vector3.Distance(owner.transform.position, owner.frightTar.transform.position) < owner.minAlertDis)
        {
            Enter(owner);
        }
        else
        {
            owner.SetFSM(owner.moveOnPath.loopType == ShipMove.LoopType.acto ? "WanderState" : "SearchPathState");
        }
    }

    public override void Exit(SeaNpc owner)
    {
        owner.frighting = false;
    }
}
