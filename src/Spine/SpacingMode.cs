/*
 * Three spacing modes; Length is zero, the default value.
 */
namespace Spine {
	/// <summary>Controls how the spacing between bones along the path is computed.</summary>
	/// <seealso cref="PathConstraintData.SpacingMode"/>
	public enum SpacingMode {
		Length,
		Fixed,
		Percent
	}
}
