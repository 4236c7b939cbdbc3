/*
 * Drags a copy of the object. On drag start it clones itself under the canvas found through
 * parentPath and moves the clone with the pointer in canvas-local coordinates. It destroys the
 * clone when the drag ends. The clone is kept in a static field so a drop target can reach it.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class UIDragItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    RectTransform publicCanvas;
    public string parentPath = "Canvas";
    public static GameObject dragGameObject;

    void Start()
    {
        // The path must resolve at Start; otherwise Find returns null and reading its transform
        // throws.
        publicCanvas = GameObject.Find(parentPath).transform as RectTransform;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 开始拖动
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        dragGameObject = GameObject.Instantiate(gameObject);
        CanvasGroup childCanvasGroup = dragGameObject.GetComponent<CanvasGroup>();
        // The clone must have a CanvasGroup. Turning off raycast blocking lets pointer events,
        // including the drop, reach the objects beneath it.
        childCanvasGroup.blocksRaycasts = false;
        childCanvasGroup.interactable = false;
        // Removing the copy's Button means the dragged image can't be clicked.
        GameObject.Destroy(dragGameObject.GetComponent<Button>());
        dragGameObject.transform.SetParent(publicCanvas, false);
        Vector2 localPos;
        // Converts the screen point into the canvas rectangle's local space so the clone sits
        // under the pointer.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(publicCanvas, eventData.position, eventData.pressEventCamera, out localPos);
        dragGameObject.transform.localPosition = localPos;
    }

    /// <summary>
    /// 拖动
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(publicCanvas, eventData.position, eventData.pressEventCamera, out localPos);
        dragGameObject.transform.localPosition = localPos;
    }

    /// <summary>
    /// 鼠标松开时
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        GameObject.Destroy(dragGameObject);
    }
}
