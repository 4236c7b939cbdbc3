/*
 * Sorts named point arrays into path dictionaries by name prefix, and records the order of player,
 * task and trade path names in lists. CreatPath(string, Vector3[]) routes each name to one or two
 * dictionaries and stores what the three-argument CreatPath returns. Clear empties every
 * collection but leaves taskWayIndex as it is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 路线管理信息类
/// </summary>
internal  class BattleMapSeaPathsMgr
{
    public Dictionary<string, UnityEngine.Vector3[]> monsterWays;
    public Dictionary<string, UnityEngine.Vector3[]> offPlayerWays;
    public Dictionary<string, UnityEngine.Vector3[]> tradeWays;
    public Dictionary<string, UnityEngine.Vector3[]> oceanCurrentWays;
    public List<string> playerWayNames;
    public List<string> taskWayNames;
    public List<string> tradeWayNames;
    public int taskWayIndex = -1;
    public BattleMapSeaPathsMgr()
    {
        monsterWays = new Dictionary<string, Vector3[]>();
        offPlayerWays = new Dictionary<string, Vector3[]>();
        tradeWays = new Dictionary<string, Vector3[]>();
        oceanCurrentWays = new Dictionary<string, Vector3[]>();
        playerWayNames = new List<string>();
        taskWayNames = new List<string>();
        tradeWayNames = new List<string>();
    }
    /// <summary>
    /// 清理路径信息
    /// </summary>
    public void Clear()
    {
        monsterWays.Clear();
        offPlayerWays.Clear();
        tradeWays.Clear();
        oceanCurrentWays.Clear();
        playerWayNames.Clear();
        taskWayNames.Clear();
        tradeWayNames.Clear();
    }

    /// <summary>
    /// key和点集合，传入创建路径
    /// </summary>
    public void CreatPath(string wayName, Vector3[] point)
    {
        // Order matters: every "pathpm" name also starts with "pathp", so the trade test must come
        // first; for example "pathpm1" goes to tradeWays and "pathp1" to offPlayerWays.
        if (wayName.StartsWith("pathpm"))
        {
            tradeWays.Add(wayName, CreatPath(wayName, 0, point));
            tradeWayNames.Add(wayName);
        }
        else if (wayName.StartsWith("pathp"))
        {
            offPlayerWays.Add(wayName, CreatPath(wayName, 0, point));
            playerWayNames.Add(wayName);
        }
        else if (wayName.StartsWith("paths") || wayName.StartsWith("IntelligenceOC"))
        {
            // Ocean-current names also go into monsterWays unless already present there, so both
            // dictionaries hold the same array.
            oceanCurrentWays.Add(wayName, CreatPath(wayName, 0, point));
            if (!monsterWays.ContainsKey(wayName))
                monsterWays.Add(wayName, CreatPath(wayName, 0, point));
        }
        else if (wayName.StartsWith("pathw"))
        {
            monsterWays.Add(wayName, CreatPath(wayName, 0, point));
            taskWayNames.Add(wayName);
        }
        else if (!monsterWays.ContainsKey(wayName))
        {
            monsterWays.Add(wayName, CreatPath(wayName, 0, point));
        }
        else
        {
            // Only names that match no prefix reach this duplicate log; every other branch calls
            // Dictionary.Add unguarded on at least one dictionary, which throws ArgumentException
            // for a repeated name.
            Debug.LogError("yet had the pathid:" + wayName);
        }
    }

    /// <summary>
    /// 创建路径
    /// </summary>
    /// <param name="pathName">路径名称</param>
    /// <param name="pathType">路径类型: {0:曲线, 1:线段}</param>
    /// <param name="points">路径自身路径点序列</param>
    /// <returns></returns>
    public UnityEngine.Vector3[] CreatPath(string pathName, int pathType, Vector3[] points)
    {
        switch (pathType)
        {
            case 0:
                break;

            case 1:
                break;
        }

        // Both path types return the caller's array itself, not a copy, so later edits to it show
        // in every dictionary holding it.
        return points;
    }
    
}
