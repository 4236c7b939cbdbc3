/*
 * Lets a UI element either be dragged as a copy or hand the gesture to an enclosing ScrollRect.
 * OnBeginDrag picks one by comparing the first drag delta with the axes the scroll rect allows. In
 * item mode a clone that ignores input follows the pointer under dragItemRoot, while AntDrop
 * targets read the static draging flag and IsDrag. OnEndDrag destroys the clone and clears both
 * flags.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SLua;

[CustomLuaClass]
public class AntDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// Static, so it is shared by every instance; AntDrop checks it on pointer enter to know
	/// whether any item drag is running.
	/// </summary>
	[DoNotToLua]
	public static bool draging;
	[DoNotToLua]
	public Transform dragItemRoot;
	/// <summary>
	/// Receives the clone right after it is set up, so its look can be changed.
	/// </summary>
	public System.Action<GameObject> initDragHandler;
	/// <summary>
	/// Invoked by AntDrop.OnDrop with the target's dropName.
	/// </summary>
	public System.Action<string> callback;
	public System.Action dragEnd;
	GameObject dragItem;
	UnityEngine.UI.ScrollRect _scrollRect;
	bool _isDrag = false;

	[DoNotToLua]
	public bool IsDrag
	{
		get
		{
			return _isDrag;
		}
	}

	void Start ()
	{
		// Cached once; when there is no ancestor ScrollRect, every drag becomes an item drag.
		_scrollRect = GetComponentInParent<UnityEngine.UI.ScrollRect> ();
	}

	/// <summary>
	/// 滑动控件如果为拖拽控件的父组件，则先传递OnBeginDrag方法到滑动控件
	/// 否则为拖拽控件
	/// </summary>
	/// <param name="eventData">Event data.</param>
	[DoNotToLua]
	public void OnBeginDrag (PointerEventData eventData)
	{
		if (_scrollRect != null) {
			// Example: a delta of (5, 2) is mostly horizontal, so a horizontal scroll rect takes
			// it; if that scroll rect only scrolls vertically, the item is dragged instead.
			if (Mathf.Abs (eventData.delta.x) > Mathf.Abs (eventData.delta.y)) {
				if (_scrollRect.horizontal) {
					_scrollRect.OnBeginDrag (eventData);
				} else
					StartDrag ();
			} else {
				if (_scrollRect.vertical) {
					_scrollRect.OnBeginDrag (eventData);
				} else
					StartDrag ();
			}
		} else
			StartDrag ();
	}

	void StartDrag ()
	{
		_isDrag = true;
		dragItem = GameObject.Instantiate<GameObject> (this.gameObject);
		// Falls back to the nearest LuaUIComponent ancestor, and keeps it for later drags.
		if (dragItemRoot == null) {
			dragItemRoot = GetComponentInParent<LuaUIComponent> ().transform;
		}
		dragItem.transform.SetParent (dragItemRoot);
		dragItem.transform.position = this.transform.position;
		CanvasGroup cg = dragItem.GetComponent<CanvasGroup> ();
		if (cg == null)
			cg = dragItem.AddComponent<CanvasGroup> ();
		cg.interactable = false;
		// With raycasts off, the pointer reaches the AntDrop under the clone instead of hitting
		// the clone.
		cg.blocksRaycasts = false;

		dragItem.transform.position = this.transform.position;

		if (initDragHandler != null)
			initDragHandler.Invoke (dragItem);
		draging = true;
	}

	[DoNotToLua]
	public void OnDrag (PointerEventData eventData)
	{
		if (IsDrag) {
			// Moves the clone by the pointer's per-frame delta rather than placing it at the
			// pointer.
			dragItem.transform.position += new Vector3 (eventData.delta.x, eventData.delta.y, 0);
		}

		if (!IsDrag) {
			if (_scrollRect != null)
				_scrollRect.OnDrag (eventData);
		}
	}

	[DoNotToLua]
	public void OnEndDrag (PointerEventData eventData)
	{
		if (!IsDrag) {
			if (_scrollRect != null)
				_scrollRect.OnEndDrag (eventData);
		}
		// Runs for both modes, so dragEnd also fires after a drag that only scrolled.
		_isDrag = false;
		if (dragEnd != null)
			dragEnd.Invoke ();
		Destroy (dragItem);
		dragItem = null;
		draging = false;
	}
}
