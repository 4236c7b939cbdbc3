/*
 * Pans its camera along x from EasyTouch drags made with the first finger and lets it coast after
 * release. Drag moves the camera opposite the finger and builds mMomentum, which Update spends
 * through Tools.SpringDampen while no finger is down. ConstrainToBounds snaps to hard limits
 * during a drag and tweens back inside softer limits otherwise. The x position carries over to
 * later instances through a static field written in OnDestroy and read in Start.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 相机拖拽
/// </summary>
public class PortCameraDrag : MonoBehaviour
{
    [HideInInspector]
    public bool beginDrag = false;
    [HideInInspector]
    private bool mDragStarted = false;
    [HideInInspector]
    public bool smoothDragStart = true;
    [HideInInspector]
    public Vector2 scale = new Vector2(0.02f, 0.0f);
    
    private bool mPressed = false;
    private Vector2 mMomentum = Vector2.zero;
    public float momentumAmount = 35;
    private bool cameraLock = false;

    // 港口 广场anchor
    float m_fXPort = 28.8f;
    /// <summary>
    /// Soft x bounds used after release: a drag may reach the hard limits 8 and 62, but the camera
    /// is then tweened back inside 8.6 to 60.
    /// </summary>
    float m_fXSquare = 60f;
    float m_fXDock = 8.6f;

    Camera mainCamera;

    // 最小和最大位置限制
    private float minPos_x = 8f;
    private float maxPos_x = 62f;

    /// <summary>
    /// Shared by all instances; Awake seeds it with the port x the first time, and later instances
    /// start at the x where the last one was destroyed.
    /// </summary>
    static Vector3 LastPosition = Vector3.zero;

    void Awake()
    {
        if (LastPosition == Vector3.zero)
        {
            LastPosition = this.transform.position;
            LastPosition.x = m_fXPort;
        }
    }

    // Use this for initialization
    public void Start()
    {
        // These EasyTouch events are static, so OnDestroy has to remove the handlers or they keep
        // calling this destroyed component.
        EasyTouch.On_Drag += OnDrag;
        EasyTouch.On_DragStart += OnDragStart;
        EasyTouch.On_DragEnd += OnDragEnd;

        mainCamera = this.GetComponent<Camera>();
        EasyTouch.AddCamera(mainCamera, false);

        Vector3 p = this.transform.position;
        p.x = LastPosition.x;
        this.transform.position = p;
    }

    void OnDestroy()
    {
        EasyTouch.On_Drag -= OnDrag;
        EasyTouch.On_DragStart -= OnDragStart;
        EasyTouch.On_DragEnd -= OnDragEnd;
        EasyTouch.RemoveCamera(mainCamera);

        LastPosition = this.transform.position;
    }
   
    // Update is called once per frame
    void Update()
    {
        float delta = Time.deltaTime;

        if (!mPressed)
        {
            if (mMomentum.magnitude > 0.01f)
            {
                transform.position += Tools.SpringDampen(ref mMomentum, 9f, Time.deltaTime);

                ConstrainToBounds(false);
            }
        }
        else
        {
            // While pressed the returned offset is discarded; the call only matters for what it
            // does to mMomentum through ref.
            Tools.SpringDampen(ref mMomentum, 9f, delta);
        }
    }

    public void OnDragStart(Gesture gesture)
    {
        // Only the first finger starts a drag, and only while cameraLock is false and this is enabled.
        if (gesture.fingerIndex == 0 && !cameraLock && enabled)
        {
            // mPressed stops coasting in Update; beginDrag makes OnDrag and OnDragEnd ignore drags
            // that did not start here.
            mPressed = beginDrag = true;
        }
        
    }

    public void OnDragEnd(Gesture gesture)
    {
        if (beginDrag)
        {
            mPressed = false;

            ConstrainToBounds(false);

            beginDrag = false;
        }

    }

    public void OnDrag(Gesture gesture)
    {
        if (beginDrag)
        {
            if (gesture.fingerIndex == 0)
            {
                Drag(gesture.deltaPosition);
            }
        }
    }

    public void Drag(Vector2 delta)
    {
        // This class never resets mDragStarted, so only the first Drag call in the component's
        // life is skipped.
        if (smoothDragStart && !mDragStarted)
        {
            mDragStarted = true;
            return;
        }

        Vector2 offset = Vector2.Scale(delta, -scale);

        transform.position += (Vector3)offset;
        
        // With the default scale, a 100 px rightward drag gives offset (-2, 0); momentum x then
        // changes by 0.67 × 1.05 × -2, about -1.41.
        mMomentum = Vector2.Lerp(mMomentum, mMomentum + offset * (0.03f * momentumAmount), 0.67f);

        if (ConstrainToBounds(true))
        {
            mMomentum = Vector2.zero;
        }
    }

    // 基于回弹算法的自动滚动 限制范围
    public bool ConstrainToBounds(bool immediate)
    {
        Vector3 constraint = Vector3.zero;

        if (immediate)
        {
            if (this.transform.position.x < minPos_x)
            {
                constraint.x = this.transform.position.x - minPos_x;
            }

            if (this.transform.position.x > maxPos_x)
            {
                constraint.x = this.transform.position.x - maxPos_x;
            }
        }
        else
        {
            if (this.transform.position.x < m_fXDock)
            {
                constraint.x = this.transform.position.x - m_fXDock;
            }

            if (this.transform.position.x > m_fXSquare)
            {
                constraint.x = this.transform.position.x - m_fXSquare;
            }
        }
        

        if (constraint.sqrMagnitude > 0)
        {
            if (immediate)
            {
                transform.position -= constraint;
            }
            else
            {
                // The release-time correction eases back over 0.5 s, and zero momentum keeps
                // Update from moving the camera during the tween; for example, x = 61 tweens to
                // 60.
                transform.DOMove(transform.position - constraint, 0.5f);
                mMomentum = Vector2.zero;
            }
            return true;
        }
        return false;
    }
}
