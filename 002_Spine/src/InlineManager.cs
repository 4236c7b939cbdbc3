using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws the inline sprites of the InlineTexts below it: one Image per sprite, from the atlas,
/// over the room its text left for it.
/// </summary>
public class InlineManager : MonoBehaviour
{
    public string atlas;

    Dictionary<InlineText, List<GameObject>> _drawn = new Dictionary<InlineText, List<GameObject>>();

    /// <summary>
    /// Replaces what text had drawn with sprites (name, rect in the text's space); null draws none.
    /// </summary>
    public void Draw(InlineText text, List<KeyValuePair<string, Rect>> sprites)
    {
        List<GameObject> list;
        if (!_drawn.TryGetValue(text, out list))
            _drawn[text] = list = new List<GameObject>();
        foreach (GameObject go in list)
            Destroy(go);
        list.Clear();
        if (sprites == null)
            return;
        foreach (KeyValuePair<string, Rect> s in sprites)
        {
            GameObject go = new GameObject(s.Key, typeof(RectTransform));
            go.transform.SetParent(transform, false);
            go.AddComponent<Image>().sprite = LoadTools.LoadAtlasSprite(atlas, s.Key);
            RectTransform rt = (RectTransform)go.transform;
            rt.sizeDelta = s.Value.size;
            rt.position = text.transform.TransformPoint(s.Value.center);
            list.Add(go);
        }
    }

    public void ClearAllSprites()
    {
        foreach (List<GameObject> list in _drawn.Values)
            foreach (GameObject go in list)
                Destroy(go);
        _drawn.Clear();
    }
}
