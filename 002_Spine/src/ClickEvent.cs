/*
 * Sends one "ClickEvent" with the object's name to Lua on the first UI pointer click or EasyTouch
 * tap that picks this object.
 */
using SLua;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickEvent : MonoBehaviour,IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        AppBoot.instance.slua.SendEvent("ClickEvent",gameObject.name);
        // Removing the component at once makes the event fire at most once, and its OnDestroy
        // unsubscribes the tap handler.
        GameObject.DestroyImmediate(this);
    }

    void Awake() {
        EasyTouch.On_SimpleTap += SimpleTapHandler;
    }

    void OnDestroy() {
        EasyTouch.On_SimpleTap -= SimpleTapHandler;
    }

    private void SimpleTapHandler(Gesture gesture) {
        if (gesture.pickedObject == gameObject) {
            AppBoot.instance.slua.SendEvent("ClickEvent",gameObject.name);
            GameObject.DestroyImmediate(this);
        }
    }
}
