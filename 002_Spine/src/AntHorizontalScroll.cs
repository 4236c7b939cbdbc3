/*
 * Horizontal variant of AntScroll: it allows only horizontal scrolling before base Awake runs and
 * maps vectors to and from their x component.
 */
using UnityEngine;
using SLua;

[CustomLuaClass]
public class AntHorizontalScroll : AntScroll
{
	protected override void Awake ()
	{
		horizontal = true;
		vertical = false;
		base.Awake ();
	}

	protected override float GetDimension (Vector2 vector)
	{
		return vector.x;
	}

	protected override Vector2 GetVector (float value)
	{
		// y is always 0, so any value becomes a purely horizontal offset.
		return new Vector2 (value, 0);
	}

	protected override float GetPos (Vector2 vector)
	{
		return vector.x;
	}
}
