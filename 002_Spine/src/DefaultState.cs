/// <summary>
/// The NPC stays where it is.
/// </summary>
public class DefaultState : State<SeaNpc>
{
    public override void Enter(SeaNpc owner)
    {
        owner.moveOnPath.startMove = false;
    }
}
