/*
 * Mirrors a server-controlled PvP NPC ship. InitShip records its ID and camp, loads the ship model
 * under rootShip, subscribes to SocketHelper messages and sets the mover speed. ReciveEventHandler
 * then filters messages by this ship's ID and turns them into state changes, respawn positions,
 * speed changes and moves on BattleMapShipPvpMove. The subscription is removed in OnDestroy, and
 * InitShip must run before any message can reach the ship.
 */
using System.Globalization;
using UnityEngine;
using System.Collections;

public class NpcPvpShip : CollisionModel {


    #region 变量属性声明

    public string npcId;
    public int camp;
    public SpriteRenderer spriteCamp;
    public Transform rootShip;

    /// <summary>
    /// 0_load 1_ImDady 2_Stop 3_Die 4_Born
    /// </summary>
    public int state;
    public BattleMapShipPvpMove shipMove;

    #endregion 变量属性声明

    #region 生命周期

    // Use this for initialization
    void Awake()
    {


    }

    public override void Start()
    {
        base.Start();
        transform.localEulerAngles = new Vector3(0, 0, -90);
    }

    public void SetFriendShip(bool v)
    {

        // Picks one of two camp sprites from the AtlasSea atlas, depending on whether the ship is
        // friendly.
        spriteCamp.sprite = LoadTools.LoadAtlasSprite("AtlasSea", v ? "New_HP_sea04" : "New_HP_sea03");
    }

    internal void InitShip(string pid, int c, string shipAB, float speed = 1)
    {
        npcId = pid;
        camp = c;

        LoadTools.LoadGameObject("ShipModel", shipAB, rootShip.gameObject);
        SocketHelper.GetInstance().reciveEvent += ReciveEventHandler;
        shipMove.SetSpeed(speed);

    }

    void OnDestroy()
    {
        SocketHelper.GetInstance().reciveEvent -= ReciveEventHandler;
    }

    public void Die()
    {
        GameObject.DestroyObject(this.gameObject);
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

        // Room close applies to every ship, so it is checked before the ID filter. Field 0 must
        // parse as an integer, or int.Parse throws.
        if (int.Parse(arrReceiveData[0]) == (int)PvpMsg.NoticeRoomClose)
        {
            shipMove.enabled = false;
        }
        else
        {
            // Messages carry the code in field 0, the target ship ID in field 1 and the payload
            // after that.
            if (arrReceiveData.Length < 2 || arrReceiveData[1] != npcId) return;
            int code = int.Parse(arrReceiveData[0]);


            if (code == (int)PvpMsg.PlayerState)
            {
                SetState(int.Parse(arrReceiveData[2]));
            }
            else if (code == (int)PvpMsg.ReLive)
            {

                // InvariantCulture keeps '.' as the decimal separator whatever the device locale.
                SetBornPos(float.Parse(arrReceiveData[2], CultureInfo.InvariantCulture), float.Parse(arrReceiveData[3], CultureInfo.InvariantCulture));
                gameObject.layer = LayerMask.NameToLayer("Default");
            }
            else if (code == (int)PvpMsg.Hide)
            {


            }
            else if (code == (int)PvpMsg.ChangeSpeed)
            {
                // Speeds arrive scaled by 100, so "150" becomes 1.5.
                shipMove.SetSpeed(float.Parse(arrReceiveData[2], CultureInfo.InvariantCulture) / 100f);
            }
            else if (code == (int)PvpMsg.UpdatePos)
            {

                Vector3 pos = new Vector3(float.Parse(arrReceiveData[2], CultureInfo.InvariantCulture), float.Parse(arrReceiveData[3], CultureInfo.InvariantCulture), 0);
                shipMove.MoveTo(pos, 1);
            }
        }

    }

    /// <summary>
    /// When started as a coroutine, sets state 1 after five seconds.
    /// </summary>
    IEnumerator ImDady()
    {
        yield return new WaitForSeconds(5);
        SetState(1);
    }

    void SetState(int state)
    {
        switch (state)
        {
            case 1:
                break;
            case 2:
                Stop();

                break;
            case 3:
                Stop();
                // A dead ship is stopped and parked at (3000, 3000, 3000) until a ReLive message
                // places it again.
                transform.position = new Vector3(3000, 3000, 3000);

                break;
            case 4:

                break;
            default:
                break;
        }

        // Any value is stored, including values that have no case above.
        this.state = state;
    }

    #endregion 生命周期

    #region 自定义方法

    public void Stop()
    {
        shipMove.PathClear();
    }

    public void SetBornPos(float x, float y)
    {
        // Places the ship in its parent's space with z at 0.
        transform.localPosition = new Vector3(x, y);
    }
    #endregion 自定义方法



}
