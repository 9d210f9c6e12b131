/*
 * Gives callers one read-only SkeletonRenderer property; with no setter, only the implementer
 * controls which renderer is returned.
 */
namespace Spine.Unity {

	/// <summary>
	/// Interface for MonoBehaviour or similar classes exposing an instance of 'SkeletonRenderer'.
	/// This interface can be used for methods that operate on the 'SkeletonRenderer' with
	/// no need to know from what object the 'SkeletonRenderer' instance comes.
	/// </summary>
	public interface IHasSkeletonRenderer {
		SkeletonRenderer SkeletonRenderer { get; }
	}
}
