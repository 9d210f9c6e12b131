/*
 * Four blending modes; Normal is zero, so it is the default.
 */
namespace Spine {
	/// <summary>Determines how images are blended with existing pixels when drawn.</summary>
	/// <seealso cref="SlotData.BlendMode"/>
	public enum BlendMode {
		Normal,
		Additive,
		Multiply,
		Screen
	}
}
