// Stand-in for the Unity engine (UnityEngine.UI): Graphic and its mesh rebuild, Image, Text,
// VertexHelper, mesh effects and layout elements. As the canvas does, a graphic marked dirty
// rebuilds its vertices before LateUpdate (or when meshVertices is read): OnPopulateMesh, then
// ModifyMesh of every IMeshModifier on the object (disabled effects too; they check IsActive).
// Drawing itself is not done: sprites and materials are plain data.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    // Only named by the Lua delegate table; no layout is done.
    public interface ILayoutElement { }

    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount { get { return verts.Count; } }

        public void Clear() { verts.Clear(); indices.Clear(); }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }

        public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }

        public void AddVert(UIVertex v) { verts.Add(v); }

        public void AddTriangle(int idx0, int idx1, int idx2) { indices.Add(idx0); indices.Add(idx1); indices.Add(idx2); }

        // Three vertices per triangle.
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null) return;
            int start = currentVertCount;
            for (int i = 0; i < verts.Count; i++) { this.verts.Add(verts[i]); indices.Add(start + i); }
        }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices) stream.Add(verts[i]);
        }

        internal List<UIVertex> Vertices { get { return verts; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static readonly List<Graphic> dirty = new List<Graphic>();

        static Graphic()
        {
            Host.BeforeLateUpdate += RebuildDirty;
            Host.Resetting += dirty.Clear;
        }

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [NonSerialized] readonly List<UIVertex> builtVertices = new List<UIVertex>();
        [NonSerialized] bool built;
        [NonSerialized] Rect builtRect;

        public virtual Color color { get { return m_Color; } set { if (m_Color.Equals(value)) return; m_Color = value; SetVerticesDirty(); } }

        /// <summary>
        /// This getter gives m_Material, null when none is set, and the setter marks nothing dirty.
        /// Unity's Graphic.material returns defaultMaterial when m_Material is null and calls
        /// SetMaterialDirty on a change.
        /// </summary>
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // The last rebuilt mesh (rebuilt first if dirty or if the rect changed since).
        public IReadOnlyList<UIVertex> meshVertices { get { EnsureBuilt(); return builtVertices; } }

        public virtual void SetVerticesDirty()
        {
            if (!IsActive()) return;
            if (!dirty.Contains(this)) dirty.Add(this);
        }

        public virtual void SetNativeSize() { }

        protected override void OnEnable() { SetVerticesDirty(); }

        protected override void OnDisable() { dirty.Remove(this); }

        /// <summary>
        /// Always the plain rect here. Unity rounds it to whole pixels when the canvas is pixel
        /// perfect.
        /// </summary>
        public Rect GetPixelAdjustedRect() { return rectTransform.rect; }

        // A quad over the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = GetPixelAdjustedRect();
            AddQuad(vh, r.min, r.max, color);
        }

        internal static void AddQuad(VertexHelper vh, Vector2 min, Vector2 max, Color32 c)
        {
            int start = vh.currentVertCount;
            vh.AddVert(new UIVertex { position = new Vector3(min.x, min.y), color = c });
            vh.AddVert(new UIVertex { position = new Vector3(min.x, max.y), color = c });
            vh.AddVert(new UIVertex { position = new Vector3(max.x, max.y), color = c });
            vh.AddVert(new UIVertex { position = new Vector3(max.x, min.y), color = c });
            vh.AddTriangle(start, start + 1, start + 2);
            vh.AddTriangle(start + 2, start + 3, start);
        }

        void EnsureBuilt()
        {
            if (!built || dirty.Contains(this) || !builtRect.Equals(rectTransform.rect)) UpdateGeometry();
        }

        void UpdateGeometry()
        {
            dirty.Remove(this);
            built = true;
            builtRect = rectTransform.rect;
            VertexHelper vh = new VertexHelper();
            try
            {
                OnPopulateMesh(vh);
                foreach (IMeshModifier m in GetComponents<IMeshModifier>()) m.ModifyMesh(vh);
            }
            catch (Exception e) { Debug.LogException(e); }
            builtVertices.Clear();
            builtVertices.AddRange(vh.Vertices);
        }

        internal static void RebuildDirty()
        {
            foreach (Graphic g in dirty.ToArray())
            {
                if (g == null || !g.IsActive()) { dirty.Remove(g); continue; }
                g.UpdateGeometry();
            }
        }
    }

    /// <summary>
    /// No masking here. Unity's MaskableGraphic adds the maskable flag, stencil materials and
    /// culling by RectMask2D.
    /// </summary>
    public abstract class MaskableGraphic : Graphic { }

    /// <summary>
    /// Image keeps Graphic's single quad over the rect, so sprite, image type and fillAmount change
    /// nothing in its mesh. Unity's Image builds its mesh from them.
    /// </summary>
    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetVerticesDirty(); } }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { float v = Mathf.Clamp01(value); if (m_FillAmount == v) return; m_FillAmount = v; SetVerticesDirty(); }
        }

        public override void SetNativeSize()
        {
            if (m_Sprite == null) return;
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            // Takes the sprite's rect size as is. Unity divides it by the image's pixelsPerUnit,
            // the sprite's pixels per unit over the canvas's reference.
            rt.sizeDelta = m_Sprite.rect.size;
            SetVerticesDirty();
        }
    }

    // Text size is an estimate: a CJK character is fontSize wide, any other half of it, and a line
    // is fontSize high; rich-text tags take no room but a quad tag, which takes a CJK character's
    // room (its size and width are not read). The mesh is one quad per visible character, laid out
    // from the rect's top left corner.
    public class Text : MaskableGraphic
    {
        static readonly Regex tags = new Regex("</?(b|i|size|color|material)(=[^>]*)?>");
        static readonly Regex quads = new Regex("<quad[^>]*>");

        [SerializeField] protected string m_Text = "";
        [SerializeField] int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set { value = value ?? ""; if (m_Text == value) return; m_Text = value; SetVerticesDirty(); }
        }

        public int fontSize { get { return m_FontSize; } set { if (m_FontSize == value) return; m_FontSize = value; SetVerticesDirty(); } }

        string[] Lines()
        {
            string s = tags.Replace(quads.Replace(m_Text ?? "", "\uFFFC"), "");
            return s.Replace("\r", "").Split('\n');
        }

        float Advance(char c) { return c >= '\u2e80' ? m_FontSize : m_FontSize * 0.5f; }

        float Width(string line)
        {
            float w = 0f;
            foreach (char c in line) w += Advance(c);
            return w;
        }

        public virtual float preferredWidth
        {
            get
            {
                float w = 0f;
                foreach (string line in Lines()) w = Mathf.Max(w, Width(line));
                return w;
            }
        }

        public virtual float preferredHeight { get { return string.IsNullOrEmpty(m_Text) ? 0f : Lines().Length * m_FontSize; } }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            if (string.IsNullOrEmpty(m_Text)) return;
            string[] lines = Lines();
            Rect r = GetPixelAdjustedRect();
            Color32 c = color;
            for (int l = 0; l < lines.Length; l++)
            {
                float x = r.xMin;
                float y1 = r.yMax - l * m_FontSize;
                foreach (char ch in lines[l])
                {
                    float w = Advance(ch);
                    if (!char.IsWhiteSpace(ch)) AddQuad(vh, new Vector2(x, y1 - m_FontSize), new Vector2(x + w, y1), c);
                    x += w;
                }
            }
        }
    }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField] float m_PreferredWidth = -1f;
        [SerializeField] float m_PreferredHeight = -1f;
        [SerializeField] float m_FlexibleWidth = -1f;
        [SerializeField] float m_FlexibleHeight = -1f;

        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
        /// <summary>
        /// There are no setters for the flexible sizes, and setting a preferred size marks no
        /// layout dirty. Unity's LayoutElement has setters for all four and rebuilds the layout on
        /// a change.
        /// </summary>
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } }
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }

        protected override void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }

        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
