/*
 * Two position modes; Fixed, as member zero, is the default.
 */
namespace Spine {
	/// <summary>Controls how the first bone is positioned along the path.</summary>
	/// <seealso cref="PathConstraintData.PositionMode"/>
	public enum PositionMode {
		Fixed,
		Percent
	}
}
