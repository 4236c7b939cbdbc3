/*
 * Library set flags, numbered 0 to 2 from LSF_BASIC to LSF_3RDDLL.
 */
namespace SLua
{
	public enum LuaSvrFlag
	{
		LSF_BASIC,
		LSF_EXTLIB,
		LSF_3RDDLL
	}
}
