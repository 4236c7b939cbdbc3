/*
 * Loads a path into an AtlasPage and unloads a texture held as object.
 */
namespace Spine
{
	public interface TextureLoader
	{
		void Load(AtlasPage page, string path);

		void Unload(object texture);
	}
}
