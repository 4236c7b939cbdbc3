/*
 * Holds the four corner points of a quadrilateral plus a height. p1 to p4 are named views that
 * read and write the points array.
 */
using UnityEngine;
/// <summary>
/// 配置四点矩形的数据类
/// </summary>
public class BattleMapInputData
{
    public Vector3[] points;
    public float height;
    public BattleMapInputData()
    {
        points = new Vector3[4];
    }
    public BattleMapInputData(Vector3[] points, float height = 0)
    {
        // The array is stored as given, without a length check, and p1 to p4 index straight into
        // it.
        this.points = points;
        this.height = height;
    }

    public BattleMapInputData(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
    {
        points = new Vector3[4];
        points[0] = p1;
        points[1] = p2;
        points[2] = p3;
        points[3] = p4;
    }
    public Vector3 p1 { get { return points[0]; } set { points[0] = value; } }
    public Vector3 p2 { get { return points[1]; } set { points[1] = value; } }
    public Vector3 p3 { get { return points[2]; } set { points[2] = value; } }
    public Vector3 p4 { get { return points[3]; } set { points[3] = value; } }
}
