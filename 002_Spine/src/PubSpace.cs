/*
 * Pans a camera along x with a finger-0 drag received from EasyTouch, then lets it glide on
 * momentum after release. Drag moves the camera and builds mMomentum, Update spends that momentum
 * while no drag is held, and ConstrainToBounds keeps the camera x between minPos_x and maxPos_x,
 * zeroing momentum at a bound. The handlers are attached in OnEnable and removed in OnDisable and
 * OnDestroy.
 */
using UnityEngine;

public class PubSpace : MonoBehaviour
{
    public Transform scene;
    public Camera myCamera;

    public bool beginDrag;

    bool mPressed;
    bool mDragStarted;

    public float minPos_x = 7f;
    public float maxPos_x = 17f;

    public bool smoothDragStart = true;
    public float momentumAmount = 35f;
    Vector2 mMomentum = Vector2.zero;
    
    // Use this for initialization
    void Start()
    {
        EasyTouch.AddCamera(myCamera,false);
    }

    // Update is called once per frame
    void Update()
    {
        float delta = Time.deltaTime;

        // Momentum moves the camera only while not pressed and above 0.01; Tools.SpringDampen is
        // still called otherwise, so it keeps updating mMomentum.
        if (!mPressed && mMomentum.magnitude > 0.01f)
        {
            myCamera.transform.position += Tools.SpringDampen(ref mMomentum, 9f, delta);
            ConstrainToBounds(true);
        }
        else Tools.SpringDampen(ref mMomentum, 9f, delta);
    }

    /// <summary>
    /// Drag-to-world factor per axis; the zero y keeps vertical finger motion from moving the
    /// camera.
    /// </summary>
    public Vector2 scale = new Vector2(0.02f, 0.00f);

    void On_SimpleTap(Gesture gesture)
    {
    }
    void On_Drag(Gesture gesture)
    {
        if (beginDrag && gesture.fingerIndex == 0)
        {
            Drag(gesture.deltaPosition);
        }
    }

    void On_DragStart(Gesture gesture)
    {
        if (gesture.fingerIndex == 0)
        {
            mPressed = beginDrag = true;
        }
    }

    void On_DragEnd(Gesture gesture)
    {
        if (beginDrag && gesture.fingerIndex == 0)
        {
            beginDrag = false;
            mPressed = false;
            ConstrainToBounds(false);
        }
    }

    public void Drag(Vector2 delta)
    {
        // mDragStarted is never cleared, so only the first Drag call in this component's life is
        // dropped.
        if (smoothDragStart && !mDragStarted)
        {
            mDragStarted = true;
            return;
        }
        // Negated so the scene follows the finger: delta (50, 10) gives v (-1, 0).
        Vector2 v = Vector2.Scale(delta, -scale);
        myCamera.transform.position += (Vector3)v;

        // With momentumAmount 35 this adds 0.67 * 1.05 v, about 0.70 v; from rest, v (-1, 0) makes
        // momentum (-0.70, 0).
        mMomentum = Vector2.Lerp(mMomentum, mMomentum + v * (0.03f * momentumAmount), 0.67f);

        bool constrained = ConstrainToBounds(true);
        if (constrained)
        {
            mMomentum = Vector2.zero;
        }

    }

    public bool ConstrainToBounds(bool immediate)
    {
        Vector3 constraint = Vector3.zero;
        if (myCamera.transform.position.x < minPos_x)
        {
            // Signed overshoot: camera x 5 with minPos_x 7 gives -2, and subtracting it puts the
            // camera back at 7.
            constraint.x = myCamera.transform.position.x - minPos_x;
        }
        if (myCamera.transform.position.x > maxPos_x)
        {
            constraint.x = myCamera.transform.position.x - maxPos_x;
        }
        if (constraint.sqrMagnitude > 0f)
        {
            if (immediate)
            {
                myCamera.transform.position -= constraint;
            }
            else
            {
                // Non-immediate mode leaves the camera where it is and only stops the glide.
                mMomentum = Vector2.zero;
            }
            return true;
        }
        return false;
    }

    void OnEnable() { 
        EasyTouch.On_DragStart += On_DragStart;
        EasyTouch.On_DragEnd += On_DragEnd;
        EasyTouch.On_Drag += On_Drag;
        EasyTouch.On_SimpleTap += On_SimpleTap;
    }
    void OnDestroy() { 
        EasyTouch.On_DragStart -= On_DragStart;
        EasyTouch.On_DragEnd -= On_DragEnd;
        EasyTouch.On_Drag -= On_Drag;
        EasyTouch.On_SimpleTap -= On_SimpleTap;
        EasyTouch.RemoveCamera(myCamera);
    }
    public void OnDisable()
    {
        EasyTouch.On_DragStart -= On_DragStart;
        EasyTouch.On_DragEnd -= On_DragEnd;
        EasyTouch.On_Drag -= On_Drag;
        EasyTouch.On_SimpleTap -= On_SimpleTap;
    }
}
