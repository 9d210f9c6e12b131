/*
 * Two mix directions, In and Out; In is the default.
 */
namespace Spine {
	/// <summary>
	/// Determines the direction in which a value will
	/// be mixed.
	/// </summary>
	public enum MixDirection {
		In,
		Out
	}
}
