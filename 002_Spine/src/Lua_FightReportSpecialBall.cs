/*
 * Exposes FightReportSpecialBall to Lua with a five-argument constructor and four read-write
 * instance fields, two of them integers and two floats. reg pairs each field with its getter and
 * setter and marks it as an instance member. It then builds the metatable with FightReport as the
 * parent type. Every accessor gets the object through checkSelf and pushes a true flag ahead of
 * any result. Exceptions from any step go through error instead of escaping the callback.
 */
using System;
using UnityEngine;
using SLua;

[UnityEngine.Scripting.Preserve]
public class Lua_FightReportSpecialBall : LuaObject
{
    [UnityEngine.Scripting.Preserve]
    static public void reg(IntPtr l)
    {
        getTypeTable(l, "FightReportSpecialBall");
        addMember(l, "specialId", get_specialId, set_specialId, true);
        addMember(l, "ball", get_ball, set_ball, true);
        addMember(l, "fallStartTime", get_fallStartTime, set_fallStartTime, true);
        addMember(l, "fallTime", get_fallTime, set_fallTime, true);
        // Naming FightReport as the parent lets Lua reach members registered for that base type
        // through this metatable.
        createTypeMetatable(l, constructor, typeof(FightReportSpecialBall), typeof(FightReport));
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int constructor(IntPtr l)
    {
        try
        {
            FightReportSpecialBall o;
            System.String a1;
            // The arguments sit at slots 2 through 6 in order: a string, two integers, then two
            // floats. For example, a Lua call with ("a", 3, 7, 0.5, 1.25) gives a1 "a", a2 3, a3
            // 7, a4 0.5f and a5 1.25f, which go to the constructor in that order.
            checkType(l, 2, out a1);
            System.Int32 a2;
            checkType(l, 3, out a2);
            System.Int32 a3;
            checkType(l, 4, out a3);
            System.Single a4;
            checkType(l, 5, out a4);
            System.Single a5;
            checkType(l, 6, out a5);
            o = new FightReportSpecialBall(a1, a2, a3, a4, a5);
            // The true flag goes first and the new object second, so the return count of 2 must
            // match the number of pushes.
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
    static public int get_specialId(IntPtr l)
    {
        try
        {
            // checkSelf takes the object from slot 1; a value of another type fails the cast, and
            // the catch reports it to Lua.
            FightReportSpecialBall self = (FightReportSpecialBall)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.specialId);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_specialId(IntPtr l)
    {
        try
        {
            FightReportSpecialBall self = (FightReportSpecialBall)checkSelf(l);
            int v;
            // The new value comes from slot 2. Only the true flag is pushed afterwards, which is
            // why setters return 1 while getters return 2.
            checkType(l, 2, out v);
            self.specialId = v;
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
    static public int get_ball(IntPtr l)
    {
        try
        {
            FightReportSpecialBall self = (FightReportSpecialBall)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.ball);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_ball(IntPtr l)
    {
        try
        {
            FightReportSpecialBall self = (FightReportSpecialBall)checkSelf(l);
            int v;
            checkType(l, 2, out v);
            self.ball = v;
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
    static public int get_fallStartTime(IntPtr l)
    {
        try
        {
            FightReportSpecialBall self = (FightReportSpecialBall)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.fallStartTime);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_fallStartTime(IntPtr l)
    {
        try
        {
            FightReportSpecialBall self = (FightReportSpecialBall)checkSelf(l);
            float v;
            // Float fields use the float overload of checkType, so the Lua number is held in
            // single precision before it is stored.
            checkType(l, 2, out v);
            self.fallStartTime = v;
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
    static public int get_fallTime(IntPtr l)
    {
        try
        {
            // This follows the same pattern as the other getters: the object comes from slot 1,
            // two values are pushed, and the method returns 2.
            FightReportSpecialBall self = (FightReportSpecialBall)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.fallTime);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_fallTime(IntPtr l)
    {
        try
        {
            FightReportSpecialBall self = (FightReportSpecialBall)checkSelf(l);
            float v;
            checkType(l, 2, out v);
            self.fallTime = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

}
