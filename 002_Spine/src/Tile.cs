using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A link-game cell: type true means the cell holds a tile; idTex is the picture pairs are matched by.
/// </summary>
public class Tile : MonoBehaviour
{
    public int x;
    public int y;
    /// <summary>
    /// Where link lines start and end for this cell.
    /// </summary>
    public Vector3 pos;
    public bool type;
    public int idTex;

    private Image img;

    public void Init(int texId)
    {
        idTex = texId;
        img = GetComponent<Image>();
    }

    /// <summary>
    /// 0 shows the picture normally and 1 as selected, e.g. idTex 3 selected loads "tile3_1".
    /// </summary>
    public void SetTileTexture(int index)
    {
        img.sprite = LoadTools.LoadAtlasSprite("AtlasLinkGame", "tile" + idTex + "_" + index);
    }

    /// <summary>
    /// 提示可消除的方块
    /// </summary>
    public void SetPrompt(bool prompt)
    {
        img.color = prompt ? Color.yellow : Color.white;
    }

    /// <summary>
    /// Clears the cell: it becomes empty, so paths may pass it and it no longer counts as a tile.
    /// </summary>
    public void Del()
    {
        type = false;
        transform.localScale = Vector3.zero;
    }
}
