/*
 * A ball carrier that walks left across the ship, may pause once for a fall window, and on tap
 * reports a click rank, plays a throw and runs off until End destroys it. Tap and run timing
 * subtract the fall window, so a fall costs neither score nor path time.
 */
using UnityEngine;

public class FightSailorSpecialBall : FightSailorBase {

    /// <summary>
    /// 球id
    /// </summary>
    public int specialId;

    /// <summary>
    /// 创建用时
    /// </summary>
    private float _startTime;

    /// <summary>
    /// 掉落开始时间点（>0表示有小丑掉落功能）
    /// </summary>
    private float _fallStartTime;

    /// <summary>
    /// 掉落用时
    /// </summary>
    private float _fallTime;

    /// <summary>
    /// 连击数
    /// </summary>
    private int _ball;

    /// <summary>
    /// 是否在掉落时
    /// </summary>
    private bool _active; 

    /// <summary>
    /// 是否允许掉落
    /// </summary>
    private bool _isfall;

    /// <summary>
    /// 是否是掉落后出现的
    /// </summary>
    private bool _hasfall;

    //随机皮肤
    public override void Start()
    {
        string[] skin = {"A", "B", "C", "D", "E" };
        _skeleton.Skeleton.SetSkin(skin[Random.Range(0, 5)]);

        string[] paodan = { "Shell02", "Shell03", "Shell04", "Shell05" };
        // Ball 1 maps to Shell02 up to ball 4 to Shell05; SetData runs before Start, so _ball is
        // already set here.
        _skeleton.Skeleton.SetAttachment("paodan", paodan[_ball - 1]);

        EasyTouch.On_SimpleTap += On_SimpleTap;

        _skeleton.state.Complete += SkeletonCompleteHandler;
    }

    private void SkeletonCompleteHandler(Spine.TrackEntry trackEntry) {
        // fall plays once, then fall1 loops until Update ends the fall window.
        if (trackEntry.animation.name == "fall") {
            SetAnimation("fall1", true);
            
        }
        else if (trackEntry.animation.name == "reng") {
            SetAnimation("run", true);


            // The run covers half of what is left of the 15 units; e.g. t = 6 gives (15 - 6) / 2 =
            // 4.5.
            float t = Fight3D.instance.fc.GetTime() - _startTime;
            if (_fallStartTime > 0 && t > _fallStartTime) {
                t = Fight3D.instance.fc.GetTime() - _startTime - _fallTime;
            }
            MoveToImmediate(LEFT, (15f - t) / 2.0f, End);
        }
    }

    //点击捡球
    private void On_SimpleTap(Gesture gesture)
    {
        if (_isfall) {
            return;
        }

        if (gesture.pickedObject == null || gesture.pickedObject != gameObject) {
            return;
        }
        // Unsubscribing here makes the ball take only one tap.
        EasyTouch.On_SimpleTap -= On_SimpleTap;

        _active = false;

        float t = Fight3D.instance.fc.GetTime() - _startTime;
        if (_fallStartTime > 0 && t > _fallStartTime) {
            t = Fight3D.instance.fc.GetTime() - _startTime - _fallTime;
        }
        // Rank falls one step per 3 units and stops at 0: with a fall at 4 lasting 3, a tap at 9
        // gives t = 6, so 4 - 2 = 2.
        int clickType = 4 - Mathf.Min(4, Mathf.FloorToInt(t / 3f));
        Fight3D.instance.WeaponBallClick(clickType, _ball);

       Stop();

        SetAnimation("reng", false);

    }

    void Update ()
    {
        if (!_active) {
            return;
        }

        //小丑掉落2
        if (!_hasfall && _fallStartTime > 0) {
            if (!_isfall) {
                float t = Fight3D.instance.fc.GetTime();
                if (t - _startTime > _fallStartTime) {
                    _isfall = true;

                    Stop();
                    SetAnimation("fall", false);

                    Fight3D.instance.AddSpecialBallReport(specialId, 0, _fallTime);

                    //\\悬浮按钮,显示崩溃
                    Fight3D.instance.AddUIFightDanger("specialBallFall", specialId, t, t + _fallTime, transform.position + new Vector3(-1, 2, 0));
                }
            }
            else {

                float t = Fight3D.instance.fc.GetTime();
                // _hasfall stops a second fall; the walk resumes with 15 - _fallStartTime left,
                // the part not walked before the fall.
                if ( t - _startTime > _fallStartTime + _fallTime ) {
                    _isfall = false;
                    _hasfall = true;

                    //这种处理方式是为了保证客户端结束和服务端结束同步
                    SetAnimation("walk", true);  
                    MoveToImmediate(LEFT, 15f - _fallStartTime, End);
                }
            }
        }
    }

    void OnDestroy()
    {
        // The tap event is static, so an untapped ball would stay subscribed after destruction
        // without this.
        EasyTouch.On_SimpleTap -= On_SimpleTap;
    }

    public void SetData(int specialId, int ball, float fallStartTime, float fallTime)
    {
        this.specialId = specialId;
        _ball = ball;

        SetPositionCabinRight();

        SetAnimation("walk", true);

        MoveToImmediate(LEFT, 15, End);

        _startTime = Fight3D.instance.fc.GetTime();
        _fallStartTime = fallStartTime;
        _fallTime = fallTime;


        _active = true;
    }

    public void Clear() {
        // Ends the fall now: _fallTime becomes the fall time so far, so the next Update with a
        // later clock passes the end check, and tap and run timing subtract this shorter span.
        _fallTime = Fight3D.instance.fc.GetTime() - _startTime - _fallStartTime;
    }

    public void End()
    {
        Destroy(gameObject);
    }


}
