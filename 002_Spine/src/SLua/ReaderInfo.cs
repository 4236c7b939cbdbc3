/*
 * Chunk text plus a finished flag, passed by reference to LuaChunkReader.
 */
namespace SLua
{
	public struct ReaderInfo
	{
		public string chunkData;

		public bool finished;
	}
}
