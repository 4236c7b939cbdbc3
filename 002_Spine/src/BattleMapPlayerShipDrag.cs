using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A drag (finger 0) that starts on the player ship draws a route, points minDis apart
/// and cut short at islands; when the finger lifts the ship sails it with its ShipMove.
/// Pause halts the ship and Resume sails on with what that Pause halted; Stop drops the route.
/// </summary>
public class BattleMapPlayerShipDrag : PlayerShipDragBase
{
    public float minDis = 0.2f;

    PlayerShip ship;

    List<Vector3> route = new List<Vector3>();

    bool dragging;

    bool halted;

    int mask;

    void Awake()
    {
        ship = GetComponentInParent<PlayerShip>();
        mask = 1 << LayerMask.NameToLayer("MapIsland");
    }

    void OnEnable()
    {
        EasyTouch.On_DragStart += On_DragStart;
        EasyTouch.On_Drag += On_Drag;
        EasyTouch.On_DragEnd += On_DragEnd;
    }

    void OnDisable()
    {
        EasyTouch.On_DragStart -= On_DragStart;
        EasyTouch.On_Drag -= On_Drag;
        EasyTouch.On_DragEnd -= On_DragEnd;
    }

    public void Pause()
    {
        dragging = false;
        route.Clear();
        halted = ship.shipMove.startMove;
        ship.shipMove.startMove = false;
    }

    public void Resume()
    {
        if (halted)
        {
            ship.shipMove.startMove = true;
        }
        halted = false;
    }

    public override void Stop()
    {
        Pause();
        halted = false;
    }

    void On_DragStart(Gesture gesture)
    {
        if (gesture.fingerIndex == 0 && gesture.pickedObject != null && gesture.pickedObject.GetComponentInParent<PlayerShip>() == ship)
        {
            Stop();
            dragging = true;
            route.Add(ship.transform.position);
        }
    }

    void On_Drag(Gesture gesture)
    {
        if (!dragging || gesture.fingerIndex != 0)
        {
            return;
        }
        Vector3 point = gesture.GetTouchToWorldPoint(ship.transform.position);
        Vector3 last = route[route.Count - 1];
        RaycastHit2D hit = Physics2D.Linecast(last, point, mask);
        if (hit.collider != null)
        {
            point = hit.point;
        }
        point.z = last.z;
        while ((point - last).magnitude >= minDis)
        {
            last += (point - last).normalized * minDis;
            route.Add(last);
        }
    }

    void On_DragEnd(Gesture gesture)
    {
        if (!dragging || gesture.fingerIndex != 0)
        {
            return;
        }
        dragging = false;
        if (route.Count > 1)
        {
            ship.shipMove.Move(route.ToArray(), 1);
        }
        route.Clear();
    }
}
