/*
 * Creates offline and trade players by adding the matching component to a supplied object,
 * parenting it under root and calling Init. Each kind is kept in its own list. The create methods
 * assign ID, while the lookups compare soleID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class BattleOfflinePlayerMgr
{
    public int offWayIndex = -1;
    public int tradeIndex = -1;
    public Transform root;
    public List<OffLinePlayer> allOffLinePlayer;
    public List<TradePlayer> allTradePlayerr;
    public BattleOfflinePlayerMgr(Transform root)
    {
        this.root = root;
        allOffLinePlayer = new List<OffLinePlayer>();
        allTradePlayerr = new List<TradePlayer>();
    }

    public OffLinePlayer CreateOffLinePlayer(GameObject mode,string id,Vector3[] path,float speed, Vector3 pos)
    {
        // As with monsters, the rotation is set before reparenting, and Init runs only after all
        // fields are assigned.
        mode.transform.localEulerAngles = new Vector3(0, 0, -90);
        mode.transform.parent = root;
        OffLinePlayer player = mode.AddComponent<OffLinePlayer>();
        player.ID = id;
        player.paths = path;
        player.hide = false;
        player.speed = speed;
        player.position = pos;
        player.Init();
        allOffLinePlayer.Add(player);
        return player;
    }
    public TradePlayer CreateTradePlayer(GameObject mode, string id, Vector3[] path,float speed,Vector3 pos, string[] viceFleet)
    {
        mode.transform.localEulerAngles = new Vector3(0, 0, -90);
        mode.transform.parent = root;
        TradePlayer player = mode.AddComponent<TradePlayer>();
        player.ID = id;
        player.paths = path;
        player.hide = false;
        player.speed = speed;
        player.position = pos;
        // viceFleet keeps the given array reference and is set before Init runs.
        player.viceFleet = viceFleet;
        player.Init();
        allTradePlayerr.Add(player);
        return player;
    }
    public OffLinePlayer GetPlayerFromId(string id)
    {
        for (int i = 0; i < allOffLinePlayer.Count; i++)
        {
            // Hidden offline players are skipped, but GetTradePlayerFromId also returns hidden
            // trade players; both give the first match or null.
            if (allOffLinePlayer[i].hide)
                continue;
            if (allOffLinePlayer[i].soleID == id)
                return allOffLinePlayer[i];
        }
        return null;
    }

    public TradePlayer GetTradePlayerFromId(string id)
    {
        for (int i = 0; i < allTradePlayerr.Count; i++)
        {
            if (allTradePlayerr[i].soleID == id)
                return allTradePlayerr[i];
        }
        return null;
    }
}
