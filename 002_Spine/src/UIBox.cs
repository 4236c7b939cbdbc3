/*
 * Holds inspector-assigned lists of texts, images and rect transforms and returns an entry by
 * index. The lists carry DoNotToLua, so Lua reaches them only through the getters.
 */
using SLua;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CustomLuaClass]

public class UIBox : MonoBehaviour
{
    [DoNotToLua]
    public List<Text> listText;
    [DoNotToLua]
    public List<Image> listImage;
    [DoNotToLua]
    public List<RectTransform> listRtf;

    public Text GetText(int index)
    {
        // An index outside the list throws ArgumentOutOfRangeException.
        return listText[index];
    }

    public Image GetImage(int index)
    {
        return listImage[index];
    }

    public RectTransform GetRtf(int index)
    {
        return listRtf[index];
    }
}
