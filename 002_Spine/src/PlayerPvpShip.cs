/*
 * Represents a ship in a PvP match, either the local player's or another player's, driven by
 * server messages. Start subscribes ReciveEventHandler to SocketHelper, and OnDestroy removes it;
 * InitShip sets the ID, camp, model, speed and robot flag. Messages addressed to this ship's ID
 * stop, respawn, hide, re-speed or move it, and attach or clear a package marker and a compass.
 * For the local player, InitDrag adds the drag controller and its path line, after which Stop also
 * clears any drag in progress.
 */
using System.Globalization;
using UnityEngine;
using System.Collections;

public class PlayerPvpShip : CollisionModel {


    #region 变量属性声明

    public string pvpPlayerId;
    public int camp;
    public bool isPlayer;
    public SpriteRenderer spriteCamp;
    public Transform rootShip;

    /// <summary>
    /// 0_load 1_ImDady 2_Stop 3_Die 4_Born
    /// </summary>
    public int state;
    public BattleMapShipPvpMove shipMove;
    public BattleMapShipPvpDrag pvpDrag;
    public GameObject objDrag;

    public bool isRobot;//机器人

    /// <summary>
    /// Set by SetFriendShip; Hide messages change the layer only of ships for which this is false.
    /// </summary>
    bool _isPlayerFriend;
    public GameObject objTip;
    public GameObject objCompass;
    #endregion 变量属性声明

    public bool live = true;
    #region 生命周期

    // Use this for initialization
    void Awake()
    {
        // The drag handle and compass stay hidden until InitDrag or a package message turns them
        // on.
        objDrag.SetActive(false);
        objCompass.SetActive(false);
    }

    public override void Start()
    {
        base.Start();
        transform.localEulerAngles = new Vector3(0, 0, -90);
        SocketHelper.GetInstance().reciveEvent += ReciveEventHandler;
    }

    public void SetFriendShip(bool v)
    {
        _isPlayerFriend = v;
        spriteCamp.sprite = LoadTools.LoadAtlasSprite("AtlasSea", v ? "New_HP_sea04" : "New_HP_sea03");
    }

    internal void InitShip(string pid, int c, string shipAB, float speed = 1)
    {
        pvpPlayerId = pid;
        camp = c;

        LoadTools.LoadGameObject("ShipModel", shipAB, rootShip.gameObject);
        shipMove.SetSpeed(speed);
        // IDs beginning with "robot" mark robot ships.
        if (pvpPlayerId.StartsWith("robot"))
        {
            isRobot = true;
        }
    }

    void OnDestroy()
    {
        SocketHelper.GetInstance().reciveEvent -= ReciveEventHandler;
    }

    /// <summary>
    ///24  游戏结束，禁用移动脚本
    ///25  出生
    ///26  状态变更
    /// 　37  速度变更
    ///32　拖拽移动
    /// </summary>
    /// <param name="arrReceiveData"></param>
    void ReciveEventHandler(string[] arrReceiveData)
    {

        if (int.Parse(arrReceiveData[0]) == (int)PvpMsg.NoticeRoomClose)
        {
            shipMove.enabled = false;
        }
        else
        {
            if (arrReceiveData.Length < 2 || arrReceiveData[1] != pvpPlayerId) return;
            int code = int.Parse(arrReceiveData[0]);

            if (code == (int)PvpMsg.OnDragStart)
            {
            }
            else if (code == (int)PvpMsg.NoticeBattleBegin)
            {

                // Battle start halts any path and drag in progress.
                Stop();
            }


            else if (code == (int)PvpMsg.PlayerState)
            {
                SetState(int.Parse(arrReceiveData[2]));
            }
            else if (code == (int)PvpMsg.ReLive)
            {
                //出生
                SetBornPos(float.Parse(arrReceiveData[2], CultureInfo.InvariantCulture), float.Parse(arrReceiveData[3], CultureInfo.InvariantCulture));
                // Respawn puts the ship on layer 0; for the local player, the camera pans to the
                // new position with argument 1.
                LoadTools.ChangeLayer(gameObject, 0);
                if (isPlayer)
                {
                    BattleMap.instance.cameraDrag.MoveToPos(transform.position, 1);
                }

            }
            else if (code == (int)PvpMsg.Hide)
            {

                // Only other players' ships that are not friendly change layer: payload "1" puts
                // them on layer 1 and anything else on layer 0. The local player and friends are
                // never touched.
                if (!isPlayer)
                {
                    //是否展示，(敌方)
                    if (arrReceiveData[2] == "1")
                    {
                        if (!_isPlayerFriend)
                        {
                            LoadTools.ChangeLayer(gameObject, 1);
                        }
                    }
                    else
                    {
                        if (!_isPlayerFriend)
                        {
                            LoadTools.ChangeLayer(gameObject, 0);
                        }
                    }
                }
            }
            else if (code == (int)PvpMsg.ChangeSpeed)
            {
                shipMove.SetSpeed(float.Parse(arrReceiveData[2], CultureInfo.InvariantCulture) / 100f);
            }
            else if (code == (int)PvpMsg.WithWuzi)
            {
                // DestroyImmediate is required for this loop: Destroy would defer removal,
                // childCount would not drop and the loop would never end.
                while(objTip.transform.childCount>0)
                {
                    DestroyImmediate(objTip.transform.GetChild(0).gameObject) ;
                }
                // Payload 1 attaches the package marker and shows the compass only on the local
                // player's ship. Any other value leaves the marker cleared and hides the compass.
                if (int.Parse(arrReceiveData[2]) == 1)
                {
                    LoadTools.LoadGameObject("BattleMapFloat", "PackageBox_ship", objTip);
                    if (isPlayer)
                        objCompass.SetActive(true);
                }
                else
                {
                    objCompass.SetActive(false);
                }
            }
            else if (code == (int)PvpMsg.UpdatePos)
            {

                Vector3 pos = new Vector3(float.Parse(arrReceiveData[2], CultureInfo.InvariantCulture), float.Parse(arrReceiveData[3], CultureInfo.InvariantCulture), 0);
                // Moves toward the reported x and y with z at 0; the 1 is passed through to
                // MoveTo.
                shipMove.MoveTo(pos, 1);
            }

        }


    }

    IEnumerator ImDady()
    {
        yield return new WaitForSeconds(5);
        SetState(1);
    }
     
    public override void Update()
    {
        base.Update();
        // While shown, the compass turns each frame toward the object BattleMap returns for this
        // ship's camp.
        if (objCompass.activeSelf)
        {

            objCompass.transform.LookAt(BattleMap.instance.GetPvpCamp(camp).transform);
        }
    }

    void SetState(int state)
    {
        Debug.Log("## SetState "+ID + "： " + state);

        switch (state)
        {
            case 1:
                break;
            case 2:
                Stop();

                break;
            case 3:
                // State 3 stops the ship, parks it at (3000, 3000, 3000) and removes any package
                // marker.
                Stop();
                transform.position = new Vector3(3000, 3000, 3000);
                while (objTip.transform.childCount > 0)
                {
                    DestroyImmediate(objTip.transform.GetChild(0).gameObject);
                }
                break;
            case 4:

                break;
            default:
                break;
        }

        this.state = state;
    }

    #endregion 生命周期

    #region 自定义方法

    public void Stop()
    {
        // pvpDrag exists only after InitDrag, hence the null check.
        if (pvpDrag != null)
        {
            pvpDrag.Clear();
        }
        shipMove.PathClear();
    }

    public void InitDrag(GameObject objDragBeacon)
    {
        // Wires a new drag component to the beacon, this player ID and the shared mover, and marks
        // the mover as the player's.
        pvpDrag = objDrag.AddComponent<BattleMapShipPvpDrag>();
        pvpDrag.touch = objDragBeacon;
        pvpDrag.playerId = pvpPlayerId;
        pvpDrag.shipMove = shipMove;
        objDrag.SetActive(true);
        shipMove.isPlayer = true;
        // The line is parented under rootMonster and named after the player ID, so each player
        // gets a separately named line.
        GameObject customLine = LoadTools.LoadGameObject("BattleMap", "customLine", BattleMap.instance.rootMonster.gameObject);
        customLine.name = pvpPlayerId + "_customLine";
        pvpDrag.customLine = customLine.GetComponent<BattleMapShipDragLine>();
    }

    public void SetBornPos(float x, float y)
    {
        transform.localPosition = new Vector3(x, y);
    }

  
    #endregion 自定义方法



}
