// Stand-in for the Unity engine (UnityEngine.UI): Graphic and its mesh rebuild, Image, Text,
// VertexHelper, mesh effects and layout elements. As the canvas does, a graphic marked dirty
// rebuilds its vertices before LateUpdate (or when meshVertices is read): OnPopulateMesh, then
// ModifyMesh of every IMeshModifier on the object (disabled effects too; they check IsActive).
// Drawing itself is not done: fonts, sprites and materials are plain data.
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

    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }

    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount { get { return verts.Count; } }

        public int currentIndexCount { get { return indices.Count; } }

        public void Clear() { verts.Clear(); indices.Clear(); }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }

        public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            UIVertex v = UIVertex.simpleVert;
            v.position = position;
            v.color = color;
            v.uv0 = uv0;
            verts.Add(v);
        }

        public void AddVert(UIVertex v) { verts.Add(v); }

        public void AddTriangle(int idx0, int idx1, int idx2) { indices.Add(idx0); indices.Add(idx1); indices.Add(idx2); }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = currentVertCount;
            foreach (UIVertex v in verts) AddVert(v);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }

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

        public void Dispose() { Clear(); }

        internal List<UIVertex> Vertices { get { return verts; } }

        internal List<int> Indices { get { return indices; } }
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
        [SerializeField] bool m_RaycastTarget = true;
        [NonSerialized] readonly List<UIVertex> builtVertices = new List<UIVertex>();
        [NonSerialized] readonly List<int> builtIndices = new List<int>();
        [NonSerialized] bool built;
        [NonSerialized] Rect builtRect;

        public virtual Color color { get { return m_Color; } set { if (m_Color.Equals(value)) return; m_Color = value; SetVerticesDirty(); } }

        public virtual Material material { get { return m_Material; } set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); } }

        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        // The last rebuilt mesh (rebuilt first if dirty or if the rect changed since).
        public IReadOnlyList<UIVertex> meshVertices { get { EnsureBuilt(); return builtVertices; } }

        public IReadOnlyList<int> meshIndices { get { EnsureBuilt(); return builtIndices; } }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty() { }

        public virtual void SetMaterialDirty() { }

        public virtual void SetVerticesDirty()
        {
            if (!IsActive()) return;
            if (!dirty.Contains(this)) dirty.Add(this);
        }

        public virtual void SetNativeSize() { }

        protected override void OnEnable() { SetAllDirty(); }

        protected override void OnDisable() { dirty.Remove(this); }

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
            vh.AddVert(new Vector3(min.x, min.y), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(min.x, max.y), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(max.x, max.y), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(max.x, min.y), c, new Vector2(1f, 0f));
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
            builtIndices.Clear();
            builtIndices.AddRange(vh.Indices);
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

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }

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
            rt.sizeDelta = m_Sprite.rect.size;
            SetAllDirty();
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        public virtual float preferredWidth { get { return m_Sprite == null ? 0f : m_Sprite.rect.width; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float preferredHeight { get { return m_Sprite == null ? 0f : m_Sprite.rect.height; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    // Text size is an estimate: a CJK character is fontSize wide, any other half of it, and a line
    // is fontSize * lineSpacing high; rich-text tags take no room but a quad tag, which takes a CJK
    // character's room (its size and width are not read). The mesh is one quad per
    // visible character, laid out by alignment inside the rect.
    public class Text : MaskableGraphic, ILayoutElement
    {
        static readonly Regex tags = new Regex("</?(b|i|size|color|material)(=[^>]*)?>");
        static readonly Regex quads = new Regex("<quad[^>]*>");

        [SerializeField] protected string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_RichText = true;
        [SerializeField] float m_LineSpacing = 1f;

        public virtual string text
        {
            get { return m_Text; }
            set { value = value ?? ""; if (m_Text == value) return; m_Text = value; SetVerticesDirty(); SetLayoutDirty(); }
        }

        public Font font { get { return m_Font; } set { if (m_Font == value) return; m_Font = value; SetAllDirty(); } }

        public int fontSize { get { return m_FontSize; } set { if (m_FontSize == value) return; m_FontSize = value; SetVerticesDirty(); SetLayoutDirty(); } }

        public TextAnchor alignment { get { return m_Alignment; } set { if (m_Alignment == value) return; m_Alignment = value; SetVerticesDirty(); } }

        public bool supportRichText { get { return m_RichText; } set { if (m_RichText == value) return; m_RichText = value; SetVerticesDirty(); } }

        public float lineSpacing { get { return m_LineSpacing; } set { if (m_LineSpacing == value) return; m_LineSpacing = value; SetVerticesDirty(); } }

        string[] Lines()
        {
            string s = m_Text ?? "";
            if (m_RichText) s = tags.Replace(quads.Replace(s, "\uFFFC"), "");
            return s.Replace("\r", "").Split('\n');
        }

        float Advance(char c) { return c >= '\u2e80' ? m_FontSize : m_FontSize * 0.5f; }

        float Width(string line)
        {
            float w = 0f;
            foreach (char c in line) w += Advance(c);
            return w;
        }

        float LineHeight { get { return m_FontSize * m_LineSpacing; } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }

        public virtual float preferredWidth
        {
            get
            {
                float w = 0f;
                foreach (string line in Lines()) w = Mathf.Max(w, Width(line));
                return w;
            }
        }

        public virtual float preferredHeight { get { return string.IsNullOrEmpty(m_Text) ? 0f : Lines().Length * LineHeight; } }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            if (string.IsNullOrEmpty(m_Text)) return;
            string[] lines = Lines();
            Rect r = GetPixelAdjustedRect();
            int a = (int)m_Alignment;
            float top = r.yMax - (r.height - lines.Length * LineHeight) * (a / 3) * 0.5f;
            Color32 c = color;
            for (int l = 0; l < lines.Length; l++)
            {
                float x = r.xMin + (r.width - Width(lines[l])) * (a % 3) * 0.5f;
                float y1 = top - l * LineHeight;
                foreach (char ch in lines[l])
                {
                    float w = Advance(ch);
                    if (!char.IsWhiteSpace(ch)) AddQuad(vh, new Vector2(x, y1 - LineHeight), new Vector2(x + w, y1), c);
                    x += w;
                }
            }
        }
    }

    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] bool m_IgnoreLayout;
        [SerializeField] float m_MinWidth = -1f;
        [SerializeField] float m_MinHeight = -1f;
        [SerializeField] float m_PreferredWidth = -1f;
        [SerializeField] float m_PreferredHeight = -1f;
        [SerializeField] float m_FlexibleWidth = -1f;
        [SerializeField] float m_FlexibleHeight = -1f;
        [SerializeField] int m_LayoutPriority = 1;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
        public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }

        protected override void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }

        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
