/*
 * Vertex, UV and colour arrays with a count; copies of this struct still share the arrays.
 */
using UnityEngine;

namespace Spine.Unity
{
	public struct MeshGeneratorBuffers
	{
		public int vertexCount;

		public Vector3[] vertexBuffer;

		public Vector2[] uvBuffer;

		public Color32[] colorBuffer;

		public MeshGenerator meshGenerator;
	}
}
