/*
 * Builds a map from up to 64 tile sprites and zooms and pans the imgMap transform. Zoom comes from
 * the mouse wheel or a two-finger pinch in 0.25 steps between 0.6 and 3.09; reaching 3.09 fades
 * imgMap out and sends Lua "UIMapShow", and zooming back below fades it in. Each fade blocks
 * zooming until its tween completes. Dragging pans imgMap, clamped so its scaled edges stay beyond
 * ±568 in x and ±320 in y.
 */
using System;
using DG.Tweening;
using SLua;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[CustomLuaClass]
public class UIMap : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {
    public Transform rootMap;
    public RectTransform boxMap;

    private RectTransform _retfImgMap;
    public Image imgMap;

    private float _tweenTime = 0.5f;
    private bool _enableScale;
    public bool stopDrag;

    private bool _isBig;
    private float _lastTouchDistance;
    private Tweener _tweener;

    private Vector2 _start;
    private Vector2 _start1;

    void Awake() {
        _retfImgMap = imgMap.rectTransform;
        GameObject prefab = Resources.Load<GameObject>("map/MapImgItem");
        // Tiles fill an 8×8 grid of 512-unit cells centred on rootMap's origin, with row 0 at the
        // top; missing sprites leave gaps. E.g. i = 9 gives column 1, row 1 at (-1280, 1280).
        for (int i = 0; i < 64; i++) {
            Sprite sprite = Resources.Load<Sprite>("map/Map_" + (i + 1));
            if (sprite != null) {
                GameObject point = UnityEngine.Object.Instantiate(prefab);
                point.transform.SetParent(rootMap);
                point.transform.localScale = Vector3.one;
                int column = i % 8;
                int row = i / 8;
                point.transform.localPosition = new Vector3((column - 4) * 512 + 256, (row - 4) * -512 - 256);
                Image img = point.GetComponent<Image>();
                img.sprite = sprite;
                img.SetNativeSize();
            }
        }

        _enableScale = true;
    }

    void Start() {
        // A +100 step clamps straight to 3.09, so the map starts at full zoom, fading imgMap and
        // sending UIMapShow.
        Scroll(100);
    }

    void Update() {
        if (Input.GetAxis("Mouse ScrollWheel") < 0 && !stopDrag) {
            Scroll(-0.25f);
        } else if (Input.GetAxis("Mouse ScrollWheel") > 0 && !stopDrag) {
            Scroll(0.25f);
        }

        // Pinch compares finger distance with the previous frame; the Began check skips the frame
        // where _lastTouchDistance is still 0. Only the sign of the change matters, so each frame
        // steps ±0.25.
        if (Input.touchCount > 1 && !stopDrag) {
            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);
            if (touch1.phase != TouchPhase.Began) {
                float dis = Vector2.Distance(touch0.position, touch1.position);
                float distanceChange = dis - _lastTouchDistance;
                if (distanceChange != 0) {
                    Scroll(distanceChange > 0 ? 0.25f : -0.25f);
                }
            }

            _lastTouchDistance = Vector2.Distance(touch0.position, touch1.position);
        } else {
            _lastTouchDistance = 0;
        }

        // boxMap follows imgMap at a fixed offset of 20 left and 23 up.
        boxMap.anchoredPosition = _retfImgMap.anchoredPosition - new Vector2(20, -23);
    }

    void MoveTo(Vector2 vect) {
        _retfImgMap.anchoredPosition += (vect - _retfImgMap.anchoredPosition) * 0.1f;
    }

    void Scroll(float step) {
        if (!_enableScale) {
            return;
        }

        float scale = _retfImgMap.localScale.x + step;
        // Zooming out from full zoom leaves scale unchanged on this call: it only fades imgMap
        // back in and blocks zoom until the tween ends.
        if (_isBig && scale < 3.09f) {
            _isBig = false;
            _enableScale = false;
            imgMap.gameObject.SetActive(true);
            imgMap.DOColor(new Color(1, 1, 1, 1), _tweenTime).OnComplete(TweenDone1);
            return;
        }

        if (scale < 0.6f) {
            scale = 0.6f;
        } else if (scale > 3.09f) {
            scale = 3.09f;
        }

        _retfImgMap.localScale = new Vector3(scale, scale, scale);
        // Re-clamped because the scaled size just changed.
        SetMaoPosition(_retfImgMap.anchoredPosition);
        // Exact comparison holds because the clamp above assigns 3.09 exactly.
        if (!_isBig && scale == 3.09f) {
            _isBig = true;
            _enableScale = false;
            imgMap.color = new Color(1, 1, 1, 1);
            imgMap.DOColor(new Color(1, 1, 1, 0), _tweenTime).OnComplete(TweenDone);
            AppBoot.instance.slua.SendEvent("UIMapShow", string.Empty);
        }
    }

    void TweenDone() {
        _enableScale = true;
    }

    void TweenDone1() {
        _enableScale = true;
    }

    [DoNotToLua]
    public void OnBeginDrag(PointerEventData eventData) {
    }

    [DoNotToLua]
    public void OnDrag(PointerEventData eventData) {
        // Single-touch or mouse drags only, so a pinch does not also pan.
        if (Input.touchCount <= 1) {
            SetMaoPosition(_retfImgMap.anchoredPosition + eventData.delta);
        }
    }

    /// <summary>
    /// Edges are position ± size*scale/2; e.g. width 2000 at scale 1 and x 500 gives left edge -500
    /// &gt; -568, so x becomes 1000 - 568 = 432.
    /// </summary>
    void SetMaoPosition(Vector3 p) {
        if (p.x - _retfImgMap.sizeDelta.x * _retfImgMap.localScale.x / 2 > -568) {
            p.x = _retfImgMap.sizeDelta.x * _retfImgMap.localScale.x / 2 - 568;
        } else if (p.x + _retfImgMap.sizeDelta.x * _retfImgMap.localScale.x / 2 < 568) {
            p.x = 568 - _retfImgMap.sizeDelta.x * _retfImgMap.localScale.x / 2;
        }

        if (p.y - _retfImgMap.sizeDelta.y * _retfImgMap.localScale.y / 2 > -320) {
            p.y = _retfImgMap.sizeDelta.y * _retfImgMap.localScale.y / 2 - 320;
        } else if (p.y + _retfImgMap.sizeDelta.y * _retfImgMap.localScale.y / 2 < 320) {
            p.y = 320 - _retfImgMap.sizeDelta.y * _retfImgMap.localScale.y / 2;
        }

        _retfImgMap.anchoredPosition = p;
    }

    [DoNotToLua]
    public void OnEndDrag(PointerEventData eventData) {
    }
}
