/// <summary>
/// 待机: the NPC stays where it is.
/// </summary>
public class DefaultState : State<SeaNpc>
{
    public override void Enter(SeaNpc owner)
    {
        owner.moveOnPath.startMove = false;
    }
}
