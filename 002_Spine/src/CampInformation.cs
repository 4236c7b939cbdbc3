/// <summary>
/// A camp object that drifts along an ocean current. Init gives it a looping ShipMove over the path
/// points of the current matching its soleID, starting at a random point. A player ship entering
/// reports event 19 for the big circle and 21 for any other collider, and returns false. Freeze
/// pauses or restarts the movement.
/// </summary>
public class CampInformation : CampFlotage
{
    public ShipMove moveOnPath;

    public float speed = 2;

    public override void Start()
    {
        base.Start();
    }

    public override void Init()
    {
        base.Init();
        // Each call to Init adds another ShipMove component, so Init is meant to run once per
        // object.
        moveOnPath = gameObject.AddComponent<ShipMove>();
        transform.position = position;
        gameObject.name = ID;

        moveOnPath.speed = speed;
        moveOnPath.loopType = ShipMove.LoopType.loop;
        moveOnPath.reverse = false;
        moveOnPath.closeLoop = false;
        OceanCurrent oceanCurrent = BattleMap.instance.GetOceanCurrent(soleID);
        // With no current for this soleID the object stays at position and does not move.
        if (oceanCurrent != null)
        {
            // The int overload excludes the upper bound: with 5 points, startIndex is 0 to 4.
            var startIndex = UnityEngine.Random.Range(0, oceanCurrent.pathPoints.Count);
            transform.position = oceanCurrent.pathPoints[startIndex];
            moveOnPath.Move(oceanCurrent.pathPoints.ToArray(), startIndex);
        }
    }

    public override bool ShipEnterTrigger(PlayerShip other, UnityEngine.Collider2D collider)
    {
        base.ShipEnterTrigger(other, collider);

        if (collider == bigCircleCollider2D)
        {
            BattleMap.instance.Trigger(19, ID, soleID, type);
        }
        else
        {
            BattleMap.instance.Trigger(21, ID, soleID, type);
        }
        return false;
    }

    public void Freeze(bool stage)
    {
        if (stage)
        {
            moveOnPath.startMove = false;
            moveOnPath.pause = true;
        }
        else
        {
            // A path that has already reached its end is not restarted when the freeze lifts.
            if (!moveOnPath.reachedEnd)
            {
                moveOnPath.startMove = true;
            }

            moveOnPath.pause = false;
        }
    }
}
