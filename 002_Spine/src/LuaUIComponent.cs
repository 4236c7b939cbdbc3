using UnityEngine;

/// <summary>
/// Marks the root of a panel that Lua drives; dragged copies of its items are placed under it.
/// </summary>
public class LuaUIComponent : MonoBehaviour
{
}
