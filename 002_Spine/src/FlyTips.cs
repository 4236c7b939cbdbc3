/*
 * Tweens its object by flyHeight over flyTime with DOTween and destroys it when the tween
 * completes; UI objects shift anchoredPosition by flyHeight's x and y, others move in world space.
 */
using UnityEngine;
using DG.Tweening;

public class FlyTips : MonoBehaviour
{
    public float flyTime;
    public Vector3 flyHeight;

    void Start()
    {
        RectTransform rt = GetComponent<RectTransform>();
        if (rt != null) {
            rt.DOAnchorPos(rt.anchoredPosition + new Vector2(flyHeight.x, flyHeight.y), flyTime, false).OnComplete(TweenCompleteHandler);
        } else {
            transform.DOMove(transform.position + flyHeight, flyTime).OnComplete(TweenCompleteHandler);
        }
    }

    void TweenCompleteHandler()
    {
        Destroy(gameObject);
    }

}
