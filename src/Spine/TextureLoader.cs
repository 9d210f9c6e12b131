/*
 * Loader contract: Load takes an atlas page and path, Unload a texture.
 */
namespace Spine {
	public interface TextureLoader {
		void Load(AtlasPage page, string path);
		void Unload(object texture);
	}
}
