/*
 * JIT build targets, with lowercase none as the default value 0.
 */
namespace SLua
{
	public enum JITBUILDTYPE
	{
		none,
		X86,
		X64,
		GC64
	}
}
