/*
 * Moves a GameObject along a list of waypoints at a fixed speed. Each frame it interpolates
 * between the first two points and turns the object's up axis toward the direction of travel.
 * Callers fill the path with PathAdd, set a speed with SetSpeed and then call Move. Update does
 * nothing while the object is stopped or while the path holds fewer than two points. When a point
 * is reached, it is dropped and any leftover time carries into the next segment. When one point is
 * left, Arrived clears the path and stops the object; subclasses can hook ArrivePoint and Arrived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleMapShipMove : MonoBehaviour {
    /// <summary>
    /// _path[0] is where the current segment starts and _path[1] is where it ends.
    /// </summary>
    protected List<Vector3> _path;
    bool _stop;

    public bool isMoving
    {
        get
        {
            return !_stop;
        }
    }
    [SerializeField]
    public bool isPlayer = false;

    /// <summary>
    /// Time spent so far on the current segment, and the time the segment needs; a need of 0 means
    /// it has not yet been computed.
    /// </summary>
    protected float _stepTime;
    protected float _stepNeedTime;

    float _speed;

    public float speed {
        get {
            return _speed;
        }
    }

    public float roateSpeed = 5;

    public int pathCount {
        get {
            return _path.Count;
        }
    }

    protected virtual void Awake () {
        _path = new List<Vector3> ();
    }

    public void SetSpeed(float v){
        _speed = v;
    }

    protected virtual void Update () {
        if (_stop || _path.Count <= 1) {
            return;
        }
        MoveStep(Time.deltaTime);
    }

    protected virtual void MoveStep (float v) {
        if (speed == 0) {
            return;
        }
        _stepTime += v;
        Vector3 p0 = _path[0];
        Vector3 p1 = _path[1];
        // Computed once per segment: points 3 units apart at speed 1.5 take 2 seconds. If the two
        // points coincide the value stays 0, the lerp is skipped and the check below advances at
        // once.
        if (_stepNeedTime == 0) {
            _stepNeedTime = (_path[1] - _path[0]).magnitude / speed;
        }
        if (_stepNeedTime != 0) {
            transform.position = Vector3.Lerp (p0, p1, _stepTime / _stepNeedTime);
            // Turns sharper than 150 degrees snap at once instead of being slerped.
            if (Mathf.Abs(Vector3.Angle(transform.up, (p1 - p0))) > 150) {
                transform.up = (p1 - p0);
            }else{
                transform.up = Vector3.Slerp(transform.up, (p1-p0), Time.deltaTime*roateSpeed);
            }

            // Keeps only the z rotation so the ship stays flat in the 2D plane.
            transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z);
        }
        if (_stepTime >= _stepNeedTime) {
            ArrivePoint ();
            _path.RemoveAt (0);
            if (_path.Count <= 1) {
                _stepTime = 0;
                _stepNeedTime = 0;
                Arrived ();
            } else {
                // With _stepTime 2.3 and a need of 2, the extra 0.3 seconds is spent on the next
                // segment by the recursive call.
                float overFlowTime = _stepTime - _stepNeedTime;
                _stepTime = 0;
                _stepNeedTime = 0;
                MoveStep (overFlowTime);
            }
        }
    }
    public Vector3 GetPathPoint (int index) {
        return _path[index];
    }

    protected virtual void ArrivePoint () {}

    public void PathClear () {
        _path.Clear ();
        _stop = true;
        _stepTime = 0;
        _stepNeedTime = 0;
    }

    public void PathAdd (Vector3 v) {
        _path.Add (v);
    }

    protected virtual void Arrived () {
        PathClear ();
    }

    public void Move () {
        _stop = false;
    }

    public void Stop () {
        _stop = true;
    }
}
