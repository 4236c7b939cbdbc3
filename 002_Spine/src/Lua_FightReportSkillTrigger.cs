/*
 * Exposes FightReportSkillTrigger to Lua with a constructor taking two strings and one read-write
 * instance field, triggerId. reg must run before Lua uses the type, because it fills the type
 * table and builds the metatable. The metatable names FightReport as the parent type, so lookups
 * can fall through to that type's members.
 */
using System;
using UnityEngine;
using SLua;

[UnityEngine.Scripting.Preserve]
public class Lua_FightReportSkillTrigger : LuaObject
{
    [UnityEngine.Scripting.Preserve]
    static public void reg(IntPtr l)
    {
        getTypeTable(l, "FightReportSkillTrigger");
        addMember(l, "triggerId", get_triggerId, set_triggerId, true);
        createTypeMetatable(l, constructor, typeof(FightReportSkillTrigger), typeof(FightReport));
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int constructor(IntPtr l)
    {
        try
        {
            FightReportSkillTrigger o;
            System.String a1;
            // The constructor arguments are read from stack slots 2 and 3, so a Lua call with two
            // strings passes them in order as a1 and a2; slot 1 is not read. A missing or
            // non-string argument makes checkType throw, and the catch turns that into a Lua
            // error.
            checkType(l, 2, out a1);
            System.String a2;
            checkType(l, 3, out a2);
            o = new FightReportSkillTrigger(a1, a2);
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
    static public int get_triggerId(IntPtr l)
    {
        try
        {
            FightReportSkillTrigger self = (FightReportSkillTrigger)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.triggerId);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_triggerId(IntPtr l)
    {
        try
        {
            FightReportSkillTrigger self = (FightReportSkillTrigger)checkSelf(l);
            string v;
            checkType(l, 2, out v);
            self.triggerId = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

}
