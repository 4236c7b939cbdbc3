/*
 * Lets the player draw a route with the first finger through EasyTouch events. A drag becomes
 * evenly spaced points that stop at island colliders and are mirrored as nodes in customLine.
 * Dragging from the ship starts a new route, while dragging from the touch marker extends the
 * current one. FixedUpdate walks the private _position along the points at the linked shipMove's
 * speed and removes a line node for each point passed. At most once per shipMove.stepMaxTime of
 * real time, it sends the position as "playerId|x|y" through SocketHelper. This class never moves
 * the transform itself. Event handlers are subscribed in OnEnable and removed in OnDisable and
 * OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class BattleMapShipPvpDrag : MonoBehaviour {
    public GameObject touch;

    bool startDrag;

    LayerMask mask;

    public string playerId;

    public BattleMapShipDragLine customLine;

    [SerializeField]
    List<Vector3> _listPath;
    public float minDis = 0.1f;
    public int maxPointNum = 1000;
    public BattleMapShipPvpMove shipMove;
    Vector3 _position;

    public float roateSpeed = 5;

    float _stepTime;
    float _stepNeedTime;

    void Awake () {
        _listPath = new List<Vector3> ();
        // Bit mask for the "MapIsland" layer, used by the Linecast in AddPoint.
        mask = 1 << LayerMask.NameToLayer ("MapIsland");
    }

    /// <summary>
    /// Removes one line node and hides the marker once at most one node is left.
    /// </summary>
    void OnArrivePointHandler () {
        customLine.DelNode ();
        if (customLine.listNode.Count <= 1) {
            touch.SetActive (false);
        }
    }

    protected virtual void FixedUpdate () {
        if (_listPath.Count <= 1) {
            return;
        }
       	// A zero duration means a new segment: 2 units at speed 4 gives 0.5 seconds.
       	if (_stepNeedTime == 0) {
            _stepTime = 0;
            _stepNeedTime = (_listPath[1] - _listPath[0]).magnitude / shipMove.speed;
        }
        MoveStep (Time.deltaTime);
    }

    float _lastTime;
    protected virtual void MoveStep (float v) {
        _stepTime += v;
        Vector3 p0 = _listPath[0];
        Vector3 p1 = _listPath[1];
        if (_stepNeedTime != 0) {
            // Only the reported position advances; the transform is left alone.
            _position = Vector3.Lerp (p0, p1, _stepTime / _stepNeedTime);
        }
        if (_stepTime >= _stepNeedTime) {
            ArrivePoint ();            
            _listPath.RemoveAt (0);
            if (_listPath.Count <= 1) {
                Arrived ();
            } else {
                float overFlowTime = _stepTime - _stepNeedTime;
                _stepTime = 0;
                // Unlike the base mover, the next segment's duration is set here before recursing,
                // so FixedUpdate's zero check does not reset _stepTime.
                _stepNeedTime = (_listPath[1] - _listPath[0]).magnitude / shipMove.speed;
                MoveStep (overFlowTime);
            }
        }
        // Uses real time, so time scale does not affect how often updates are sent.
        if (Time.realtimeSinceStartup - _lastTime > shipMove.stepMaxTime) {
            // The invariant culture keeps '.' as the decimal separator on any device locale.
            SocketHelper.SendMsg(PvpMsg.UpdatePos, playerId + "|" + _position.x.ToString(CultureInfo.InvariantCulture) + "|" + _position.y.ToString(CultureInfo.InvariantCulture));
            _lastTime = Time.realtimeSinceStartup;
        }
    }

    //触到目标点
    void ArrivePoint() {
        customLine.DelNode ();
    }

    //到目标
    void Arrived () {
        _stepNeedTime = 0;
        _listPath.Clear ();
        customLine.Clear ();
        touch.SetActive (false);
    }

    public void Clear () {
        _stepNeedTime = 0;
        _listPath.Clear ();
        customLine.Clear ();
        touch.SetActive (false);
    }

    public virtual void LineAddPoint (Vector3 point) {
        _listPath.Add (point);
        customLine.AddNode (point);
    }

    void OnEnable () {
        AddEasyTouchEvent ();
    }

    void OnDestroy () {
        RemoveEasyTouchEvent ();
    }

    public void OnDisable () {
        RemoveEasyTouchEvent ();
    }

    protected virtual void AddEasyTouchEvent () {
        EasyTouch.On_DragStart += On_DragStart;
        EasyTouch.On_DragEnd += On_DragEnd;
        EasyTouch.On_Drag += On_Drag;
        EasyTouch.On_SimpleTap += On_SimpleTap;
    }
    protected virtual void RemoveEasyTouchEvent () {
        EasyTouch.On_DragStart -= On_DragStart;
        EasyTouch.On_DragEnd -= On_DragEnd;
        EasyTouch.On_Drag -= On_Drag;
        EasyTouch.On_SimpleTap -= On_SimpleTap;
    }

    //点击
    void On_SimpleTap (Gesture gesture) {
        if (gesture.pickedObject != null && gesture.pickedObject == this.gameObject) {

        }
    }
    //拖动
    void On_Drag (Gesture gesture) {
        // The point is added before the count check, so the list can grow a little past
        // maxPointNum before further drag input is ignored until the next drag start.
        if (startDrag && gesture.fingerIndex == 0 && Camera.main != null) {
            AddPoint (GetTouchToWorldPoint (gesture.position));

            if (_listPath.Count > maxPointNum) {
                startDrag = false;
                return;
            }
        }
    }
    void On_DragStart (Gesture gesture) {
        if (gesture.pickedObject != null && gesture.fingerIndex == 0) {
            if (gesture.pickedObject == this.gameObject) {
                DragNewLine ();
                startDrag = true;

                // Point spacing grows with speed: speed 2 gives 0.5, and speed 0.4 hits the 0.2
                // floor.
                minDis = Mathf.Max(0.2f, shipMove.speed / 4);
            } else if (gesture.pickedObject == touch) {
                startDrag = true;
            }
        }
    }
    protected virtual void DragNewLine () {
        _stepNeedTime = 0;
        _listPath.Clear ();
        customLine.Clear ();
    }
    void On_DragEnd (Gesture gesture) {
        if (startDrag && gesture.fingerIndex == 0) {
            startDrag = false;
        }
    }

    void AddPoint (Vector3 point) {
        Vector3 firstPoint;
        // A new route starts from the ship's own position.
        if (_listPath.Count == 0) {
            firstPoint = transform.position;
        } else {
            firstPoint = _listPath[_listPath.Count - 1];
        }

        // Cuts the new stretch short where it first meets an island collider.
        RaycastHit2D hit = Physics2D.Linecast (firstPoint, point, mask.value);
        if (hit.collider != null) {
            point = hit.point;
        }

        Vector3 toPoint = point - firstPoint;
        // Finger moves shorter than one step add nothing.
        if (toPoint.magnitude < minDis) {
            return;
        }
        // Steps of exactly minDis: from (0,0) to (1.05,0) with minDis 0.5, it adds (0.5,0) and
        // (1,0) and drops the leftover 0.05. On an empty list it adds the start point first.
        while (toPoint.magnitude >= minDis) {
            if (_listPath.Count == 0) {
                LineAddPoint (firstPoint);
            }
            firstPoint += toPoint.normalized * minDis;
            LineAddPoint (firstPoint);
            toPoint = point - firstPoint;
        }
        // Puts the marker on the last added point with z forced to 0, because Vector3.back has z
        // of -1.
        touch.transform.position = firstPoint + Vector3.back * firstPoint.z;
        touch.SetActive (true);
    }

    public Vector3 GetTouchToWorldPoint (Vector3 position3D) {
        // dist is the sea camera's distance to z=0. Each x/y offset from the main camera is scaled
        // by dist over the point's depth from that camera; the atan/tan pair cancels out, and z is
        // flattened to 0.
        float dist = -BattleMap.instance.cameraSea.transform.position.z;
        Vector3 pos = Camera.main.ScreenToWorldPoint (new Vector3 (position3D.x, position3D.y, dist));
        float xRad = Mathf.Atan ((pos.x - Camera.main.transform.position.x) / (pos.z - Camera.main.transform.position.z));
        float yRad = Mathf.Atan ((pos.y - Camera.main.transform.position.y) / (pos.z - Camera.main.transform.position.z));
        float xangle = xRad * Mathf.Rad2Deg;
        float yangle = yRad * Mathf.Rad2Deg;
        pos.x = dist * Mathf.Tan (xangle * Mathf.Deg2Rad) + Camera.main.transform.position.x;
        pos.y = dist * Mathf.Tan (yangle * Mathf.Deg2Rad) + Camera.main.transform.position.y;
        pos.z = 0;
        return pos;
    }
}
