/*
 * Drives a path-following sea monster. Init adds a ShipMove mover, copies speed and loop settings
 * into it, aims pursuit at the battle map's player ship and builds the shared state machine;
 * SetPath can then choose a cruising or path-seeking state. Contacts from the player ship and from
 * other NPC colliders become numbered BattleMap.Trigger events, and FixedUpdate reports the player
 * crossing the minAlertDis radius. The alert-circle ratio depends on playerDis, which is captured
 * when the player enters the circle. Death stops movement and unregisters the entity; when the
 * monster is killed, it also sinks the model and leaves a reward box before the object is
 * destroyed.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class Monster : SeaNpc
{
    #region 变量属性声明

    public int hp;

    public int monsterType;

    public bool reverseMove = false;


    /// <summary>
    /// Maps a sole ID to the attitude first recorded for it by ChangeEnemyList; later values for
    /// the same ID are not stored.
    /// </summary>
    public Dictionary<string, int> attitudeList = new Dictionary<string, int>();

    #endregion 变量属性声明

    /// <summary>
    /// FixedUpdate sets this true while the player ship is at or beyond minAlertDis and false while
    /// it is closer. It raises event 7 only when the stored value disagrees with the current side.
    /// </summary>
    public bool detectionDis = true;

    #region 生命周期

    // Use this for initialization
    public override void Start()
    {
        base.Start();
        if (effect != null)
        {
            effect.parent = transform;
        }
        transform.localEulerAngles = new Vector3(3.1f, -30, 180);
    }

    public override void Init()
    {
        base.Init();
        transform.position = position;
        name = ID;
        moveOnPath = gameObject.AddComponent<ShipMove>();
        moveOnPath.speed = speed;
        moveOnPath.loopType = (ShipMove.LoopType)moveType;
        moveOnPath.reverse = reverseMove;
        moveOnPath.closeLoop = true;
        moveOnPath.speed = speed;
        // Seeds the flag with the opposite of what FixedUpdate stores for the same side. The first
        // FixedUpdate therefore reports the player's current side (event 7 with 0 inside, 1
        // outside) unless the player ship is hidden.
        detectionDis = minAlertDis > Vector3.Distance(transform.position, BattleMap.instance.playerShip.transform.position) ? true : false;
        pursueTarget = BattleMap.instance.playerShip.transform;

        // The machine is created only once; SeaNpc.Start makes the same null check, so whichever
        // of the two runs first builds it.
        if (m_pStateMachine == null)
        {
            m_pStateMachine = new StateMachine<SeaNpc>(this);
            m_pStateMachine.SetGlobalStateState(new MonsterGloballState());
            m_pStateMachine.SetCurrentState(aiStage["DefaultState"]);
        }
    }

    /// <summary>
    /// 设置路线、巡航方式和目标点等
    /// </summary>
    public void SetPath(Vector3[] paths, bool moveToPath, int moveType, int pathIndex)
    {
        moveOnPath.loopType = (ShipMove.LoopType)moveType;
        this.paths = paths;
        moveOnPath.SetPath(paths);

        // With moveToPath the monster first steers to paths[pathIndex], which must be a valid
        // index here; otherwise it cruises along the path.
        if (moveToPath)
        {
            toPosAtPath = paths[pathIndex];
            SetFSM("SearchPathState");
        }
        else
        {
            // Index 0 and out-of-range indices leave the current position unchanged; only indices
            // 1 to Length-1 move the ship and the mover onto that point.
            if (pathIndex > 0 && pathIndex < paths.Length)
            {
                moveOnPath.SetCurrentPathPoint(paths[pathIndex]);
                transform.position = paths[pathIndex];
            }
            SetFSM("CruisingState");
        }
    }

    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        if (death)
            return false;

        base.ShipEnterTrigger(other, collider);

        if (collider.name == "circle")
        {
            if (attitude != 1)
            {
                shipInfo.TriggerEnter();
                // Stores the entry distance less 0.56, floored at 0.001 so that ShipStayTrigger
                // never divides by zero.
                playerDis = Mathf.Max(Vector3.Distance(other.transform.position, transform.position) - 0.56f, 0.001f);

                //进入野怪警戒圈中
                BattleMap.instance.Trigger(4, ID, soleID, 1);
            }
        }
        else
        {
            // Friendly ships (attitude 1) ignore solid contact; otherwise the player ship is
            // paused and true is returned.
            if (attitude == 1)
                return false;

            other.Pause();
            //进入野怪其他碰撞圈中
            BattleMap.instance.Trigger(1, ID, soleID, 0);
            return true;
        }

        return false;
    }

    public override void ShipExitTrigger(PlayerShip other, Collider2D collider)
    {
        if (death)
            return;
        base.ShipExitTrigger(other, collider);

        if (collider.name == "circle")
        {
            ExitAlertCircle();
            meetEnemy = false;
            //退出野怪警戒圈中
            BattleMap.instance.Trigger(5, ID, soleID, -1);
        }
    }

    public override void ShipStayTrigger(PlayerShip other, Collider2D collider)
    {
        if (death)
            return;
        base.ShipStayTrigger(other, collider);
        if (collider.name == "circle")
        {
            if (attitude != 1)
            {
                //警戒范围内
                float d = Vector3.Distance(other.transform.position, transform.position) - 0.56f;
                // Passes the fraction of the entry distance already closed. For example, entering
                // at 3.56 gives playerDis 3; a player at 2.06 then gives d = 1.5 and 1 - 1.5/3 =
                // 0.5.
                shipInfo.TriggerStay(1 - d / playerDis);
                BattleMap.instance.Trigger(6, ID, soleID, -1);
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
            // Solid colliders of living monsters or offline players raise event 16 with both sole
            // IDs. Any other collider, including their circle colliders, is handed to that model's
            // SeaNpcEnterTrigger.
            if (c is Monster && other.name != "circle")//碰到野怪
            {
                Monster m = (Monster)c;
                if (!m.death)
                {
                    //进入野怪碰撞圈中
                    BattleMap.instance.Trigger(16, soleID, c.soleID, -1);
                }
            }
            else if (c is OffLinePlayer && other.name != "circle")//碰到离线玩家
            {
                OffLinePlayer m = (OffLinePlayer)c;
                if (!m.death)
                {
                    //进入野怪碰撞圈中
                    BattleMap.instance.Trigger(16, soleID, c.soleID, -1);
                }
            }
            else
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

    /// <summary>
    /// 切换抬头
    /// </summary>
    public void SetAttitudeForNpcToPlayer(int attitude)
    {
        this.attitude = attitude;
        shipInfo.Refresh(attitude);
    }

    #endregion 生命周期

    #region 自定义方法

    /// <summary>
    /// detectionDis is updated every physics tick even while the player ship is hidden, so a
    /// crossing made while hidden never raises an event afterwards.
    /// </summary>
    void FixedUpdate()
    {
        if (death)
            return;

        if (minAlertDis>Vector3.Distance(transform.position,BattleMap.instance.playerShip.transform.position))
        {
            if (detectionDis && !BattleMap.instance.playerShip.hidePlayerShip)
            {
                BattleMap.instance.Trigger(7, ID, soleID, 0);
            }
            detectionDis = false;
        }
        else
        {
            if (!detectionDis && !BattleMap.instance.playerShip.hidePlayerShip)
            {
                BattleMap.instance.Trigger(7, ID, soleID, 1);
            }
            detectionDis = true;
        }
    }

    public void ChangeEnemyList(string soleID, int attitude)//存储当前敌对关系
    {
        print(soleID + "      " + attitude);
        // The first attitude recorded for an ID wins; duplicates are only printed.
        if (attitudeList.ContainsKey(soleID))
        {
            print("唯一di已存在" + soleID);
            return;
        };
        attitudeList.Add(soleID, attitude);
    }

    public int JudgeEnemyRelation(string soleID)//写一个数据，判断当前对象是否敌人
    {
        // Returns 0 for IDs never passed to ChangeEnemyList.
        return attitudeList.ContainsKey(soleID) ? attitudeList[soleID] : 0;
    }

    public void ChangeFlagColor(int r, int g, int b, int a, bool changeAlpha = true)
    {
        shipInfo.ChangeFlagColor(r, g, b, a, changeAlpha);
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public override void Death(bool beKilled = true)
    {
        base.Death(beKilled);
        // The mover is disabled first so that path movement does not fight the sinking tween.
        moveOnPath.enabled = false;
        death = true;
        if (beKilled)
        {
            //野怪战死亡
            BattleMap.instance.Trigger(3, ID, soleID, 1);

            // Over two seconds the model drifts 0.3 units along +Z and tilts, which matches the
            // two-second delay before DropBox.
            mode.DOMove(mode.position + Vector3.forward * 0.3f, 2f, false);
            mode.DOBlendableLocalRotateBy(new Vector3(30f, 50f, 0f), 2f);
            LoadTools.LoadGameObject("Sea", "shuihua", this.gameObject);
            // Invoke finds DropBox by its name, so renaming that method silently stops the drop.
            Invoke("DropBox", 2f);
        }
        else
        {
            Destroy(transform.gameObject);
        }
        // Unregistration and removal of the info display run on both branches.
        EntityManager.Instance().RemoveEntity(this);
        Destroy(shipInfo.gameObject);
    }

    void DropBox()
    {
        // The box is parented to the monster's parent, so it remains when the monster is destroyed
        // one second later.
        GameObject rewardbox = LoadTools.LoadGameObject("BattleMapFloat", "rewardBox", transform.parent.gameObject);
        rewardbox.transform.position = transform.position;
        Destroy(transform.gameObject, 1f);
    }
    #endregion 自定义方法
}
