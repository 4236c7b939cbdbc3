/*
 * Exposes InlineManager to Lua with one instance method, ClearAllSprites, and MonoBehaviour as the
 * parent type. No constructor is registered, so Lua works only with InlineManager objects passed
 * to it from C#.
 */
using System;
using UnityEngine;
using SLua;

[UnityEngine.Scripting.Preserve]
public class Lua_InlineManager : LuaObject
{
    [UnityEngine.Scripting.Preserve]
    static public void reg(IntPtr l)
    {
        getTypeTable(l, "InlineManager");
        addMember(l, ClearAllSprites);
        createTypeMetatable(l, null, typeof(InlineManager), typeof(UnityEngine.MonoBehaviour));
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int ClearAllSprites(IntPtr l)
    {
        try
        {
            InlineManager self = (InlineManager)checkSelf(l);
            self.ClearAllSprites();
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

}
