/*
 * Three path rotation modes; Tangent, as member zero, is the default.
 */
namespace Spine {
	/// <summary>Controls how bones are rotated, translated, and scaled to match the path.</summary>
	/// <seealso cref="PathConstraintData.RotateMode"/>
	public enum RotateMode {
		Tangent,
		Chain,
		ChainScale
	}
}
