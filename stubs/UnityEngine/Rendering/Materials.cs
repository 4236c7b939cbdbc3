// Stand-in for the Unity engine (UnityEngine): Material and Shader — plain holders. A material keeps
// its named properties (colours, floats, texture offsets and scales) in a table.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        [SerializeField] Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        public Shader shader;
        public int renderQueue = 2000;

        Material() { }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            m_Properties = new Dictionary<string, object>(source.m_Properties);
            name = source.name;
        }

        T Get<T>(string name, T fallback)
        {
            object v;
            return m_Properties.TryGetValue(name, out v) && v is T ? (T)v : fallback;
        }

        public void SetColor(string name, Color value) { m_Properties[name] = value; }

        public void SetFloat(string name, float value) { m_Properties[name] = value; }

        public float GetFloat(string name) { return Get(name, 0f); }

        public void SetTextureScale(string name, Vector2 value) { m_Properties[name + "_ST.scale"] = value; }

        public Color color { get { return Get("_Color", Color.white); } set { SetColor("_Color", value); } }

        public Vector2 mainTextureOffset { get { return Get("_MainTex_ST.offset", Vector2.zero); } set { m_Properties["_MainTex_ST.offset"] = value; } }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        Shader() { }

        // Every name finds a shader: one object per name.
        public static Shader Find(string name)
        {
            Shader s;
            // Unlike Unity, whose Shader.Find gives null for a name it cannot find, any name gets
            // a shader here, and one that was destroyed is replaced by a new one.
            if (!shaders.TryGetValue(name, out s) || !s) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }
}
