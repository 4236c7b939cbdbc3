/*
 * Marks a UI element as a drop target identified by dropName. On drop it finds the AntDrag on the
 * dragged object and reports dropName through that component's callback, but only while it is in
 * item-drag mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SLua;

[CustomLuaClass]
public class AntDrop : MonoBehaviour, IDropHandler,IPointerEnterHandler, IPointerExitHandler
{
	public string dropName;
	public System.Action enterHandler;
	public System.Action exitHandler;
	#region IDropHandler implementation

	[DoNotToLua]
	public void OnDrop (PointerEventData eventData)
	{
		if (eventData.pointerDrag == null)
			return;
		AntDrag drag = eventData.pointerDrag.GetComponent<AntDrag> ();
		// IsDrag is false when the gesture went to a ScrollRect, so a scroll released here reports
		// nothing.
		if (drag != null && drag.callback != null && drag.IsDrag) {
			drag.callback.Invoke (dropName);
		}
	}

	#endregion

	#region IPointerEnterHandler implementation

	public void OnPointerEnter (PointerEventData eventData)
	{
		// Enter needs an active item drag, but exit below fires unconditionally.
		if (AntDrag.draging && enterHandler != null)
			enterHandler.Invoke ();
	}

	#endregion

	#region IPointerExitHandler implementation

	public void OnPointerExit (PointerEventData eventData)
	{
		if (exitHandler != null)
			exitHandler.Invoke ();
	}

	#endregion

}
