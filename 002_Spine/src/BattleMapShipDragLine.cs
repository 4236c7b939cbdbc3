using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The route a finger draws for a PvP ship; nodes are dropped from the front as the ship
/// walks them. A LineRenderer on the object, if any, shows the nodes.
/// </summary>
public class BattleMapShipDragLine : MonoBehaviour
{
    public List<Vector3> listNode = new List<Vector3>();

    LineRenderer line;

    void Awake()
    {
        line = GetComponent<LineRenderer>();
    }

    public void AddNode(Vector3 node)
    {
        listNode.Add(node);
        Draw();
    }

    public void DelNode()
    {
        if (listNode.Count > 0)
        {
            listNode.RemoveAt(0);
        }
        Draw();
    }

    public void Clear()
    {
        listNode.Clear();
        Draw();
    }

    void Draw()
    {
        if (line != null)
        {
            line.positionCount = listNode.Count;
            line.SetPositions(listNode.ToArray());
        }
    }
}
