/*
 * Runs an offline player's ship as an AI NPC that patrols back and forth and chases the player.
 * Init sets a ping-pong ShipMove, alert radii of 2 and 4, a pursuit time of 20 and the shared
 * state machine. FixedUpdate switches between PursueState and SearchPathState based on the
 * distance to pursueTarget. The trigger callbacks raise numbered BattleMap events for alert-circle
 * and collision contact. Death follows the same sink-then-drop sequence as Monster but spawns a
 * player reward box and reports the death in both branches.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 离线玩家
/// </summary>
public class OffLinePlayer : SeaNpc
{

    #region 生命周期

    #endregion 生命周期


    #region 自定义方法

    public override void Init()
    {
        base.Init();
        transform.position = position;
        name = ID;
        moveOnPath = gameObject.AddComponent<ShipMove>();
        moveOnPath.loopType = ShipMove.LoopType.pingPong;//怪物来回巡逻
        moveOnPath.reverse = false;
        moveOnPath.closeLoop = true;
        moveOnPath.speed = speed;

        // The gap between the radii gives hysteresis: pursuit starts inside 2 and is dropped only
        // beyond 4.
        maxAlertDis = 4f;
        minAlertDis = 2f;
        pursueTarget = BattleMap.instance.playerShip.transform;
        pursueTime = 20;

        if (m_pStateMachine == null)
        {
            m_pStateMachine = new StateMachine<SeaNpc>(this);
            m_pStateMachine.SetGlobalStateState(new MonsterGloballState());
            m_pStateMachine.SetCurrentState(aiStage["DefaultState"]);
        }
    }

    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        if (death)
            return false;


        base.ShipEnterTrigger(other, collider);

        if (collider.name == "circle")//进入警戒范围
        {
            if (attitude != 1)
            {
                shipInfo.TriggerEnter();
                playerDis = Mathf.Max(Vector3.Distance(other.transform.position, transform.position) - 0.56f, 0.001f);
                // Entering the alert circle starts pursuit at once for non-friendly ships.
                SetFSM("PursueState");
                //进入离线玩家警戒圈中
                BattleMap.instance.Trigger(4, ID, soleID, 2);
            }
        }
        else
        {
            // Any non-circle contact pauses the player ship and stops this one. Friendly ships
            // raise event 12 instead of 1; both cases return true.
            other.Pause();
            Stop();

            if (attitude == 1)
            {
                //进入我方处离线玩家的碰撞圈
                BattleMap.instance.Trigger(12, ID, soleID, -1);
                return true;

            }
            else
            {
                //进入离线玩家碰撞圈
                BattleMap.instance.Trigger(1, ID, soleID, 1);
                return true;
            }
        }
        return false;
    }

    public override void ShipExitTrigger(PlayerShip other, Collider2D collider)
    {
        if (death)
            return;

        base.ShipExitTrigger(other, collider);

        // Exit and stay test the collider type, not the name "circle" that ShipEnterTrigger
        // checks.
        if (collider is CircleCollider2D)
        {
            ExitAlertCircle();
        }
    }

    public override void ShipStayTrigger(PlayerShip other, Collider2D collider)
    {
        if (death)
            return;

        base.ShipStayTrigger(other, collider);
        if (collider is CircleCollider2D)
        {
            if (attitude != 1)
            {
                //警戒范围内
                float d = Vector3.Distance(other.transform.position, transform.position) - 0.56f;
                // playerDis comes from the entry distance in ShipEnterTrigger; the argument is the
                // fraction of that distance already closed.
                shipInfo.TriggerStay(1 - d / playerDis);
                BattleMap.instance.Trigger(6, ID, soleID, -1);
            }
        }
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public override void Death(bool beKilled = true)
    {
        base.Death(beKilled);
        death = true;
        if (beKilled)
        {
            LoadTools.LoadGameObject("Sea", "shuihua", this.gameObject);
            mode.DOMove(mode.position + Vector3.forward * 0.3f, 2f, false);
            mode.DOBlendableLocalRotateBy(new Vector3(30f, 50f, 0f), 2f);
            Invoke("DropBox", 2f);
        }
        else
        {
            Destroy(transform.gameObject);
        }
        // Event 3 is raised whether or not the ship was killed, and this death path does not
        // disable the mover.
        Destroy(shipInfo.gameObject);

        //离线玩家战死亡
        BattleMap.instance.Trigger(3, ID, soleID, 2);
        EntityManager.Instance().RemoveEntity(this);
    }

    void DropBox()
    {
        // The box is parented to this ship's parent, so it remains after the ship is destroyed one
        // second later.
        GameObject rewardbox = LoadTools.LoadGameObject("BattleMapFloat", "playerRewardBox", transform.parent.gameObject);
        rewardbox.transform.position = transform.position;
        Destroy(transform.gameObject, 1f);
    }
    #endregion 自定义方法

    void FixedUpdate()
    {
        // Friendly ships never switch states here.
        if (death || attitude == 1)
            return;

        // Re-reads the player ship when the target has been cleared.
        if (pursueTarget == null)
        {
            pursueTarget = BattleMap.instance.playerShip.transform;
        }

        if (maxAlertDis < Vector3.Distance(transform.position, pursueTarget.position))
        {
            // Beyond maxAlertDis, only a ship currently in PursueState falls back to
            // SearchPathState; other states are left alone.
            if (!(m_pStateMachine.CurrentState() is SearchPathState))
            {
                if(m_pStateMachine.CurrentState() is PursueState)
                SetFSM("SearchPathState");
            }
        }
        else
        {
            // Inside minAlertDis, pursuit starts and event 17 is raised once per switch; between
            // the two radii nothing changes.
            if (minAlertDis > Vector3.Distance(transform.position, pursueTarget.position))
            {
                if (!(m_pStateMachine.CurrentState() is PursueState))
                {
                    SetFSM("PursueState");
                    BattleMap.instance.Trigger(17, ID, soleID,-1);
                }
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (death)
            return;

        CollisionModel c = other.GetComponentInParent<CollisionModel>();
        if (c != null)
        {
            // Solid colliders of living offline players and monsters raise event 16. A monster
            // collider named "circle" reaches the last branch, because non-circle monster
            // colliders were taken above, and is passed to its SeaNpcEnterTrigger. All other
            // colliders are ignored.
            if (c is OffLinePlayer && other.name != "circle")//碰到离线玩家
            {
                OffLinePlayer m = (OffLinePlayer)c;
                if (!m.death)
                {
                    //进入离线玩家碰撞圈中
                    BattleMap.instance.Trigger(16, soleID, c.soleID, -1);
                }
            }
            else if (c is Monster && other.name != "circle")//碰到野怪
            {
                Monster m = (Monster)c;
                if (!m.death)
                {
                    //进入野怪碰撞圈中
                    BattleMap.instance.Trigger(16, soleID, c.soleID, -1);
                }
            }
            else if(c is Monster && other.name != "FindCircle")//玩家和野怪相遇圈
            {
                c.SeaNpcEnterTrigger(this, other);
            }
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (death)
            return;
        CollisionModel c = other.GetComponentInParent<CollisionModel>();
        if (c != null)
        {

        }
    }
}
