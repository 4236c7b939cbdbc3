// Stand-in for the Unity engine (UnityEngine): Mesh, a plain holder of vertex data.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;
    }
}
