/*
 * Names three poses used when mixing: Setup, Current and CurrentLayered. Setup, as member zero, is
 * the value any unassigned field of this type holds, so code that never sets one mixes as Setup.
 */
namespace Spine {
	/// <summary>
	/// Since Spine 3.5, AnimationState.GetCurrent(i) can return an.
	/// AnimationState.TrackEntry().  If it does (not null) the entry will contain one
	/// of the values below. There are two cases:
	///
	/// - AnimationState.TrackEntry.mixingTo == null. This is the current track entry for the animation track or in
	/// the process of mixing from previous animations via animationState.mixingFrom.
	///
	/// - AnimationState.TrackEntry.mixingTo != null The track entry has been replaced by queued animations via animationState.AddAnimation(...).
	/// </summary>
	public enum MixPose {
		Setup,
		Current,
		CurrentLayered
	}
}
