using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A text with links and inline sprites. A link is written &lt;a href=url&gt;name&lt;/a&gt; and shows only its
/// name; clicking it raises OnHrefClick with the name, the link's number in the text and the url.
/// A sprite is a quad tag, &lt;quad name=sprite size=24 width=1 /&gt;: the InlineManager above the text
/// draws that sprite over the room the quad takes.
/// </summary>
public class InlineText : Text, IPointerClickHandler
{
    [System.Serializable]
    public class HrefClickEvent : UnityEvent<string, int, string> { }

    static readonly Regex Markup = new Regex("<a href=['\"]?([^'\">]*)['\"]?>(.*?)</a>|<quad name=([^ />]+)[^>]*>", RegexOptions.Singleline);
    static readonly Regex Tag = new Regex("<[^>]*>");

    class Link
    {
        public string name, url;
        public int first, count;
        public List<Rect> boxes = new List<Rect>();
    }

    public HrefClickEvent OnHrefClick = new HrefClickEvent();

    // What the raw text (m_Text) was last parsed into: the text shown, its links, and its sprites
    // by the number of the character whose quad they take.
    string _parsed, _output;
    List<Link> _links = new List<Link>();
    List<KeyValuePair<string, int>> _sprites = new List<KeyValuePair<string, int>>();
    // The sprites' rects in the text's space, from the last mesh built.
    List<KeyValuePair<string, Rect>> _spots = new List<KeyValuePair<string, Rect>>();

    string Output
    {
        get
        {
            if (_parsed != m_Text)
            {
                _links.Clear();
                _sprites.Clear();
                _output = Parse(m_Text, _links, _sprites);
                _parsed = m_Text;
            }
            return _output;
        }
    }

    static string Parse(string raw, List<Link> links, List<KeyValuePair<string, int>> sprites)
    {
        StringBuilder sb = new StringBuilder();
        int last = 0;
        foreach (Match m in Markup.Matches(raw))
        {
            sb.Append(raw, last, m.Index - last);
            last = m.Index + m.Length;
            int at = Visible(sb.ToString());
            if (m.Groups[1].Success)
            {
                if (links != null)
                    links.Add(new Link { url = m.Groups[1].Value, name = Tag.Replace(m.Groups[2].Value, ""), first = at, count = Visible(m.Groups[2].Value) });
                sb.Append(m.Groups[2].Value);
            }
            else
            {
                if (sprites != null)
                    sprites.Add(new KeyValuePair<string, int>(m.Groups[3].Value, at));
                sb.Append(m.Value);
            }
        }
        sb.Append(raw, last, raw.Length - last);
        return sb.ToString();
    }

    // How many characters of s get a quad of their own in the mesh: tags none (a quad tag one),
    // white space none.
    static int Visible(string s)
    {
        int n = 0;
        foreach (char c in Tag.Replace(s.Replace("<quad", "\uFFFC<quad"), ""))
            if (!char.IsWhiteSpace(c))
                n++;
        return n;
    }

    // The size the parsed text takes, measured by Text as if it were the text.
    float Measure(string output, bool width)
    {
        string raw = m_Text;
        m_Text = output;
        float v = width ? base.preferredWidth : base.preferredHeight;
        m_Text = raw;
        return v;
    }

    public override float preferredWidth { get { return Measure(Output, true); } }

    public override float preferredHeight { get { return Measure(Output, false); } }

    /// <summary>
    /// The width s would take in this text.
    /// </summary>
    public float txtTrueWidth(string s)
    {
        return Measure(Parse(s, null, null), true);
    }

    /// <summary>
    /// The width a background behind the text needs: the text's, no wider than its rect.
    /// </summary>
    public float GetBgWidth()
    {
        return Mathf.Min(preferredWidth, rectTransform.rect.width);
    }

    public float GetTotalHeight()
    {
        return preferredHeight;
    }

    /// <summary>
    /// Sets the text and rebuilds it at once, so its size, links and sprites are ready now.
    /// </summary>
    public void SetText(string s)
    {
        text = s;
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// Shows the text; its sprites are drawn again when it rebuilds.
    /// </summary>
    public void ActiveText()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hands the sprites' places to the InlineManager above, e.g. after the text has moved.
    /// </summary>
    public void UpdateDrawnSprite()
    {
        InlineManager manager = GetComponentInParent<InlineManager>();
        if (manager != null)
            manager.Draw(this, isActiveAndEnabled ? _spots : null);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        UpdateDrawnSprite();
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        string raw = m_Text;
        m_Text = Output;
        base.OnPopulateMesh(vh);
        m_Text = raw;
        foreach (Link link in _links)
        {
            link.boxes.Clear();
            for (int i = link.first; i < link.first + link.count && i * 4 < vh.currentVertCount; i++)
                link.boxes.Add(Quad(vh, i));
        }
        _spots.Clear();
        UIVertex v = new UIVertex();
        foreach (KeyValuePair<string, int> s in _sprites)
        {
            if (s.Value * 4 >= vh.currentVertCount)
                continue;
            _spots.Add(new KeyValuePair<string, Rect>(s.Key, Quad(vh, s.Value)));
            // The quad's own glyph is not shown; the sprite is drawn in its place.
            for (int k = s.Value * 4; k < s.Value * 4 + 4; k++)
            {
                vh.PopulateUIVertex(ref v, k);
                v.color = new Color32(0, 0, 0, 0);
                vh.SetUIVertex(v, k);
            }
        }
        UpdateDrawnSprite();
    }

    // The rect of the i-th character's quad (four vertices each).
    static Rect Quad(VertexHelper vh, int i)
    {
        UIVertex a = new UIVertex(), b = new UIVertex();
        vh.PopulateUIVertex(ref a, i * 4);
        vh.PopulateUIVertex(ref b, i * 4 + 2);
        return new Rect(Mathf.Min(a.position.x, b.position.x), Mathf.Min(a.position.y, b.position.y),
            Mathf.Abs(b.position.x - a.position.x), Mathf.Abs(b.position.y - a.position.y));
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Vector2 p;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out p);
        for (int i = 0; i < _links.Count; i++)
            foreach (Rect box in _links[i].boxes)
                if (box.Contains(p))
                {
                    OnHrefClick.Invoke(_links[i].name, i, _links[i].url);
                    return;
                }
    }
}
