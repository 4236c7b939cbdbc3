/*
 * Base component whose virtual Follow does nothing until a subclass overrides it.
 */
using UnityEngine;

public class IUIFollowTarget : MonoBehaviour
{
    public virtual void Follow(GameObject target, Vector2 offset)
    {
    }
}
