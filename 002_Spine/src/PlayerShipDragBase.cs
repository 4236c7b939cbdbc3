/*
 * A base component whose virtual Stop does nothing, for subclasses to override.
 */
using UnityEngine;

public class PlayerShipDragBase : MonoBehaviour
{
	public virtual void Stop()
	{
	}
}
