/*
 * Lua-exposed data component holding a map title's id, type and value.
 */
using SLua;
using UnityEngine;

[CustomLuaClass]
public class MapTitle : MonoBehaviour {
    public int id;
    public int type;
    public int value;
}
