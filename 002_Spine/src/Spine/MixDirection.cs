/*
 * Mix direction, either In at 0 or Out at 1.
 */
namespace Spine
{
	public enum MixDirection
	{
		In,
		Out
	}
}
