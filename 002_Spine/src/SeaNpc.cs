/*
 * Base for AI-driven sea NPCs. It holds path, speed, alert and pursuit settings, keeps a
 * name-to-state table and runs a StateMachine<SeaNpc> that Update ticks every frame while the NPC
 * is alive. Awake fills the table. Start builds the machine if a subclass Init has not, picks an
 * initial state from the mover's loop type, moveToPath and paths, then registers the entity.
 * Pathfinding goes through GridManager and the mover. Hide, Reset, Freeze, Stop and Resume pause
 * and restore movement, and lockFreeze lets a level-1 freeze block level-2 releases.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using AI;

public class SeaNpc : CollisionModel
{
    #region 变量属性声明

    /// <summary>
    /// 沿路径移动
    /// </summary>
    public ShipMove moveOnPath;

    /// <summary>
    /// 移动形式
    /// </summary>
    public int moveType;

    /// <summary>
    /// 速度
    /// </summary>
    public float speed;

    /// <summary>
    /// 路径点
    /// </summary>
    public Vector3[] paths;

    /// <summary>
    /// 怪物的态度
    /// </summary>
    public int attitude;

    public AITypeEnum aiType;

    public GameObject frightTar;

    /// <summary>
    /// 恐惧中
    /// </summary>
    public bool frighting;

    //野怪遭遇玩家中
    public bool meetEnemy;

    /// <summary>
    /// 状态管理器
    /// </summary>
    protected StateMachine<SeaNpc> m_pStateMachine = null;

    /// <summary>
    /// 玩家的transform
    /// </summary>
    public Transform pursueTarget;

    /// <summary>
    /// 路径点
    /// </summary>
    public int pathIndex;

    public Vector3 toPosAtPath;

    /// <summary>
    /// Holds 0 when free and 1 after Freeze(_, 1); while it holds 1, Freeze(false, 2) does nothing.
    /// </summary>
    private int lockFreeze = 0;

    public NpcShipInfo shipInfo;

    public Transform mode;

    public Transform effect;

    /// <summary>
    /// Distance recorded when the player enters the alert circle; subclasses divide by it in their
    /// stay handlers.
    /// </summary>
    protected float playerDis;

    public bool moveToPath;

    public float minAlertDis;

    /// <summary>
    /// State objects keyed by name; SetFSM accepts only the six keys filled in Awake.
    /// </summary>
    public Dictionary<string, State<SeaNpc>> aiStage = new Dictionary<string, State<SeaNpc>>();

    /// <summary>
    /// Large defaults that subclasses such as OffLinePlayer overwrite.
    /// </summary>
    public float maxAlertDis = 9999f;

    public int pursueTime = int.MaxValue;

    #endregion 变量属性声明

    #region 生命周期

    void Awake()
    {
        aiStage.Add("DefaultState", new DefaultState());
        aiStage.Add("CruisingState", new CruisingState());
        aiStage.Add("EscapeStage", new EscapeStage());
        aiStage.Add("PursueState", new PursueState());
        aiStage.Add("SearchPathState", new SearchPathState());
        aiStage.Add("WanderState", new WanderState());
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();
        if (m_pStateMachine == null)
        {
            m_pStateMachine = new StateMachine<SeaNpc>(this);
            m_pStateMachine.SetGlobalStateState(new MonsterGloballState());
            m_pStateMachine.SetCurrentState(aiStage["DefaultState"]);
        }

        // Each branch switches state only while the machine is still in DefaultState, so a state
        // set by Init or SetPath before Start is kept.
        if (moveOnPath.loopType == ShipMove.LoopType.acto)
        {
            if (m_pStateMachine.CurrentState() is DefaultState)
            {
                SetFSM("WanderState");
            }
        }
        else if (moveToPath)
        {
            // pathIndex must be a valid index into paths here.
            toPosAtPath = paths[pathIndex];
            if (m_pStateMachine.CurrentState() is DefaultState)
            {
                SetFSM("SearchPathState");
            }
        }
        else
        {
            moveOnPath.SetPath(paths);
            // The start point is paths[pathIndex] for indices 1 to Length-1, otherwise paths[0].
            // With no path points, the ship stays in DefaultState.
            if (pathIndex > 0 && pathIndex < paths.Length)
            {
                moveOnPath.SetCurrentPathPoint(paths[pathIndex]);
                transform.position = paths[pathIndex];
                if (m_pStateMachine.CurrentState() is DefaultState)
                {
                    SetFSM("CruisingState");
                }
            }
            else if (paths.Length > 0)
            {
                transform.position = paths[0];
                if (m_pStateMachine.CurrentState() is DefaultState)
                {
                    SetFSM("CruisingState");
                }
            }
        }
        // Registration follows state setup; Monster and OffLinePlayer remove the entity again on
        // death.
        EntityManager.Instance().RegisterEntity(this);
    }

    public void ExitAlertCircle()
    {
        shipInfo.TriggerExit();
    }

    public override void Update()
    {
        if (death)
            return;

        base.Update();
        // The state machine advances every frame; dead NPCs skip this and base.Update.
        m_pStateMachine.SMUpdate();
    }

    //根据迷雾了解显示不显示
    public override void Visibility()
    {
        base.Visibility();
        if (death)
            return;
        MazePoint _mp = GridManager.GetInstance().PosToMazePoint(transform.position);
        // The info display is shown when the grid cell under the ship has bit 2 or bit 4 set in
        // ways, and hidden otherwise.
        if ((GridManager.GetInstance().ways[_mp.x, _mp.y] & 2) > 0 || (GridManager.GetInstance().ways[_mp.x, _mp.y] & 4) > 0)
        {
            shipInfo.Hide(false);
        }
        else
        {
            shipInfo.Hide(true);
        }
    }

    #endregion 生命周期

    #region 自定义方法


    /// <summary>
    /// 设置状态机的状态
    /// </summary>
    /// <param name="fsm"></param>状态机中状态的名称
    public void SetFSM(string fsm)
    {
        // Unknown names are ignored without any change of state.
        if (aiStage.ContainsKey(fsm))
        {
            m_pStateMachine.ChangeState(aiStage[fsm]);
        }

    }

    /// <summary>
    /// 寻路
    /// </summary>
    /// <param name="start"></param>起始结点
    /// <param name="end"></param>结束结点
    /// <param name="path"></param>路径
    /// <returns></returns>
    public bool FindPath(MazePoint start, MazePoint end, out List<Vector3> path)
    {
        path = new List<Vector3>();
        int i = 0;
        while (true)
        {
            // On success, the first point is replaced with the ship's exact world position so
            // movement starts where the ship is. A path of one point is not accepted, and the
            // search repeats.
            bool isCanArrive = GridManager.GetInstance().OnSearch(start, end, out path);
            if (isCanArrive)
            {
                path[0] = transform.position;
                if (path.Count > 1)
                    return true;
            }
            else
            {
                Debug.Log(start.x + "start" + start.y + "无路可走" + end.x + "end" + end.y);
                // On failure, the target becomes the cell of a movable position from
                // GetCanMovePos(transform.position), and the search repeats.
                end = GridManager.GetInstance().PosToMazePoint(GridManager.GetInstance().GetCanMovePos(transform.position));
            }

            i++;
            // The loop ends after 101 attempts and returns false with whatever path the last
            // search produced.
            if (i > 100)
            {
                Debug.Log(start.x + "start" + start.y + "无路可走" + end.x + "end" + end.y);
                break;
            }
        }


        return false;

    }

    public StateMachine<SeaNpc> GetFSM()
    {
        return m_pStateMachine;
    }

    /// <summary>
    /// 巡径移动
    /// </summary>
    public void ActoMove()
    {
        MazePoint start = GridManager.GetInstance().PosToMazePoint(transform.position);
        MazePoint end = GridManager.GetInstance().PosToMazePoint(GridManager.GetInstance().GetCanMovePos());
        List<Vector3> path;
        if (FindPath(start, end, out path))
        {
            // Grid points are smoothed by GetCurvedPoints and handed to the mover with 0 as the
            // second argument.
            moveOnPath.Move(SWS.WaypointManager.GetCurvedPoints(path.ToArray()), 0);
        }
    }

    /// <summary>
    /// 巡径移动
    /// </summary>
    public void ActoMove(MazePoint start, MazePoint end)
    {
        List<Vector3> path;
        if (FindPath(start, end, out path))
        {
            moveOnPath.Move(SWS.WaypointManager.GetCurvedPoints(path.ToArray()), 0);
        }
    }

    public override void Hide()
    {
        base.Hide();
        // Records in stage whether the ship was idle (true) or moving (false). Reset later calls
        // Freeze(stage, 0), so a moving ship resumes and an idle one stays stopped.
        if (moveOnPath != null && moveOnPath.startMove)
        {
            stage = false;
        }
        else
        {
            stage = true;
        }

        Stop();
    }

    public void SetShipAlertValue(float alertValue)
    {
        minAlertDis = alertValue;
    }

    public override void Reset()
    {
        base.Reset();

        ExitAlertCircle();
        Freeze(stage, 0);
    }

    /// <summary>
    /// 怪物停止
    /// </summary>
    public virtual void Stop()
    {
        if (moveOnPath != null)
        {
            // Both flags are set so that Resume can undo them separately.
            moveOnPath.startMove = false;
            moveOnPath.pause = true;
        }
    }

    /// <summary>
    /// 怪物恢复
    /// </summary>
    public virtual void Resume()
    {
        if (moveOnPath != null)
        {
            // A mover that has already reached its end is unpaused but not restarted.
            if (!moveOnPath.reachedEnd)
            {
                moveOnPath.startMove = true;
            }
            moveOnPath.pause = false;
        }

        if (m_pStateMachine != null)
        {
            m_pStateMachine.ResumeState();
        }
    }

    public virtual void Freeze(bool stage, int lockFreeze)
    {
        // Trace: Freeze(true, 1) stops the ship and sets the lock. A later Freeze(false, 2)
        // returns here, while Freeze(false, 0) or Freeze(false, 1) clears the lock and resumes.
        if (!stage && this.lockFreeze == 1 && lockFreeze == 2)
            return;


        if (lockFreeze == 1)
        {
            this.lockFreeze = lockFreeze;
        }

        if (stage)
        {
            Stop();
        }
        else
        {
            this.lockFreeze = 0;
            Resume();
        }
    }

    /// <summary>
    /// 胜利
    /// </summary>
    public virtual void Win()
    {
        frighting = false;
        Resume();
    }

    /// <summary>
    /// 失败
    /// </summary>
    public virtual void Lose()
    {
        // Calls Death with its default beKilled of true, so a loss counts as being killed.
        Death();
    }

    /// <summary>
    /// 设置野怪追击
    /// </summary>
    public void SetMonsterPursue(bool pursue, Transform target)
    {
        pursueTarget = target;
        if (pursue)
        {
            if (!(m_pStateMachine.CurrentState() is PursueState))
            {
                SetFSM("PursueState");
            }
        }
        else
        {
            // Without pursuit, the NPC returns to SearchPathState only when it has more than two
            // path points; otherwise its state is kept.
            if (paths.Length > 2)
            {
                if (!(m_pStateMachine.CurrentState() is SearchPathState))
                {
                    SetFSM("SearchPathState");
                }
            }
        }
    }

    #endregion 自定义方法

    public override bool HandleMessage(Telegram telegram)
    {
        // Telegrams are passed to the state machine, and false is returned whatever it does.
        m_pStateMachine.HandleMessage(telegram);
        return false;
    }
}
