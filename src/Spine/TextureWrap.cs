/*
 * Three wrap modes; MirroredRepeat is zero, so the default.
 */
namespace Spine {
	public enum TextureWrap {
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}
}
