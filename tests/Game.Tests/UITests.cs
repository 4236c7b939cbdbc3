using System;
using System.Linq;
using System.Text;
using SLua;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UITests
{
    // A UI object of size w x h under parent, at its centre.
    static GameObject UI(string name, Transform parent, float w, float h, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // Runs body as a Lua function of (...) in a fresh Lua host with the game's classes bound.
    static object Lua(string body, params object[] args)
    {
        new LuaSvr().init(null, null, LuaSvrFlag.LSF_EXTLIB);
        LuaFunction f = (LuaFunction)LuaSvr.mainState.doBuffer(Encoding.UTF8.GetBytes("return function(...) " + body + " end"), "test");
        return f.call(args);
    }

    static string Shown(Transform content)
    {
        return string.Join(",", content.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).OrderBy(n => n));
    }

    // A list of view x view showing 100 x 100 items, the template at content's top-left corner.
    static T List<T>(float view) where T : AntScroll
    {
        T list = null;
        Host.Load(() =>
        {
            GameObject v = UI("List", null, view, view);
            RectTransform content = (RectTransform)UI("Content", v.transform, 0, 0).transform;
            content.anchorMin = content.anchorMax = content.pivot = new Vector2(0, 1);
            RectTransform item = (RectTransform)UI("Item", content, 100, 100).transform;
            item.anchorMin = item.anchorMax = item.pivot = new Vector2(0, 1);
            list = v.AddComponent<T>();
            list.content = content;
            list.item = item;
        });
        return list;
    }

    [Fact]
    public void J36_LuaListRendersItemsInViewAndRecyclesThemOnScroll()
    {
        World.Reset();
        AntVertialScroll list = List<AntVertialScroll>(250);
        Lua(@"local list = ...
            list:Init(20, function(i, item, cell) item.gameObject.name = 'Row' .. i .. '/' .. cell end)", list);
        Assert.Equal("Row0/0,Row1/1,Row2/2", Shown(list.content));
        Assert.Equal(2000f, list.content.rect.height);

        Host.Drag(list.gameObject, new Vector2(0, 0), new Vector2(0, 150), list.gameObject, 1);
        Assert.Equal(150f, list.content.anchoredPosition.y);
        Assert.Equal("Row1/1,Row2/2,Row3/0", Shown(list.content));
        Assert.Equal(new Vector2(0, -300), ((RectTransform)list.content.Cast<Transform>().First(t => t.name == "Row3/0")).anchoredPosition);
        Assert.Equal(4, list.content.childCount);
    }

    [Fact]
    public void J37_ClickingALinkInInlineTextRaisesHrefClick()
    {
        World.Reset();
        GameObject panel = UI("Panel", null, 800, 600, typeof(InlineManager));
        panel.GetComponent<InlineManager>().atlas = "AtlasChat";
        InlineText text = UI("Text", panel.transform, 400, 40, typeof(InlineText)).GetComponent<InlineText>();
        text.fontSize = 20;
        string clicked = null;
        text.OnHrefClick.AddListener((name, id, url) => clicked = name + "|" + id + "|" + url);

        object width = Lua(@"local t = ...
            t:SetText('Go <quad name=coin size=20 width=1 /> to <a href=m7>Kraken</a> now')
            return t:GetBgWidth()", text);
        // "Go " 30, the quad 20, " to " 40, "Kraken" 60, " now" 40.
        Assert.Equal(190.0, Convert.ToDouble(width));
        Image coin = panel.GetComponentsInChildren<Image>().Single();
        Assert.Equal("coin", coin.name);
        Assert.Equal(new Vector3(-200 + 30 + 10, 10, 0), coin.transform.position);
        Assert.Equal(0, text.meshVertices[8].color.a);

        Host.Click(text.gameObject, new Vector2(-200 + 30 + 20 + 40 + 5, 10));
        Assert.Equal("Kraken|0|m7", clicked);
        clicked = null;
        Host.Click(text.gameObject, new Vector2(-200 + 5, 10));
        Assert.Null(clicked);

        Lua("(...):ClearAllSprites()", panel.GetComponent<InlineManager>());
        Host.Step(0.1f);
        Assert.Empty(panel.GetComponentsInChildren<Image>());
    }
}
