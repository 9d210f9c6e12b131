/*
 * Adds one level of indirection: the implementer hands out an ISkeletonComponent, which in turn
 * exposes the data asset and the skeleton.
 */
namespace Spine.Unity {
	/// <summary>
	/// Interface for MonoBehaviour or similar classes exposing an instance of 'ISkeletonComponent'.
	/// This interface can be used for methods that operate on the 'ISkeletonComponent' with
	/// no need to know from what object the 'ISkeletonComponent' instance comes.
	/// </summary>
	public interface IHasSkeletonComponent {
		ISkeletonComponent SkeletonComponent { get; }
	}
}
