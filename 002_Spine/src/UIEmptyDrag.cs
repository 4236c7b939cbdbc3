using UnityEngine.EventSystems;
using UnityEngine;

/// <summary>
/// Empty handlers still make this object the drag target, so parents such as scroll views never
/// receive the drag.
/// </summary>
public class UIEmptyDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// 开始拖动
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    /// <summary>
    /// 拖动
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {

    }

    /// <summary>
    /// 鼠标松开时
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {

    }
}
