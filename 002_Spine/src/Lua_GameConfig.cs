/*
 * Exposes GameConfig to Lua as a parameterless constructor plus a set of static members. reg
 * registers every member with the instance flag false, so each accessor reads or writes
 * GameConfig's static members directly and never touches an instance. Assetversion, Revision and
 * SvnRevision get setters. The other nine members get a null setter and have no write path from
 * Lua. A write from a script changes shared static state that C# code reads as well.
 */
using System;
using UnityEngine;
using SLua;

[UnityEngine.Scripting.Preserve]
public class Lua_GameConfig : LuaObject
{
    [UnityEngine.Scripting.Preserve]
    static public void reg(IntPtr l)
    {
        getTypeTable(l, "GameConfig");
        // The final false marks the member as static, unlike the instance bindings elsewhere,
        // which pass true.
        addMember(l, "Assetversion", get_Assetversion, set_Assetversion, false);
        addMember(l, "Revision", get_Revision, set_Revision, false);
        addMember(l, "SvnRevision", get_SvnRevision, set_SvnRevision, false);
        // Passing a null setter registers no write accessor, so Lua has only the getter for this
        // member.
        addMember(l, "Version", get_Version, null, false);
        addMember(l, "ServerIP", get_ServerIP, null, false);
        addMember(l, "AssetIP", get_AssetIP, null, false);
        addMember(l, "OS", get_OS, null, false);
        addMember(l, "Channel", get_Channel, null, false);
        addMember(l, "Languages", get_Languages, null, false);
        addMember(l, "LanguageDefault", get_LanguageDefault, null, false);
        addMember(l, "LanguageCount", get_LanguageCount, null, false);
        addMember(l, "DeviceModel", get_DeviceModel, null, false);
        // No parent type is passed here, so this metatable has no base type to fall back to,
        // unlike bindings that name one.
        createTypeMetatable(l, constructor, typeof(GameConfig));
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int constructor(IntPtr l)
    {
        try
        {
            GameConfig o;
            // The new instance carries no state this binding exposes, since every registered
            // member is static.
            o = new GameConfig();
            pushValue(l, true);
            pushValue(l, o);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_Assetversion(IntPtr l)
    {
        try
        {
            // There is no checkSelf call here: the value is static, so the getter reads no stack
            // slot at all.
            pushValue(l, true);
            pushValue(l, GameConfig.Assetversion);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_Assetversion(IntPtr l)
    {
        try
        {
            string v;
            // The new string is read from slot 2, the same slot the instance setters use. A
            // non-string value makes checkType throw, and the catch reports it.
            checkType(l, 2, out v);
            // This assignment changes shared static state, so every C# reader of Assetversion sees
            // the new value, not only Lua.
            GameConfig.Assetversion = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_Revision(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, GameConfig.Revision);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_Revision(IntPtr l)
    {
        try
        {
            string v;
            checkType(l, 2, out v);
            // The Revision and SvnRevision setters follow the same slot-2 pattern and likewise
            // write shared static state.
            GameConfig.Revision = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_SvnRevision(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, GameConfig.SvnRevision);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_SvnRevision(IntPtr l)
    {
        try
        {
            string v;
            checkType(l, 2, out v);
            GameConfig.SvnRevision = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_Version(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            // Version has only this getter and is separate from Assetversion, which Lua can
            // overwrite.
            pushValue(l, GameConfig.Version);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_ServerIP(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, GameConfig.ServerIP);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_AssetIP(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, GameConfig.AssetIP);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_OS(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, GameConfig.OS);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_Channel(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, GameConfig.Channel);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_Languages(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            // pushValue's overload is chosen from the static type GameConfig declares for
            // Languages.
            pushValue(l, GameConfig.Languages);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_LanguageDefault(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            pushValue(l, GameConfig.LanguageDefault);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_LanguageCount(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            // LanguageCount is read on its own; this getter does not derive it from the value that
            // Languages pushes.
            pushValue(l, GameConfig.LanguageCount);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_DeviceModel(IntPtr l)
    {
        try
        {
            pushValue(l, true);
            // Each getter pushes true before the value and returns 2. An exception while reading
            // GameConfig becomes a Lua error instead of crossing into the Lua runtime.
            pushValue(l, GameConfig.DeviceModel);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

}
