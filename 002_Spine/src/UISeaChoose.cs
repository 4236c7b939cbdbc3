/*
 * Zooms a map toward the mouse point and cross-fades a big map image. Scrolling calls Pinch, which
 * moves smallMap and map toward the cursor and moves delta within 0 to 1. Delta scales the map
 * from 1 to 2. Reaching full zoom sets changeAlpha, and further scrolling then sets stage, the
 * alpha that Update fades toward. Holding W or S steps delta up or down, and the big map's alpha
 * follows 1 minus delta.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     这是缩放系统
/// </summary>
public class UISeaChoose : MonoBehaviour
{
	public Image imgBigMap;
	public Transform mapRoot;
	public Transform map;
	public Transform smallMap;
	public Vector3 pos;

	Color mapColor;
	public float alphaSpeed = 1;
	public float scaleSpeed = 1;
	public float speed = 1;
	private float scale = 0;
	private float delta = 0;
	/// <summary>
	/// -1 means no fade is running; 0 or 1 is the alpha that Update lerps toward.
	/// </summary>
	int stage = -1;
	int changeAlpha = -1;

	// Use this for initialization
	void Start() {
		mapColor = imgBigMap.color;

	}

	// Update is called once per frame
	void Update() {

		if (Input.GetAxis("Mouse ScrollWheel") != 0) {
			Pinch(Input.GetAxis("Mouse ScrollWheel"));
		}

		if (stage != -1) {
			mapColor.a = Mathf.Lerp(mapColor.a, stage, Time.deltaTime * alphaSpeed);
			// The Lerp only nears its target, so thresholds end the fade. A finished fade-in
			// returns changeAlpha to -1, which lets Pinch zoom again.
			if (mapColor.a > 0.9999 && changeAlpha == 0) {
				stage = -1;
				changeAlpha = -1;
			}
			if (mapColor.a < 0.0001 && changeAlpha == 1) {
				stage = -1;
				// A finished fade-out turns changeAlpha from 1 to 0, so a backward scroll fades
				// the map back in.
				changeAlpha = 1 - changeAlpha;
			}
			imgBigMap.color = mapColor;
		}


		if (Input.GetKeyDown(KeyCode.W)) {
			Vector2 dir = mapRoot.InverseTransformPoint(Input.mousePosition);
			// The mouse point in mapRoot space is scaled by 249/495 on x and 155/340 on y, so x =
			// 495 becomes 249. It is negated so the small map moves the other way.
			dir.x = dir.x / 495 * 249;
			dir.y = dir.y / 340 * 155;
			smallMap.localPosition = -dir;
			pos = -dir;
		}

		if (Input.GetKeyDown(KeyCode.S)) {
			Vector2 dir = mapRoot.InverseTransformPoint(Input.mousePosition);
			dir.x = dir.x / 495 * 249;
			dir.y = dir.y / 340 * 155;
		}

		if (Input.GetKey(KeyCode.W)) {
			if (delta < 1) {
				delta += Time.deltaTime * speed;
			}
			mapColor.a = Mathf.Lerp(1, 0, delta);
			imgBigMap.color = mapColor;
			map.localScale = Vector3.Slerp(Vector3.one, Vector3.one * 2, delta);
		}

		if (Input.GetKey(KeyCode.S)) {
			// Once delta drops to zero or below, the small map is re-centred.
			if (delta > 0) {
				delta -= Time.deltaTime * speed;
			} else {
				smallMap.localPosition = Vector3.zero;
			}
			mapColor.a = Mathf.Lerp(1, 0, delta);
			imgBigMap.color = mapColor;
			map.localScale = Vector3.Slerp(Vector3.one, Vector3.one * 2, delta);
		}
	}

	void Pinch(float sp) {
		// While a fade state is set, scrolling only picks the fade target and does not zoom.
		if (changeAlpha != -1) {
			if (sp > 0 && changeAlpha == 1) {
				stage = 0;
			} else if (sp < 0 && changeAlpha == 0) {
				stage = 1;
			}
			return;
		}
		Vector2 dir = mapRoot.InverseTransformPoint(Input.mousePosition);
		dir.x = dir.x / 495 * 249;
		dir.y = dir.y / 340 * 155;
		smallMap.localPosition = -dir;
		pos = -dir;
		delta += sp * Time.deltaTime * scaleSpeed;
		delta = Mathf.Clamp(delta, 0, 1);
		// Full zoom on a forward scroll sets changeAlpha to 1, which locks zooming until the next
		// fade.
		if(delta == 1) {
			if(sp > 0) {
				changeAlpha = 1;
			}
			else {
				changeAlpha = 0;
			}
		}
		// The map drifts toward pos in step with delta, fully there at delta = 1.
		map.localPosition = Vector3.Slerp(Vector3.zero, pos, delta);
		map.localScale = Vector3.Slerp(Vector3.one, Vector3.one * 2, delta);
	}
}
