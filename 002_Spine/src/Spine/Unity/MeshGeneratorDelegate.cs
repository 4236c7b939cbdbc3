/*
 * Callback receiving a MeshGeneratorBuffers copy whose arrays stay shared references.
 */
namespace Spine.Unity
{
	public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);
}
