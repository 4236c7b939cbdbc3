/*
 * Function signature taking a raw Lua state pointer and returning an int.
 */
using System;

namespace SLua
{
	public delegate int LuaCSFunction(IntPtr luaState);
}
