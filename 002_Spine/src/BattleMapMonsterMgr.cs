/*
 * Creates map monsters by adding a Monster component to a supplied object, keeps them in one list
 * under a shared root, and finds them by ID or soleID. Alert distances registered per soleID
 * through AddAlertDis are read only at creation, so they must be added before the matching monster
 * is created. Reset and Hide pass the call on to each listed monster.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class BattleMapMonsterMgr
{
    public List<Monster> allMonster;
    public Transform root;
    /// <summary>
    /// Alert distance per soleID; the first value added for a soleID is kept and later ones are
    /// ignored.
    /// </summary>
    Dictionary<string, float> alertDis = new Dictionary<string, float>();
	public BattleMapMonsterMgr(Transform root)
    {
        this.root = root;
        allMonster = new List<Monster>();
        // Every new manager also clears the shared EntityManager instance, so create the manager
        // before registering anything there.
        EntityManager.Instance().Clear();
    }
	
    public Monster CreatMonster(
		GameObject mode, string id, string soleID, int moveType, Vector3[] path, 
		bool reverseMove,float speed, Vector3 position, int pathIndex
    )
    {
        // The rotation is set before reparenting, and assigning Transform.parent keeps the world
        // pose, so the -90 degree z turn is not measured against root's rotation.
        mode.transform.localEulerAngles = new Vector3(0, 0, -90);
        mode.transform.parent = root;

        Monster _monster = mode.AddComponent<Monster>();
        _monster.ID = id;
        _monster.position = position;
        _monster.pathIndex = pathIndex;
        _monster.paths = path;
        _monster.moveType = moveType;
        _monster.soleID = soleID;
        _monster.reverseMove = reverseMove;
        _monster.hide = false;
        _monster.moveToPath = false;
        _monster.speed = speed;
        
        // minAlertDis is set only when a distance was registered for this soleID; otherwise this
        // class leaves it as it is.
        if (alertDis.ContainsKey(soleID))
        {
            _monster.minAlertDis = alertDis[soleID];
        }

        _monster.Init();
        allMonster.Add(_monster);
        return _monster;
    }

    /// <summary>
    /// 创建一个营地怪
    /// </summary>

    public Monster CreatCampMonster(GameObject mode, string id, string soleID, Vector3[] path, float speed)
    {
        mode.transform.localEulerAngles = new Vector3(0, 0, -90);
        mode.transform.parent = root;

        Monster _monster = mode.AddComponent<Monster>();
        _monster.ID = id;
        // This is the world position after reparenting, since assigning parent keeps world
        // coordinates; moveType is fixed at 1 and reverseMove is off.
        _monster.position = mode.transform.position;
        _monster.paths = path;
        _monster.moveType = 1;
        _monster.soleID = soleID;
        _monster.reverseMove = false;
        _monster.hide = false;
        _monster.moveToPath = false;
        _monster.speed = speed;

        if (alertDis.ContainsKey(soleID))
        {
            _monster.minAlertDis = alertDis[soleID];
        }

        _monster.Init();
        allMonster.Add(_monster);
        return _monster;
    }

    /// <summary>
    /// 重置地图怪物
    /// </summary>
    public void Reset()
    {
        // Walks backwards and rechecks the count at each step, so if a Reset call shrinks the
        // list, indices past the new end are skipped.
        for (int i = allMonster.Count - 1; i >= 0; --i)
        {
            if (i < allMonster.Count)
                allMonster[i].Reset();
        }
    }

    /// <summary>
    /// 隐藏所有怪物
    /// </summary>
    public void Hide()
    {
        for (int i = 0; i < allMonster.Count; i++)
        {
            allMonster[i].Hide();
        }
    }

    /// <summary>
    /// 由ID获取怪物
    /// </summary>
    public Monster GetMonsterFromId(string id)
    {
        for (int i = 0; i < allMonster.Count; i++)
        {
            // Hidden monsters are skipped and the first visible ID match is returned;
            // GetMonsterFromSoleID also returns hidden ones.
            if (allMonster[i].hide)
                continue;
            if (allMonster[i].ID == id)
                return allMonster[i];
        }
        return null;
    }

    public Monster GetMonsterFromSoleID(string id)
    {
        for (int i = 0; i < allMonster.Count; i++)
        {
            if (string.Equals(allMonster[i].soleID, id))
                return allMonster[i];
        }
        return null;
    }

    public void AddAlertDis(string soleID, float dis)
    {
        if (!alertDis.ContainsKey(soleID))
        {
            alertDis.Add(soleID, dis);
        }
    }
}
