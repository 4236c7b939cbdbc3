/*
 * Delegate returning a chunk string, with ReaderInfo and size passed by reference.
 */
using System;

namespace SLua
{
	public delegate string LuaChunkReader(IntPtr luaState, ref ReaderInfo data, ref uint size);
}
