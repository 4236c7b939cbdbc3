/*
 * Ship mover for positions from the network. MoveTo appends a target, first seeding the path with
 * the current position if it is empty, then starts moving. When stepMaxTime is nonzero, each
 * segment's duration is capped at that value.
 */
using UnityEngine;

public class BattleMapShipPvpMove : BattleMapShipMove {
    public float stepMaxTime;

    public void MoveTo(Vector3 p, float time){
        if(pathCount == 0){
            PathAdd(transform.position);
        }
        PathAdd(p);
        Move();
    }

    protected override void MoveStep(float v)
    {
        Vector3 p0 = _path[0];
        Vector3 p1 = _path[1];
        if (_stepNeedTime == 0) {
            _stepNeedTime = (_path[1] - _path[0]).magnitude / speed;
            // 10 units at speed 2 would take 5 seconds, but with stepMaxTime 0.5 it takes 0.5; the
            // base class keeps this nonzero value.
            if(stepMaxTime != 0 && _stepNeedTime > stepMaxTime){
                _stepNeedTime = stepMaxTime;
            }
        }
        base.MoveStep(v);
    }
}
