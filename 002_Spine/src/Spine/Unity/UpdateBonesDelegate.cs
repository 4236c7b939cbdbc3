/*
 * Callback type for ISkeletonAnimation's three events, receiving an ISkeletonAnimation.
 */
namespace Spine.Unity
{
	public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);
}
