/// <summary>
/// Sails the route from the point nearest to the ship; ShipMove loops it by its loop type.
/// </summary>
public class CruisingState : State<SeaNpc>
{
    public override void Enter(SeaNpc owner)
    {
        if (owner.paths.Length > 2)
        {
            owner.moveOnPath.SetPath(owner.paths);
            owner.moveOnPath.SetCurrentPathPoint(owner.transform.position);
        }
        owner.moveOnPath.MoveImmediate();
    }

    /// <summary>
    /// Keeps where the ship left the route; SearchPathState finds the way back to it.
    /// </summary>
    public override void Exit(SeaNpc owner)
    {
        owner.toPosAtPath = owner.transform.position;
    }
}
