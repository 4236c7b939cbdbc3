/*
 * Pans a camera along x from EasyTouch finger-0 drags, bounded by minPos_x and maxPos_x. Drags
 * move it directly and build momentum, which Update applies after release; handlers attach in
 * OnEnable and detach in OnDisable and OnDestroy.
 */
using UnityEngine;

public class Factions : MonoBehaviour
{
	public Transform scene;
	public Camera myCamera;
    public CampEnum camp;

	public float minPos_x = 7;
    public float maxPos_x = 17;

    public bool smoothDragStart = true;
	public float momentumAmount = 35f;

    public bool beginDrag;

    Vector2 mMomentum = Vector2.zero;
	bool mPressed = false;
	bool mDragStarted = false;

    /// <summary>
    /// Drag pixels times this, negated, give the world step; the zero y blocks vertical moves, e.g.
    /// delta (50,0) gives (-1,0).
    /// </summary>
    public Vector2 scale = new Vector2(0.02f, 0);

	public virtual void Start()
	{		
        EasyTouch.AddCamera(myCamera, false);
    }

    public virtual void Update()
    {
        float delta = Time.deltaTime;
        if (!mPressed && mMomentum.magnitude > 0.01f)
        {
            myCamera.transform.position += Tools.SpringDampen(ref mMomentum, 9f, delta);
            if (!ConstrainToBounds(true))
            { }
        } 
        else 
		{
			// Result discarded; momentum still updates through the ref argument while pressed.
			Tools.SpringDampen(ref mMomentum, 9f, delta);
		}
	}

    void On_SimpleTap(Gesture gesture)
    {
    }

    void On_Drag(Gesture gesture) {
        if (beginDrag&&gesture.fingerIndex == 0) {
            Drag(gesture.deltaPosition);
        }
    }

    void On_DragStart(Gesture gesture) {
        if (gesture.fingerIndex == 0) {
            mPressed = beginDrag=true ;
        }
    }

    void On_DragEnd(Gesture gesture) {
        if (beginDrag && gesture.fingerIndex == 0) {
            beginDrag = false;
            mPressed =false ;
            ConstrainToBounds(false);
        } 
    }

    public void Drag(Vector2 delta) {
        // With smoothDragStart set, only the first Drag call after the component starts is
        // skipped, since mDragStarted is never reset.
        if (smoothDragStart && !mDragStarted) {
            mDragStarted = true;
            return;
        }

        Vector2 pos = Vector2.Scale(delta, -scale);
        myCamera.transform.position += new Vector3(pos.x, pos.y, 0f);
        // With defaults the factor is 0.03*35 = 1.05, so a step of (-1,0) from zero momentum gives
        // about (-0.70,0).
        mMomentum = Vector2.Lerp(mMomentum, mMomentum + pos * (0.03f * momentumAmount), 0.67f);
        // Hitting a bound while dragging clears momentum so release carries no further out.
        if (ConstrainToBounds(true)) {
            mMomentum = Vector2.zero;
        }
    }

    /// <summary>
    /// Returns true when x is outside the bounds; immediate snaps the camera to the nearest bound,
    /// otherwise only momentum is cleared. E.g. x 18 with max 17 gives overshoot 1, back to 17.
    /// </summary>
    public bool ConstrainToBounds(bool immediate) {
        Vector3 overshoot = Vector3.zero;

        if (myCamera.transform.position.x < minPos_x) {
            overshoot.x = myCamera.transform.position.x - minPos_x;
        }

        if (myCamera.transform.position.x > maxPos_x) {
            overshoot.x = myCamera.transform.position.x - maxPos_x;
        }

        if (overshoot.sqrMagnitude > 0f) {
            if (immediate) {
                myCamera.transform.position -= overshoot;

            } else {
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

    public void OnDisable() {
        EasyTouch.On_DragStart -= On_DragStart;
        EasyTouch.On_DragEnd -= On_DragEnd;
        EasyTouch.On_Drag -= On_Drag;
        EasyTouch.On_SimpleTap -= On_SimpleTap;
    }
}
