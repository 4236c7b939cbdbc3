/*
 * Stores the waypoints of one sea path and draws them in the editor scene view. The start and end
 * are drawn as wire cubes, the points between as wire spheres, then a line through them via
 * SWS.WaypointManager. Points come from the virtual GetPathPoints, so a subclass can supply
 * others.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 功能描述：海战路径/操作配置路径类
/// </summary>
public class BattleMapSeaPath : MonoBehaviour
{
    /// <summary>
    /// 启点，途径点，终点的Transform数据
    /// </summary>
	public UnityEngine.Vector3[] waypoints;
    public GameObject replaceObject;
    /// <summary>
    /// 见Editor下的WayMenu中，base为默认参数
    /// </summary>
    public bool drawCurved = true;
    public Color color1 = new Color(1, 0, 1, 0.5f);
	public Color color2 = new Color(1, .92156863f, .015686275f, .5f);
	public Vector3 size = new Vector3(.7f,.7f,.7f);
	public float radius = .4f;

    /// <summary>
    /// MonoBehaviour.OnDrawGizmos(): UnityEngine推出自带功能，编辑器下，将在View中随时都被调用
    /// </summary>
    void OnDrawGizmos()
    {
        if (waypoints.Length <= 0)
            return;

		UnityEngine.Vector3[] points = GetPathPoints();

		Gizmos.color = color1;
		Gizmos.DrawWireCube(points[0], size);
		Gizmos.DrawWireCube(points[points.Length-1], size);

		Gizmos.color = color2;
		for (int i = 1; i < points.Length-1; i++)
			Gizmos.DrawWireSphere(points[i], radius);

		// With one waypoint the same cube is drawn twice, no spheres are drawn, and the straight
		// branch runs.
		if (drawCurved && points.Length >= 2)
            SWS.WaypointManager.DrawCurved(points);
		else
            SWS.WaypointManager.DrawStraight(points);
    }




    /// <summary>
    /// 取最终点坐标
    /// </summary>
    public virtual UnityEngine.Vector3[] GetPathPoints()
    {
        return waypoints;
    }

}
