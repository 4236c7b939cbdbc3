// Stand-in for EasyTouch (HedgehogTeam), global namespace: the static gesture events the game
// subscribes to (simple tap, drag start/drag/drag end), raised once a frame from the touches the
// host feeds UnityEngine.Input, with the picked object found through the registered touch cameras.
using System.Collections.Generic;
using UnityEngine;

public class ECamera
{
    public Camera camera;

    public ECamera(Camera cam)
    {
        camera = cam;
    }
}

public class Gesture
{
    public int fingerIndex;
    public Vector2 position;
    public Vector2 deltaPosition;
    public float deltaPinch;
    public GameObject pickedObject;

    // Screen position to world through the first touch camera: the depth is that of position3D.
    public Vector3 GetTouchToWorldPoint(Vector3 position3D)
    {
        Camera cam = EasyTouch.FirstCamera();
        if (cam == null) return Vector3.zero;
        float depth = cam.transform.InverseTransformPoint(position3D).z;
        return cam.ScreenToWorldPoint(new Vector3(position.x, position.y, depth));
    }
}

public class EasyTouch
{
    public delegate void GestureHandler(Gesture gesture);

    public static event GestureHandler On_SimpleTap, On_DragStart, On_Drag, On_DragEnd;

    // A touch that stays within this many pixels of where it began is not a drag; one that also
    // ends within LongTapTime seconds is a simple tap.
    const float StationaryTolerance = 15f;
    const float LongTapTime = 1f;

    class Finger
    {
        public Vector2 start;
        public float startTime;
        public bool dragging;
        public GameObject picked;
    }

    static EasyTouch current;
    static readonly Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();

    public List<ECamera> touchCameras = new List<ECamera>();

    static EasyTouch()
    {
        Host.BeforeUpdate += Detect;
        Host.Resetting += () =>
        {
            current = null;
            fingers.Clear();
            On_SimpleTap = null;
            On_DragStart = null;
            On_Drag = null;
            On_DragEnd = null;
        };
    }

    public static EasyTouch instance
    {
        get
        {
            if (current == null) current = new EasyTouch();
            return current;
        }
    }

    public static void AddCamera(Camera cam, bool guiCam = false)
    {
        instance.touchCameras.Add(new ECamera(cam));
    }

    public static void RemoveCamera(Camera cam)
    {
        int find = instance.touchCameras.FindIndex(c => c.camera == cam);
        if (find > -1) instance.touchCameras.RemoveAt(find);
    }

    // The cameras touches go through: the registered ones still alive and enabled, else Camera.main.
    static List<Camera> Cameras()
    {
        List<Camera> list = new List<Camera>();
        foreach (ECamera c in instance.touchCameras)
            if (c != null && c.camera && c.camera.isActiveAndEnabled) list.Add(c.camera);
        if (list.Count == 0 && Camera.main) list.Add(Camera.main);
        return list;
    }

    internal static Camera FirstCamera()
    {
        List<Camera> list = Cameras();
        return list.Count > 0 ? list[0] : null;
    }

    // The first 2D collider (among the layers the camera sees) under the touch, where the touch's
    // ray through the camera meets the plane z = 0.
    static GameObject Pick(Vector2 position)
    {
        foreach (Camera cam in Cameras())
        {
            Vector3 near = cam.ScreenToWorldPoint(new Vector3(position.x, position.y, cam.nearClipPlane));
            Vector3 far = cam.ScreenToWorldPoint(new Vector3(position.x, position.y, cam.nearClipPlane + 1f));
            Vector3 point = near;
            if (Mathf.Abs(far.z - near.z) > 1e-6f) point = near + (far - near) * (-near.z / (far.z - near.z));
            Collider2D hit = Physics2D.OverlapPoint(point, cam.cullingMask);
            if (hit != null) return hit.gameObject;
        }
        return null;
    }

    static void Detect()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            Finger f;
            if (t.phase == TouchPhase.Began || !fingers.TryGetValue(t.fingerId, out f))
            {
                f = new Finger { start = t.position, startTime = Time.realtimeSinceStartup, picked = Pick(t.position) };
                fingers[t.fingerId] = f;
            }
            bool ended = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
            if (!f.dragging && (t.position - f.start).magnitude > StationaryTolerance)
            {
                f.dragging = true;
                Raise(On_DragStart, f, t);
            }
            else if (f.dragging && t.deltaPosition != Vector2.zero) Raise(On_Drag, f, t);
            if (!ended) continue;
            fingers.Remove(t.fingerId);
            if (f.dragging) Raise(On_DragEnd, f, t);
            else if (t.phase == TouchPhase.Ended && Time.realtimeSinceStartup - f.startTime < LongTapTime)
                Raise(On_SimpleTap, f, t);
        }
    }

    // A handler's exception is logged, as the engine would, and detection goes on.
    static void Raise(GestureHandler handler, Finger f, Touch t)
    {
        if (handler == null) return;
        Gesture g = new Gesture
        {
            fingerIndex = t.fingerId,
            position = t.position,
            deltaPosition = t.deltaPosition,
            pickedObject = f.picked ? f.picked : null
        };
        try { handler(g); }
        catch (System.Exception e) { Debug.LogException(e); }
    }
}
