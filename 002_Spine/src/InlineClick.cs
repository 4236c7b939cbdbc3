/*
 * While enabled, forwards hyperlink clicks from this object's InlineText to
 * BattleMap.instance.CameraMoveToMonster, passing the link's url and 0.5.
 */
using UnityEngine;

public class InlineClick : MonoBehaviour
{
    private InlineText _text;

    void Awake()
    {
        this._text = GetComponent<InlineText>();

        this._text.SetNativeSize();
    }

    void OnEnable()
    {
        this._text.OnHrefClick.AddListener(this.OnHrefClick);
    }

    void OnDisable()
    {
        this._text.OnHrefClick.RemoveListener(this.OnHrefClick);
    }

    private void OnHrefClick(string hrefName, int id, string url)
    {
        BattleMap.instance.CameraMoveToMonster(url, 0.5f);
    }
}
