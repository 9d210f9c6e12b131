/*
 * Bit flags for inheriting parent transforms; Normal is zero.
 */
using System;

namespace Spine {
	/// <summary>Determines how a bone inherits world transforms from parent bones.</summary>
	/// <seealso cref="BoneData.TransformMode"/>
	[Flags]
	public enum TransformMode {
		Normal = 0,
		/// <summary>
		/// 7 is 1|2|4, so it contains every other mode's bits.
		/// </summary>
		OnlyTranslation = 7,
		NoRotationOrReflection = 1,
		NoScale = 2,
		NoScaleOrReflection = 6
	}
}
