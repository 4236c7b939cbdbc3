// Stand-in for the Unity engine (UnityEngine): renderers and what they draw with — plain holders.
// Renderer.material(s) give this renderer its own copy of the shared material on first access.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        [NonSerialized] readonly List<Material> instances = new List<Material>();

        public bool enabled = true;
        public int sortingOrder;

        Material Instance(int i)
        {
            Material m = m_Materials[i];
            if (m == null || instances.Contains(m)) return m;
            m = new Material(m) { name = m.name + " (Instance)" };
            instances.Add(m);
            m_Materials[i] = m;
            return m;
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material material
        {
            get { return m_Materials.Length > 0 ? Instance(0) : null; }
            set
            {
                sharedMaterial = value;
                instances.Add(value);
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Instance(i);
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                instances.AddRange(m_Materials);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        static Material defaultMaterial;

        public Sprite sprite;
        public Color color = Color.white;

        public SpriteRenderer()
        {
            if (defaultMaterial == null) defaultMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" };
            sharedMaterial = defaultMaterial;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, Vector3.forward };

        public int positionCount { set { Array.Resize(ref m_Positions, Math.Max(0, value)); } }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh;
    }

    /// <summary>
    /// This ParticleSystem has no members, so nothing is emitted or simulated, unlike Unity's.
    /// </summary>
    public sealed class ParticleSystem : Component { }

    public sealed class Light : Behaviour { }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh;
    }
}
