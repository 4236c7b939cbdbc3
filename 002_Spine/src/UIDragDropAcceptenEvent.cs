using UnityEngine;
using UnityEngine.EventSystems;

public class UIDragDropAcceptenEvent : MonoBehaviour, IDropHandler
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Destroys the copy made by UIDragItem, not the original item being dragged.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        Debug.Log("=========================:   ");
        GameObject go = UIDragItem.dragGameObject;
        GameObject.Destroy(go);
        Debug.Log("OnDrop--->" + this.gameObject.name);
        Debug.Log("GameObject:   " + eventData.pointerDrag);
    }
}
