/*
 * Shows the content object only while a pointer is held down on this element: hidden in Awake,
 * activated on pointer down, deactivated on pointer up.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonPressShow : MonoBehaviour,IPointerDownHandler, IPointerUpHandler {
    public GameObject content;

    void Awake() {
        content.SetActive(false);
    }
    #region IPointerDownHandler implementation

    public void OnPointerDown(PointerEventData eventData)
    {
        content.SetActive(true);
    }

    #endregion

    #region IPointerUpHandler implementation

    public void OnPointerUp(PointerEventData eventData)
    {
        content.SetActive(false);
    }

    #endregion

}
