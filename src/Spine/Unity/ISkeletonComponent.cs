using UnityEngine;
using Spine.Unity;

namespace Spine.Unity {
	/// <summary>
	/// Common interface for a owner Spine components.
	/// Allows generic access.
	/// </summary>
	public interface ISkeletonComponent {
		/// <summary>
		/// The SkeletonDataAsset that instantiated this component. 
		/// See it's inspector documentation for info on how to create one.
		/// Can be null if this component was instantiated via 'new'.
		/// </summary>
		SkeletonDataAsset SkeletonDataAsset { get; }

		/// <summary>
		/// The Skeleton object that this component renders. A skeleton component
		/// holds an instance of 'Skeleton' that is getting deformed for animation.
		/// During editor mode, skeleton data gets initialized for editor preview as
		/// the skeleton's 'm_skeleton' field is not meant to be serialized and is
		/// rather re-created with the 'SkeletonRendererInspector'.
		/// Can be null if this component settings are invalid for a Spine Skeleton.
		/// </summary>
		Skeleton Skeleton { get; }
	}
}
