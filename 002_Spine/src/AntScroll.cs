using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A scroll list that keeps only the items in view: copies of the template item are laid out one
/// item size apart along the axis, an item scrolled out of view is reused for the one scrolling in,
/// and each is filled through the render delegate. Subclasses pick the axis and its direction.
/// </summary>
public abstract class AntScroll : ScrollRect
{
	/// <summary>
	/// Fills item with the data at index; cell numbers the copy, which keeps its number while reused.
	/// </summary>
	public delegate void RenderDelegate (int index, RectTransform item, int cell);

	/// <summary>
	/// The template, placed in content where the first item goes; it stays hidden.
	/// </summary>
	public RectTransform item;

	RenderDelegate _render;
	int _count;
	Vector2 _origin, _start;
	Dictionary<int, RectTransform> _shown = new Dictionary<int, RectTransform> ();
	Stack<RectTransform> _free = new Stack<RectTransform> ();
	List<RectTransform> _cells = new List<RectTransform> ();

	protected override void Awake ()
	{
		base.Awake ();
		item.gameObject.SetActive (false);
		_origin = item.anchoredPosition;
		_start = content.anchoredPosition;
		onValueChanged.AddListener (OnScroll);
	}

	protected abstract float GetDimension (Vector2 vector);

	protected abstract Vector2 GetVector (float value);

	protected abstract float GetPos (Vector2 vector);

	/// <summary>
	/// Shows count items: content is sized to hold them and the ones in view are rendered again.
	/// </summary>
	public void Init (int count, RenderDelegate render)
	{
		_count = count;
		_render = render;
		content.SetSizeWithCurrentAnchors (horizontal ? RectTransform.Axis.Horizontal : RectTransform.Axis.Vertical, count * GetDimension (item.rect.size));
		foreach (RectTransform rt in _shown.Values) {
			rt.gameObject.SetActive (false);
			_free.Push (rt);
		}
		_shown.Clear ();
		Refresh ();
	}

	void OnScroll (Vector2 position)
	{
		Refresh ();
	}

	void Refresh ()
	{
		float size = GetDimension (item.rect.size);
		// How far content has moved from where it started, along the list.
		float scrolled = GetPos (_start - content.anchoredPosition);
		int first = Mathf.Max (0, Mathf.FloorToInt (scrolled / size));
		int last = Mathf.Min (_count, Mathf.CeilToInt ((scrolled + GetDimension (viewRect.rect.size)) / size)) - 1;

		List<int> gone = new List<int> ();
		foreach (int i in _shown.Keys)
			if (i < first || i > last)
				gone.Add (i);
		foreach (int i in gone) {
			_shown [i].gameObject.SetActive (false);
			_free.Push (_shown [i]);
			_shown.Remove (i);
		}

		for (int i = first; i <= last; i++) {
			if (_shown.ContainsKey (i))
				continue;
			RectTransform rt;
			if (_free.Count > 0)
				rt = _free.Pop ();
			else {
				rt = Instantiate (item, content, false);
				_cells.Add (rt);
			}
			rt.gameObject.SetActive (true);
			rt.anchoredPosition = _origin + GetVector (i * size);
			_shown [i] = rt;
			if (_render != null)
				_render (i, rt, _cells.IndexOf (rt));
		}
	}
}
