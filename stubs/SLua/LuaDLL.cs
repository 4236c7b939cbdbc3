// Stand-in for the SLua library (the Lua binding), handing the Lua work on to KeraLua: the raw
// Lua API calls the generated wrappers and LuaDelegation make.
using System;
using KLua = KeraLua.Lua;

namespace SLua
{
    public static class LuaDLL
    {
        public static void lua_settop(IntPtr l, int top)
        {
            KLua.FromIntPtr(l).SetTop(top);
        }

        public static int lua_gettop(IntPtr l)
        {
            return KLua.FromIntPtr(l).GetTop();
        }

        public static void lua_pushstring(IntPtr l, string s)
        {
            KLua.FromIntPtr(l).PushString(s);
        }
    }
}
