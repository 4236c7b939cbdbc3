/*
 * Each frame places its RectTransform at the screen position of the world origin, as seen by the
 * camera on PortInstance.instance. Subtracting half the Canvas reference resolution turns that
 * position into a center-relative offset.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class PortUIFollowTarget : MonoBehaviour {

    RectTransform _tf;
    Camera _camera;
    Vector2 _offset;

	// Use this for initialization
	void Start () {
        _tf = GetComponent<RectTransform>();

        _camera = PortInstance.instance.transform.GetComponent<Camera>();
        _offset = GameObject.Find("Canvas").GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution / 2;
	}

    Vector3 _screenPos;
	// Update is called once per frame
	void Update () {
        _screenPos = _camera.WorldToScreenPoint(Vector3.zero);
        _tf.anchoredPosition = (Vector2)_screenPos - _offset;
	}
}
