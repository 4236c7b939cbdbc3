/*
 * Turns pointer events on its UI object into the onDown and onUp callbacks, which Lua can set
 * through SLua. Leaving the object also fires onUp, so a press that slides off ends as a release.
 */
using SLua;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// 按压按钮
/// </summary>
[SLua.CustomLuaClass]
public class PressComponent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public UnityAction onDown;
    public UnityAction onUp;

    [DoNotToLua]
    public void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null) {
            onDown();
        }
    }

    [DoNotToLua]
    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null) {
            onUp();
        }
    }

    [DoNotToLua]
    public void OnPointerExit(PointerEventData eventData)
    {
        if (onUp != null) {
          onUp();
        }
    }
}
