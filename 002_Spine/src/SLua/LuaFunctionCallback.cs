/*
 * Callback signature matching LuaCSFunction: Lua state pointer in, int out.
 */
using System;

namespace SLua
{
	public delegate int LuaFunctionCallback(IntPtr luaState);
}
