/*
 * Defines a Spine animation contract: three bone-update events that share UpdateBonesDelegate, and
 * a read-only Skeleton property that handlers can reach through the sender.
 */
using UnityEngine;
using Spine.Unity;

namespace Spine.Unity {
	/// <summary>
	/// Handlers receive the ISkeletonAnimation that raised the event. One method can therefore
	/// subscribe to many animations and tell them apart by this argument.
	/// </summary>
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animated);

	/// <summary>
	/// Base interface for a generic SkeletonAnimation.
	/// </summary>
	public interface ISkeletonAnimation {
		/// <summary>
		/// Occurs after the Skeleton's bone transforms have been updated by root's if it
		/// has m_moveWithRoot set to true.</summary>
		event UpdateBonesDelegate UpdateLocal;

		/// <summary>
		/// Occurs after the Skeleton's bone transforms have been updated by the
		/// animation and attached physics.</summary>
		event UpdateBonesDelegate UpdateWorld;

		/// <summary>
		/// Occurs after the Skeleton's bone transforms have been updated by the
		/// animation and attached physics and constraints. This is the final step on how the runtime determines the
		/// world transform of the skeleton's bones before rendering.</summary>
		event UpdateBonesDelegate UpdateComplete;

		/// <summary>
		/// The Skeleton. Can be null if _Initialize was not called yet.
		/// </summary>
		Skeleton Skeleton { get; }
	}
}
