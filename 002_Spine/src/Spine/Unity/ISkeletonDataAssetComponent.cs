/*
 * Component exposing only a read-only SkeletonDataAsset.
 */
namespace Spine.Unity
{
	public interface ISkeletonDataAssetComponent
	{
		SkeletonDataAsset SkeletonDataAsset { get; }
	}
}
