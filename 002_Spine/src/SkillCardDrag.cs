using UnityEngine;
using UnityEngine.EventSystems;
using SLua;
using System;

[CustomLuaClass]
public class SkillCardDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Static, so only the first card to begin a drag sets the flag and fires dragStartHandler
    /// until that drag ends; another card's drag is dropped at its start.
    /// </summary>
    private static bool _isDraging=false;

    public System.Action dragStartHandler, dragEndHandler,dragHandler;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if(_isDraging)
        {
            eventData.pointerDrag = null;
            return;
        }
        _isDraging = true;

        if (dragStartHandler != null)
            dragStartHandler();
    }

    /// <summary>
    /// 拖动
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
        if (dragHandler != null)
            dragHandler();
    }

    /// <summary>
    /// 鼠标松开时
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        // dragEndHandler sees the card where it was dropped. Afterwards the card snaps back to its
        // anchor.
        if (dragEndHandler != null)
            dragEndHandler();
        ((RectTransform)transform).anchoredPosition = Vector2.zero;
        _isDraging = false;
    }
}
