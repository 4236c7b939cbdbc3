/*
 * Lua thread status codes; LUA_YIELD starts at 1, so LUA_ERRERR is 5.
 */
namespace SLua
{
	public enum LuaThreadStatus
	{
		LUA_YIELD = 1,
		LUA_ERRRUN,
		LUA_ERRSYNTAX,
		LUA_ERRMEM,
		LUA_ERRERR
	}
}
