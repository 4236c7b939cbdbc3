/*
 * Position mode, either Fixed at 0 or Percent at 1.
 */
namespace Spine
{
	public enum PositionMode
	{
		Fixed,
		Percent
	}
}
