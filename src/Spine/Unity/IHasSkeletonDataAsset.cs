/*
 * Read-only SkeletonDataAsset access. ISkeletonComponent declares the same property, so one class
 * can satisfy both interfaces with one member.
 */
namespace Spine.Unity {

	/// <summary>
	/// Interface for MonoBehaviour or similar classes exposing an instance of 'SkeletonDataAsset'.
	/// This interface can be used for methods that operate on the 'SkeletonDataAsset' with
	/// no need to know from what object the 'SkeletonDataAsset' instance comes.
	/// </summary>
	public interface IHasSkeletonDataAsset {
		SkeletonDataAsset SkeletonDataAsset { get; }
	}
}
