/*
 * Keeps effect GameObjects in a dictionary keyed by a string id, so they can later be fetched or
 * destroyed by that id. Point effects are moved under root and placed at a position, while unit
 * effects are only registered. A duplicate id logs an error and leaves the new object untracked.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BattleMapEffectMgr
{
    public Transform root;
    public Dictionary<string, GameObject> allEffect = new Dictionary<string, GameObject>();

    public BattleMapEffectMgr(Transform root)
    {
        this.root = root;
        allEffect = new Dictionary<string, GameObject>();
    }

    public GameObject GetEffectFromId(string id)
    {
        if (allEffect.ContainsKey(id))
        {
            return allEffect[id];
        }
        else
        {
            // An unknown id throws instead of returning null, so callers must only ask for ids
            // they registered.
            throw new ArgumentException("not find  ID" + id);
        }
    }

    public void AddEffectAtPoint(GameObject mode, string appointID, Vector3 position)
    {
        // Reparenting and placement run before the duplicate check, so on a duplicate id the
        // object still moves under root but is not tracked.
        mode.transform.SetParent(root);
        mode.transform.position = position;
        if (!allEffect.ContainsKey(appointID))
        {
            allEffect.Add(appointID, mode);
        }
        else
        {
            Debug.LogError("唯一id已存在:" + appointID);
        }
    }
    /// <summary>
    /// 在部队上添加特效
    /// </summary>
    public void AddEffectAtUnit(GameObject mode, string appointID)
    {
        // A null or empty id is replaced by a generated one, which is not returned to the caller.
        string id = string.IsNullOrEmpty(appointID) ? GetOID() : appointID;

        if (!allEffect.ContainsKey(id))
        {
            allEffect.Add(id, mode);
        }
        else
        {
            Debug.LogError("唯一id已存在:" + id);
        }
    }

    private string GetOID()
    {
        long i = 1;
        foreach (byte b in System.Guid.NewGuid().ToByteArray())
        {
            // The product of each byte plus one overflows a long and wraps in unchecked
            // arithmetic. It is then offset by the current tick count and written as hex.
            i *= (b + 1);
        }
        return string.Format("{0:x}", i - DateTime.Now.Ticks);
    }

    public void DelEffect(string appointID)
    {
        if (allEffect.ContainsKey(appointID))
        {
            // The object is destroyed before its key is removed; an unknown id does nothing.
            GameObject.Destroy(allEffect[appointID]);
            allEffect.Remove(appointID);
        }
    }
}
