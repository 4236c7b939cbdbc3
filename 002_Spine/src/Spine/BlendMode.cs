/*
 * Four blend modes, with Normal as the default value 0.
 */
namespace Spine
{
	public enum BlendMode
	{
		Normal,
		Additive,
		Multiply,
		Screen
	}
}
