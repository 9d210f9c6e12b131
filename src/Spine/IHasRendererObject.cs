/*
 * Exposes a renderer object typed only as object, so callers must cast it.
 */
namespace Spine {
	/// <summary>
	/// Interface for attachments that hold references to a RendererObject.
	/// Implementing this interface allows for pages to be bound to AtlasRegions.
	/// </summary>
	public interface IHasRendererObject {
		object RendererObject { get; }
	}
}
