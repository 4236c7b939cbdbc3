/*
 * Moves a battle-map camera in response to EasyTouch drag gestures, the Z and X keys and scripted
 * calls. A drag shifts the transform by the scaled finger delta and builds up momentum. Once the
 * finger lifts, Update keeps the camera moving on that momentum with exponential damping.
 * ConstrainToBounds pulls the camera back inside the minPox–maxPox box, either instantly or with a
 * half-second DOTween move. MoveToPos, CameraFollow and the zoom coroutines set isMoveing, which
 * makes the drag handlers ignore input. SetMinMaxPos builds the box from the rectangle passed to
 * SetDragArea, so SetDragArea has to be called first.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Awake fetches this Camera with GetComponent, and the attribute guarantees that one is present.
/// </summary>
[RequireComponent(typeof(Camera))]
public class BattleMapCameraDrag : MonoBehaviour
{
    /// <summary>
    /// Every move, tween and clamp acts on this transform, which Awake sets to the component's own
    /// transform.
    /// </summary>
    Transform target;
    /// <summary>
    /// A drag or pinch only starts when EasyTouch picks this object, apart from the layer-9 case
    /// that isDragMask allows.
    /// </summary>
    public GameObject viewTarget;
    /// <summary>
    /// When true, a drag that starts on any object in layer 9 also pans the camera.
    /// </summary>
    public bool isDragMask = false;
    Rect dragArea;
    /// <summary>
    /// Set during MoveToPos, following and zooming. While it is true, OnDragStart and OnDrag return
    /// early and OnDragEnd only clears the press flags.
    /// </summary>
    public bool isMoveing = false;
    public LayerMask dragMask = 1;

    public bool dragEnable = true;
    public Vector3 rebound = Vector3.zero;

    /// <summary>
    /// A working copy of the orthographic size that Pinch changes, clamps and then writes back to
    /// the camera.
    /// </summary>
    float orthographicSize;
    [HideInInspector]
    public float minOrthographicSize = 2f;
    [HideInInspector]
    public float maxOrthographicSize = 6f;
    private Camera mainCrma;
    /// <summary>
    /// True from an accepted drag start until the drag ends. While it is true, Update does not move
    /// the camera on momentum.
    /// </summary>
    bool beginDrag = false;
    public bool smoothDragStart = true;
    /// <summary>
    /// Scales, together with 0.001, how much each drag step adds to the momentum.
    /// </summary>
    public float momentumAmount = 35f;

    /// <summary>
    /// The pan velocity fed to SpringDampen. It decays every frame and is zeroed whenever a bound
    /// is hit.
    /// </summary>
    private Vector2 mMomentum = Vector2.zero;
    /// <summary>
    /// Converts finger pixels to world units. With the default y of 0, a finger delta of (100, 50)
    /// moves the camera by (-2, 0), so vertical dragging does nothing.
    /// </summary>
    public Vector2 scale = new Vector2(0.02f, 0f);
    /// <summary>
    /// How far a drag may carry the camera past a bound before it is clamped.
    /// </summary>
    public float overstepDis = 1f;
    //相机看过去能检测触摸的位置,与camera的z轴有全等三角形的关系。
    public float zDepth = 3.5f;
    public float minzDepth = 3f;
    public float maxzDepth = 5f;
    /// <summary>
    /// Set while a DOTween move runs, and Pinch is ignored while it is set.
    /// </summary>
    private bool _enableTween = false;
    /// <summary>
    /// The most recent position tween. StopTween and MoveToPos kill it before a new move starts.
    /// </summary>
    private DG.Tweening.Tweener moveToPos = null;
    private GameObject followTarget = null;//跟踪的unit
    private Vector2 followTargetOffset = Vector2.zero;//偏移摄像机位置

    private Vector2 offsetFollowUnit = Vector2.zero;
    /// <summary>
    /// The follow offset's lerp progress. It starts at 0 and grows at followTargetTime per second.
    /// </summary>
    private float followTargetMoveTime = 0f;
    private float followTargetTime = 0f;
    private float moveTime = 0f;

    private bool startPinch = false;
    private Vector3 startPinchPos;

    public float offsetY = 0f;
    //摄像机的移动范围，minPox -> maxPox
    [SerializeField]
    private Vector3 minPox;
    [SerializeField]
    private Vector3 maxPox;
    private float smoothTime = 0.04f;       //查位置阻尼时间
    private Vector3 velocity = Vector3.zero;       //阻尼数据
    private bool mPressed = false;         //拖动开始判定

    private bool mDragStarted = false;           //Flag set when we have started the drag operation.
    public bool smoothFollow;
    public float fieldView;
    public float minFieldView;
    public float maxFieldView;

    /// <summary>
    /// CameraZoomIn only starts from stage 0 and CameraZoomOut only from stage 2, so zoom-ins and
    /// zoom-outs must alternate.
    /// </summary>
    public int zoomInOutStage = 0;//0 : zoomin ,1 :  zoomin ing,2 :   zoomout,3 : zoomout ing

    //pinch
    public float minPinch = -8f;
    public float maxPinch = -12f;
    public float pinchSpeed = 0.5f;

    /// <summary>
    /// ZoomIn waits while this value is 1 or 3, and runs PinchOut first when it is 2.
    /// </summary>
    int pinchStage = 0;//0:pinch out ,1 : pinch in ,2: duration end,3 : pinch out

    public void Awake()
    {
        mainCrma = GetComponent<Camera>();
        target = this.transform;
    }

    void Start()
    {
        orthographicSize = mainCrma.orthographicSize;
        // Registers the camera with EasyTouch so gestures over it are reported. OnDestroy removes
        // it again.
        EasyTouch.AddCamera(mainCrma, false);
    }

    public void SetDragArea(Rect v)
    {
        dragArea = v;
    }
    public virtual void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means a disabled component receives no
        // drag events.
        EasyTouch.On_Drag += OnDrag;
        EasyTouch.On_DragStart += OnDragStart;
        EasyTouch.On_DragEnd += OnDragEnd;
    }

    void OnDisable()
    {
        EasyTouch.On_Drag -= OnDrag;
        EasyTouch.On_DragStart -= OnDragStart;
        EasyTouch.On_DragEnd -= OnDragEnd;
    }

    void OnDestroy()
    {
        EasyTouch.On_Drag -= OnDrag;
        EasyTouch.On_DragStart -= OnDragStart;
        EasyTouch.On_DragEnd -= OnDragEnd;
        EasyTouch.RemoveCamera(mainCrma);
    }

    void Update()
    {
        float deltaTime = Time.unscaledDeltaTime;
        // Momentum only moves the camera when no finger is down, dragging is enabled, no unit is
        // being followed and the speed is above 0.01.
        if (!mPressed && dragEnable && !beginDrag && followTarget == null && mMomentum.magnitude > 0.01f)
        {
            // SpringDampen returns this frame's displacement and decays mMomentum in place.
            target.transform.position += (Vector3)SpringDampen(ref mMomentum, 9f, deltaTime);

            // If the camera has left the box, this starts a tween back and zeroes the momentum.
            // Otherwise any running tween is killed.
            if (!ConstrainToBounds(false))
            {
                StopTween();
            }
            return;
        }

        // This will help dampen momentum after it was adjusted by the touch.
        SpringDampen(ref mMomentum, 9f, deltaTime);
        // Runs on every frame in which momentum is not moving the camera, and does nothing without
        // a followed unit.
        FollowUnit();

        if(Input.GetKeyDown(KeyCode.Z))
        {
            CameraZoomIn();
        }

        if (Input.GetKeyDown(KeyCode.X))
        {
            CameraZoomOut();
        }
    }

    /// <summary>
    /// Calls made while stage is not 0 are ignored, so a zoom already running cannot be restarted.
    /// </summary>
    public void CameraZoomIn(float speed = 1f)
    {
        if (zoomInOutStage == 0)
        {
            StartCoroutine(ZoomIn(speed));
        }
    }

    public void CameraZoomOut(float speed = 1f)
    {
        if (zoomInOutStage == 2)
        {
            StartCoroutine(ZoomOut(speed));
        }
    }

    /// <summary>
    /// Kill with false stops the tween where it is, without jumping to its end value.
    /// </summary>
    void StopTween()
    {
        //停下阻尼动画并暂时对阻尼参数清零
        DG.Tweening.TweenExtensions.Kill(moveToPos, false);
        _enableTween = false;
    }

    /// <summary>
    /// With strength 9 the factor is 0.991. At 60 fps, ms is 17 and totalDampening is about 0.8575.
    /// A velocity of (1, 0) then moves about 0.946 this frame and is left at 0.8575.
    /// </summary>
    Vector2 SpringDampen(ref Vector2 velocity, float strength, float deltaTime)
    {
        // Capping the frame time at one second bounds the exponent at 1000 steps after a long
        // stall.
        if (deltaTime > 1f) deltaTime = 1f;
        float dampeningFactor = 1f - strength * 0.001f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float totalDampening = Mathf.Pow(dampeningFactor, ms);
        // This is the sum of the decaying velocity over each millisecond, in closed form, dividing
        // by the log of the factor.
        Vector2 movement = velocity * ((totalDampening - 1f) / Mathf.Log(dampeningFactor));
        velocity = velocity * totalDampening;
        return movement * (0.001f * 60);
    }

    void Pinch(Gesture gesture)
    {
        // The pinch is ignored while a unit is followed or a tween runs, so it cannot fight those
        // moves.
        if (gesture.pickedObject == viewTarget && followTarget == null && !_enableTween)
        {
            if (!startPinch)
            {
                // The world point under the fingers is captured only on the first pinch frame and
                // is reused as the anchor until PinchEnd.
                startPinchPos = gesture.GetTouchToWorldPoint(gesture.position);
            }
            beginDrag = false;
            startPinch = true;
            // A positive deltaPinch shrinks the size, which zooms in. For example, 20 × 0.02 s ×
            // 0.5 gives a drop of 0.2.
            orthographicSize -= gesture.deltaPinch * Time.deltaTime * pinchSpeed;
            if (orthographicSize > maxOrthographicSize)
            {
                orthographicSize = maxOrthographicSize;
            }

            if (orthographicSize < minOrthographicSize)
            {
                orthographicSize = minOrthographicSize;
            }
            if (orthographicSize != mainCrma.orthographicSize)
            {
                // When the size actually changes, the camera jumps to the anchor point, clamped to
                // the bounds.
                target.position = GetClampVector(startPinchPos.x, startPinchPos.y);
            }
            mainCrma.orthographicSize = orthographicSize;
        }
    }

    void PinchEnd(Gesture gesture)
    {
        // Clearing the flag lets the next pinch capture a fresh anchor.
        startPinch = false;
    }

    void PinchIn(Gesture gesture)
    {
    }

    void PinchOut(Gesture gesture)
    {
    }

    #region mouse input
    public void OnDragStart(Gesture gesture)
    {
        if (!dragEnable || isMoveing)
        {
            return;
        }
        // Because && binds tighter than ||, this is viewTarget, or else isDragMask with a non-null
        // object in layer 9.
        if (gesture.pickedObject == viewTarget || isDragMask && gesture.pickedObject != null && (gesture.pickedObject.layer == 9))
        {
            // Only the first finger starts a drag, and never while a unit is followed.
            if (gesture.fingerIndex == 0
                 && followTarget == null)
            {
                mPressed = beginDrag = true;
                // Killing a bounce-back tween keeps it from pulling against the new drag.
                StopTween();
            }
        }
    }

    public void OnDrag(Gesture gesture)
    {
        if (isMoveing)
        {
            return;
        }
        if (dragEnable && beginDrag)
        {
            Drag(gesture.deltaPosition);
        }
    }


    /// <summary>
    /// A move started mid-drag still clears the press flags, so momentum is not frozen afterwards.
    /// </summary>
    public void OnDragEnd(Gesture gesture)
    {
        if (isMoveing)
        {
            mPressed = beginDrag = false;
            return;
        }
        if (dragEnable && beginDrag)
        {
            beginDrag = false;
            mPressed = false;
            // Without an overstep, a drag released past a bound tweens back, and that tween zeroes
            // the momentum.
            ConstrainToBounds(false);
        }
    }
    #endregion
    public void Drag(Vector2 delta)
    {
        // With smoothDragStart, the delta that arrives while mDragStarted is still false is
        // discarded and only sets the flag.
        if (smoothDragStart && !mDragStarted)
        {
            mDragStarted = true;
            return;
        }
        // The minus sign moves the camera against the finger, so the map appears to follow the
        // finger.
        Vector2 change = Vector2.Scale(delta, -scale);
        target.transform.position += (Vector3)change;

        // This equals adding 0.67 of the scaled change. With a change of (-2, 0) and
        // momentumAmount 35, momentum gains about (-0.047, 0).
        mMomentum = Vector2.Lerp(mMomentum, mMomentum + change * (0.001f * momentumAmount), 0.67f);
        // Passing overstep lets a drag go overstepDis beyond a bound. Past that, the camera snaps
        // back to that distance and loses its momentum.
        if (ConstrainToBounds(true, overstepDis))
        {
            mMomentum = Vector2.zero;
        }
    }

    public bool ConstrainToBounds(bool immediate, float overstep = 0)
    {
        // Holds how far the camera lies beyond each limit after allowing for overstep. With
        // minPox.x 0, overstep 1 and x -1.5, the value is -0.5, and subtracting it leaves x at -1.
        Vector3 constrain = Vector3.zero;
        if (target.transform.position.x < minPox.x - overstep)
        {
            constrain.x = target.transform.position.x - minPox.x + overstep;
        }

        if (target.transform.position.x > maxPox.x + overstep)
        {
            constrain.x = target.transform.position.x - maxPox.x - overstep;
        }
        if (target.transform.position.y < minPox.y - overstep)
        {
            constrain.y = target.transform.position.y - minPox.y + overstep;
        }

        if (target.transform.position.y > maxPox.y + overstep)
        {
            constrain.y = target.transform.position.y - maxPox.y - overstep;
        }

        // z is never changed, and the method returns true only when the camera was outside on x or
        // y.
        if (constrain.sqrMagnitude > 0f)
        {
            if (immediate)
            {
                target.transform.position -= constrain;
            }
            else
            {
                // The 0.5 s tween ends exactly on the limit, and zeroing the momentum stops Update
                // from pushing the camera back out.
                moveToPos = target.DOMove(target.transform.position - constrain, 0.5f);
                _enableTween = true;
                mMomentum = Vector2.zero;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// 将镜头移动到战斗
    /// </summary>
    /// <param name="wantToPos"></param>
    /// <param name="speed"></param>
    /// <param name="del"></param>
    public void MoveToPos(Vector3 wantToPos, float speed = 1f, TweenCallback del = null)
    {
        // A pending zoom only produces a warning, and the move still goes ahead.
        if (zoomInOutStage != 0)
        {
            Debug.LogWarning("镜头未抬起");
        }
        // A second call made while a move, follow or zoom is active is dropped.
        if (isMoveing)
        {
            Debug.LogWarning("前一个镜头动作还没完成");
            return;
        }
        isMoveing = true;
        // The rotation is zeroed and z is set to minzDepth before the target is computed, because
        // GetClampVector reads the camera's current tilt and z.
        target.localEulerAngles = Vector3.zero;
        target.position = new Vector3(target.position.x, target.position.y, minzDepth);
        if (moveToPos != null && !moveToPos.IsComplete())
        {
            moveToPos.Kill();
        }
        moveToPos = target.DOMove(GetClampVector(wantToPos.x, wantToPos.y), speed);
        if (del != null)
        {
            moveToPos.OnComplete(del);
        }
        _enableTween = true;
        // isMoveing is cleared by a timer that fires 0.01 s before the tween's duration ends,
        // while del runs when the tween completes.
        Invoke("MoveComplete", speed - 0.01f);
    }

    void MoveComplete()
    {
        isMoveing = false;
    }

    public void CameraFollow(GameObject unit, float speed = 0.5f)
    {
        followTarget = unit;
        StopTween();
        // Converting to Vector2 drops z. An offset shorter than 1 unit is treated as none.
        followTargetOffset = (mainCrma.transform.position - followTarget.transform.position);
        if (followTargetOffset.magnitude < 1)
        {
            followTargetOffset = Vector2.zero;
        }
        followTargetMoveTime = 0;
        // Progress reaches 1 after speed seconds, so the default of 0.5 removes the offset in half
        // a second.
        followTargetTime = 1 / speed;
        beginDrag = false;
        // Dragging stays blocked until StopFollow clears both fields.
        isMoveing = true;
    }

    public void StopFollow()
    {
        followTarget = null;
        isMoveing = false;
    }

    void FollowUnit()
    {
        if (followTarget != null && followTarget.activeSelf)//目前有更换镜头操作导致这个问题
        {
            var offset = Vector2.Lerp(followTargetOffset, Vector2.zero, followTargetMoveTime);
            // Progress stops once the offset is 1 unit or less. A start offset of (4, 0) therefore
            // leaves about 1 unit, at progress 0.75.
            if (offset.magnitude > 1)//在移动
            {
                followTargetMoveTime += Time.deltaTime * followTargetTime;
            }

            Vector3 pos = GetClampVector(followTarget.transform.position.x + offset.x, followTarget.transform.position.y + offset.y);
            if (smoothFollow)
            {
                target.transform.position = Vector3.SmoothDamp(target.transform.position, pos, ref velocity, smoothTime);
            }
            else
            {
                // Each frame this closes 3 × deltaTime of the remaining gap, which is about 5% at
                // 60 fps.
                target.transform.position = Vector3.Lerp(target.transform.position, pos, Time.deltaTime * 3);
            }
        }
    }

    /// <summary>
    /// While followTarget is set and no drag is active, this places the camera on the clamped
    /// target plus a fading offset, and it ends once followTarget is null.
    /// </summary>
    IEnumerator Follow(float speed = 0.5f)
    {
        StopTween();
        Vector2 offset = (mainCrma.transform.position - followTarget.transform.position);
        if (offset.magnitude < 1)
        {
            offset = Vector2.zero;
        }
        speed = 1 / speed;
        Vector3 startOffset = offset;
        float moveTime = 0;
        while (followTarget != null)
        {
            if (!beginDrag)
            {
                moveTime += Time.deltaTime * speed;
                offset = Vector2.Lerp(startOffset, Vector2.zero, moveTime);
                Vector3 pos = GetClampVector(followTarget.transform.position.x + offset.x, followTarget.transform.position.y + offset.y);
                target.transform.position = pos;
            }
            yield return 1;
        }
    }

    public Vector3 GetClampVector(float x, float y)
    {
        //y方向上要加上偏移量，摄像机的斜度所导致。
        float offset = mainCrma.transform.position.z * Mathf.Tan(Vector3.Angle(mainCrma.transform.forward, Vector3.forward) * Mathf.Deg2Rad);

        x = Mathf.Clamp(x, minPox.x, maxPox.x);
        y = Mathf.Clamp(y + offset, minPox.y, maxPox.y);
        // The camera's current z is kept, so only x and y are clamped.
        return new Vector3(x, y, mainCrma.transform.position.z);
    }

    public void SetCamreaPos(Vector2 pos)
    {
        //y方向上要加上偏移量，摄像机的斜度所导致。
        float offset = mainCrma.transform.position.z * Mathf.Tan(Vector3.Angle(mainCrma.transform.forward, Vector3.forward) * Mathf.Deg2Rad);

        // Applies the same tilt offset as GetClampVector but without clamping to the bounds.
        target.transform.position = new Vector3(pos.x, pos.y + offset, mainCrma.transform.position.z);
    }

    public void SetMinMaxPos()
    {
        // With zDepth 3.5 and a 60° field of view, w_2_z is 3.5 × tan 30° ≈ 2.02. At a 16:9
        // aspect, halfWidth is about 3.59.
        float frustumHeight = Mathf.Abs(zDepth);
        float angle = mainCrma.fieldOfView * 0.5f * Mathf.Deg2Rad;
        float aspect = mainCrma.aspect;
        float w_2_z = frustumHeight * Mathf.Tan(angle);
        // The vertical half-extent adds fieldView degrees to the half field of view. The zoom
        // coroutines set fieldView from the camera's pitch.
        float angle2 = (mainCrma.fieldOfView * 0.5f + fieldView) * Mathf.Deg2Rad;
        float w_2_z2 = frustumHeight * Mathf.Tan(angle2);
        float halfWidth = w_2_z * aspect;

        // The box is inset from the drag area by the visible half-extents. A drag area 20 wide
        // starting at x 0 gives an x range of 3.59 to 16.41.
        minPox = new Vector3(dragArea.x + halfWidth, dragArea.y + w_2_z2 - offsetY, mainCrma.transform.position.z);
        maxPox = new Vector3(dragArea.x + dragArea.width - halfWidth, dragArea.y + dragArea.height - w_2_z2 - offsetY, mainCrma.transform.position.z);
    }

    public void SetMinMaxPos(float depthZ)
    {
        // zDepth is stored first because the other overload reads it.
        zDepth = depthZ;
        SetMinMaxPos();
    }

    public Vector3 GetTouchToWorldPoint(Vector3 position3D)
    {
        // Uses Camera.main rather than this camera. A depth of minus the camera's z aims at the z
        // = 0 plane.
        float depth = -UnityEngine.Camera.main.transform.position.z;

        Vector3 v = UnityEngine.Camera.main.ScreenToWorldPoint(new Vector3(position3D.x, position3D.y, depth));
        // Taking tan of the atan brings back the plain ratio, so x and y are rescaled by depth
        // over the point's z distance from the camera and z is then set to 0.
        float xangle = Mathf.Atan((v.x - UnityEngine.Camera.main.transform.position.x) / (v.z - UnityEngine.Camera.main.transform.position.z)) * Mathf.Rad2Deg;
        float yangle = Mathf.Atan((v.y - UnityEngine.Camera.main.transform.position.y) / (v.z - UnityEngine.Camera.main.transform.position.z)) * Mathf.Rad2Deg;
        v.x = depth * Mathf.Tan(xangle * Mathf.Deg2Rad) + UnityEngine.Camera.main.transform.position.x;
        v.y = depth * Mathf.Tan(yangle * Mathf.Deg2Rad) + UnityEngine.Camera.main.transform.position.y;
        v.z = 0;
        return v;
    }

    IEnumerator ZoomIn(float speed = 1f)
    {
        // Waits until any running pinch finishes before zooming.
        if (pinchStage == 1)//正在缩进
        {
            while (true)
            {
                if (pinchStage == 2)
                {
                    break;
                }
                yield return 0;
            }
        }

        if (pinchStage == 3)//正在伸出
        {
            while (true)
            {
                if (pinchStage == 0)
                {
                    break;
                }
                yield return 0;
            }
        }

        if (pinchStage == 2)
        {
            // A finished PinchIn is reversed before the zoom starts.
            yield return StartCoroutine(PinchOut());
        }

        float time = 0;
        zoomInOutStage = 1;
        isMoveing = true;

        // The camera orbits this point on the z = 0 plane while the zoom runs.
        Vector3 point = new Vector3(target.transform.position.x, target.transform.position.y, 0);

        // Time ends slightly above 1 and Lerp clamps, so the last frame lands exactly on maxzDepth
        // and minFieldView.
        while (time <= 1)
        {
            time += Time.deltaTime * speed;
            var z = Mathf.Lerp(minzDepth, maxzDepth, time);
            var angle = Mathf.Lerp(maxFieldView, minFieldView, time);

            target.transform.localEulerAngles = new Vector3(angle, 0, 0);
            // The position is placed at distance |z| from the point, rotated by the pitch angle.
            float pointY = Mathf.Abs(z) * Mathf.Sin(angle * Mathf.Deg2Rad);
            float pointZ = z * Mathf.Cos(angle * Mathf.Deg2Rad);
            target.transform.position = point + new Vector3(0, pointY, pointZ);
            yield return 0;
        }

        zDepth = target.transform.position.z;
        // Unity reports the x angle in the range 0 to 360, so a negative pitch is stored as its
        // positive equivalent.
        fieldView = target.transform.localEulerAngles.x;
        isMoveing = false;
        zoomInOutStage = 2;
    }

    IEnumerator ZoomOut(float speed = 1f)
    {
        // Recovers the ground point below the tilted camera by undoing the minFieldView tilt at
        // the current depth.
        float startY = target.transform.position.y - Mathf.Abs(target.transform.position.z) * Mathf.Tan(Mathf.Deg2Rad * minFieldView);
        float time = 0;
        zoomInOutStage = 3;
        isMoveing = true;
        Vector3 point = new Vector3(target.transform.position.x, startY, 0);

        while (time < 1)
        {
            time += Time.deltaTime * speed;
            var z = Mathf.Lerp(maxzDepth, minzDepth, time);
            var angle = Mathf.Lerp(minFieldView, maxFieldView, time);

            target.transform.localEulerAngles = new Vector3(angle, 0, 0);
            float pointY = Mathf.Abs(z) * Mathf.Sin(angle * Mathf.Deg2Rad);
            float pointZ = z * Mathf.Cos(angle * Mathf.Deg2Rad);
            target.transform.position = point + new Vector3(0, pointY, pointZ);

            yield return 0;
        }
        zoomInOutStage = 0;
        zDepth = target.transform.position.z;
        fieldView = target.transform.localEulerAngles.x;
        // The bounds are rebuilt for the new depth and angle before the camera tweens back inside
        // them.
        SetMinMaxPos();
        ConstrainToBounds(false);
        isMoveing = false;
    }

    #region Pinch
    /// <summary>
    /// Over 1 / pinchSpeed seconds, which is 2 s at the default, this moves depth from minPinch to
    /// maxPinch, rebuilds the bounds each frame and keeps the point inside them.
    /// </summary>
    IEnumerator PinchIn()
    {
        pinchStage = 1;
        float time = 0;
        Vector3 point = target.transform.position;

        while (time <= 1)
        {
            time += Time.deltaTime * pinchSpeed;
            float axZ = Mathf.Lerp(minPinch, maxPinch, time);
            SetMinMaxPos(axZ);
            point.x = Mathf.Clamp(point.x, minPox.x, maxPox.x);
            point.y = Mathf.Clamp(point.y, minPox.y, maxPox.y);
            point.z = axZ;
            // The Slerp weight grows with time, so the easing speeds up, and the last line snaps
            // to the exact point.
            target.transform.position = Vector3.Slerp(target.transform.position, point, time);
            yield return 0;
        }
        target.transform.position = point;
        pinchStage = 2;
    }

    /// <summary>
    /// Reverses PinchIn, from maxPinch back to minPinch, and returns pinchStage to 0.
    /// </summary>
    IEnumerator PinchOut()
    {
        pinchStage = 3;
        float time = 0;
        Vector3 point = target.transform.position;
        while (time <= 1)
        {
            time += Time.deltaTime * pinchSpeed;
            float axZ = Mathf.Lerp(maxPinch, minPinch, time);
            SetMinMaxPos(axZ);
            point.x = Mathf.Clamp(point.x, minPox.x, maxPox.x);
            point.y = Mathf.Clamp(point.y, minPox.y, maxPox.y);
            point.z = axZ;
            target.transform.position = Vector3.Slerp(target.transform.position, point, time);
            yield return 0;
        }

        target.transform.position = point;
        pinchStage = 0;
    }
    #endregion

}
