/*
 * Component exposing both its SkeletonDataAsset and Skeleton, read-only.
 */
namespace Spine.Unity
{
	public interface ISkeletonComponent
	{
		SkeletonDataAsset SkeletonDataAsset { get; }

		Skeleton Skeleton { get; }
	}
}
