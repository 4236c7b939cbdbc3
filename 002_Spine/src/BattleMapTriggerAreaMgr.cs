/*
 * Registers trigger circles under a root by ID and looks them up. CreatSeaTrigger configures the
 * BattleMapTriggerCircle already on the given object, flattens its position to z = 0 and calls
 * Init before storing it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class BattleMapTriggerAreaMgr
{
    public Transform root;
	public Dictionary<string,BattleMapTriggerCircle> allTargger;
	public BattleMapTriggerAreaMgr(Transform root)
    {
        this.root = root;
		allTargger = new Dictionary<string,BattleMapTriggerCircle>();
	}

    /// <summary>
    /// 通过ID查找触发区域
    /// </summary>
    public BattleMapTriggerCircle GetTriggerFromId(string id)
    {
        // Null or empty IDs return null without the warning that unknown IDs log.
        if (id == string.Empty || id == null)
            return null;
        if (allTargger != null && allTargger.ContainsKey(id))
            return allTargger[id];
        Debug.LogWarning("not find region ID" + id);
        return null;
    }

    public void CreatSeaTrigger(GameObject mode, string key, float radius, Vector3 position, bool hideInGame)
    {
        mode.transform.SetParent(root);
        BattleMapTriggerCircle cir = mode.GetComponent<BattleMapTriggerCircle>();
        cir.ID = key;
        cir.raidu = radius;
        cir.position = position;
        cir.position.z = 0;
        cir.hide = hideInGame;
        cir.Init();
        // A repeated key makes Dictionary.Add throw after the circle is already initialised and
        // reparented.
        allTargger.Add(cir.ID, cir);
    }

    public void Reset()
    {
    }

    public void Hide()
    {
    }
}
