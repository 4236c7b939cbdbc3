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
        moveOnPath = gameObject.AddComponent<ShipMove>();
        transform.position = position;
        gameObject.name = ID;

        moveOnPath.speed = speed;
        moveOnPath.loopType = ShipMove.LoopType.loop;
        moveOnPath.reverse = false;
        moveOnPath.closeLoop = false;
        OceanCurrent oe = BattleMap.instance.GetOceanCurrent(soleID);
        if (oe != null)
        {
            var ran = UnityEngine.Random.Range(0, oe.pathPoints.Count);
            transform.position = oe.pathPoints[ran];
            moveOnPath.Move(oe.pathPoints.ToArray(), ran);
        }
    }

    public override bool ShipEnterTrigger(PlayerShip other, UnityEngine.Collider2D collider)
    {
        base.ShipEnterTrigger(other, collider);

        if (collider == bigCircleCollider2D)
        {
            BattleMap.instance.Trigger(19, ID, soleID, (int)type);
        }
        else
        {
            BattleMap.instance.Trigger(21, ID, soleID, (int)type);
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
            if (!moveOnPath.reachedEnd)
            {
                moveOnPath.startMove = true;
            }

            moveOnPath.pause = false;
        }
    }
}
