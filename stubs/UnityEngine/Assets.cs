// Stand-in for the Unity engine (UnityEngine): assets. Resources.Load reads the host's asset store
// (Host.Prefab, Host.AddAsset, text files from Host.AddAssetFolder); missing art (sprites, textures,
// clips) comes back as a blank placeholder.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }

        internal TextAsset(byte[] data) { this.data = data; }

        public byte[] bytes { get { return data; } }

        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public sealed class Sprite : Object
    {
        // Placeholder art is 4x4.
        public Rect rect { get { return new Rect(0f, 0f, 4f, 4f); } }
    }

    public sealed class AudioClip : Object
    {
        public float length = 1f;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return (T)Host.LoadAsset(path, typeof(T)); }
    }
}
