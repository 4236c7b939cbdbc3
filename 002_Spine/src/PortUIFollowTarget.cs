using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class PortUIFollowTarget : MonoBehaviour {

    RectTransform _tf;
    Camera _target;
    Vector2 _offset;

	// Use this for initialization
	void Start () {
        _tf = GetComponent<RectTransform>();

        // Needs PortInstance awake with a Camera, and an object named Canvas with a CanvasScaler.
        _target = PortInstance.instance.transform.GetComponent<Camera>();
        _offset = GameObject.Find("Canvas").GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution / 2;
	}

    Vector3 _p;
	// Update is called once per frame
	void Update () {
        _p = _target.WorldToScreenPoint(Vector3.zero);
        // Tracks the world origin on screen; subtracting half the reference resolution, e.g.
        // 568,320 for 1136×640, measures from the centre.
        _tf.anchoredPosition = (Vector2)_p - _offset;
	}
}
