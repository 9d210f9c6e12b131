/*
 * Exposes one read-only AnimationState property. Implementers decide how the state is created, and
 * callers get no setter to replace it.
 */
using Spine.Unity;

namespace Spine.Unity {
	/// <summary>
	/// Interface for classes having component holding an 'AnimationState' instance, e.g. a 'SkeletonRenderer' or 'SkeletonGraphic' component.
	/// This interface can be used for methods that operate on the 'AnimationState' with no need to know
	/// from what component or scripting interface the state comes from.
	/// </summary>
	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}

}
