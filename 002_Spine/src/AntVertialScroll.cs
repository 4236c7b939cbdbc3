/*
 * Vertical variant of AntScroll: it allows only vertical scrolling and maps vectors to and from
 * their y component.
 */
using UnityEngine;
using SLua;

[CustomLuaClass]
public class AntVertialScroll : AntScroll
{
	protected override void Awake ()
	{
		horizontal = false;
		vertical = true;
		base.Awake ();
	}

	protected override float GetDimension (Vector2 vector)
	{
		return vector.y;
	}

	protected override Vector2 GetVector (float value)
	{
		// The sign is flipped: 30 gives (0, -30), and GetPos turns (0, -30) back into 30.
		return new Vector2 (0, -value);
	}

	protected override float GetPos (Vector2 vector)
	{
		return -vector.y;
	}
}
