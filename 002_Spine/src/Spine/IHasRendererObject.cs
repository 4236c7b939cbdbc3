/*
 * Anything exposing an untyped RendererObject reference, read-only.
 */
namespace Spine
{
	public interface IHasRendererObject
	{
		object RendererObject { get; }
	}
}
