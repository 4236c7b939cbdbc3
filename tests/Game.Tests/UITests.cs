/*
 * Exercises the game's UI components in a world driven by Host. The components covered are
 * recycling lists, inline text with links and sprites, drag and drop, tweens, press helpers,
 * gradients, frame and follow helpers, screen adaptation, setup helpers, Spine helpers and the web
 * view. UI builds sized RectTransform objects, List builds a list around a 100 x 100 template, and
 * Lua runs snippets in a fresh Lua host so components are called as the game's Lua scripts call
 * them. Each test builds objects, steps frames with Host.Step or Host.Run, then asserts exact
 * positions, colours, texts or counts. Lua hooks append tags to a global log, and LuaLog reads it
 * back.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using SLua;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UITests
{
    // A UI object of size w x h under parent, at its centre.
    static GameObject UI(string name, Transform parent, float w, float h, params Type[] components)
    {
        // Passing RectTransform to the constructor gives the object a RectTransform from the
        // start, so sizeDelta can be set before any component is added.
        GameObject go = new GameObject(name, typeof(RectTransform));
        // With worldPositionStays false the local position stays zero, which puts the object at
        // its parent's centre under default anchors.
        if (parent != null) go.transform.SetParent(parent, false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // Runs body as a Lua function of (...) in a fresh Lua host with the game's classes bound.
    static object Lua(string body, params object[] args)
    {
        // Each call starts a new LuaSvr with the extension libraries flag, replacing mainState. A
        // global such as log therefore survives only until the next call to this helper.
        new LuaSvr().init(null, null, LuaSvrFlag.LSF_EXTLIB);
        // Wrapping body in 'function(...)' lets the snippet read its arguments through '...', as
        // in 'local list = ...'.
        LuaFunction f = (LuaFunction)LuaSvr.mainState.doBuffer(Encoding.UTF8.GetBytes("return function(...) " + body + " end"), "test");
        return f.call(args);
    }

    static string Shown(Transform content)
    {
        // Only active children are listed, and the names are sorted. Hidden recycled cells don't
        // count, and hierarchy order doesn't matter.
        return string.Join(",", content.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).OrderBy(n => n));
    }

    // A list of view x view showing 100 x 100 items, the template at content's top-left corner.
    static T List<T>(float view) where T : AntScroll
    {
        // content and item are assigned in the same Host.Load call that adds the list component.
        T list = null;
        Host.Load(() =>
        {
            GameObject v = UI("List", null, view, view);
            RectTransform content = (RectTransform)UI("Content", v.transform, 0, 0).transform;
            // Top-left anchors and pivot put content's origin at the view's top-left corner. With
            // 100-high items, row n then sits at y -100 * n.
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
        // Init with 20 rows gives a callback the row index, the item and the cell index. In a
        // 250-high view only rows 0 to 2 show, in cells 0 to 2. Content is 20 * 100 = 2000 tall.
        Lua(@"local list = ...
            list:Init(20, function(i, item, cell) item.gameObject.name = 'Row' .. i .. '/' .. cell end)", list);
        Assert.Equal("Row0/0,Row1/1,Row2/2", Shown(list.content));
        Assert.Equal(2000f, list.content.rect.height);

        // Dragging up by 150 scrolls content to y 150. Row 0 leaves the top and row 3 arrives in
        // reused cell 0, so it is named Row3/0 and placed at y -300. Content then holds four
        // children.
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

        // The quad tag is expected to become one child Image named after it. GetBgWidth returns
        // the laid-out width, called from Lua as the game does.
        object width = Lua(@"local t = ...
            t:SetText('Go <quad name=coin size=20 width=1 /> to <a href=m7>Kraken</a> now')
            return t:GetBgWidth()", text);
        // "Go " 30, the quad 20, " to " 40, "Kraken" 60, " now" 40.
        Assert.Equal(190.0, Convert.ToDouble(width));
        Image coin = panel.GetComponentsInChildren<Image>().Single();
        Assert.Equal("coin", coin.name);
        // The text is 400 wide and centred, so it starts at x -200. 'Go ' takes 30 and half of the
        // 20-wide quad adds 10, which gives the coin a centre of x -160.
        Assert.Equal(new Vector3(-200 + 30 + 10, 10, 0), coin.transform.position);
        Assert.Equal(0, text.meshVertices[8].color.a);

        // x = -200 + 30 + 20 + 40 + 5 = -105 lands 5 units into 'Kraken', so the click reports
        // name Kraken, link index 0 and href m7.
        Host.Click(text.gameObject, new Vector2(-200 + 30 + 20 + 40 + 5, 10));
        Assert.Equal("Kraken|0|m7", clicked);
        clicked = null;
        // x -195 falls inside 'Go ', which is not a link, so no click is reported.
        Host.Click(text.gameObject, new Vector2(-200 + 5, 10));
        Assert.Null(clicked);

        // ClearAllSprites is expected to remove the quad's Image within the next frame.
        Lua("(...):ClearAllSprites()", panel.GetComponent<InlineManager>());
        Host.Step(0.1f);
        Assert.Empty(panel.GetComponentsInChildren<Image>());
    }

    [Fact]
    public void J37_ALinkWithInlineClickMovesTheSeaCameraToTheMonster()
    {
        // The monster is added with 'monSole', the name the link's href uses, on path m1, whose
        // first point is (-6, -3).
        BattleMap map = Sea.Build();
        map.AddPath("m1", new[] { new Vector3(-6, -3), new Vector3(-6, 3) });
        map.AddMonster("mon1", "monSole", "m1", 1, false, 0, Vector3.zero, 0, "ship1", 0);
        InlineClick click = null;
        Host.Load(() => click = UI("Chat", null, 400, 40, typeof(InlineText), typeof(InlineClick)).GetComponent<InlineClick>());
        InlineText text = click.GetComponent<InlineText>();
        text.fontSize = 20;
        text.SetText("Look: <a href=monSole>Kraken</a>");
        Transform cam = map.cameraSea.transform;
        // A disabled InlineClick leaves the camera alone.
        click.enabled = false;
        // 'Look: ' is six characters at 10 units each for size 20, so x -200 + 60 + 5 falls inside
        // 'Kraken'.
        Host.Click(text.gameObject, new Vector2(-200 + 60 + 5, 10));
        Host.Run(0.6f);
        Assert.Equal(new Vector3(0, 0, -10), cam.position);
        click.enabled = true;
        Host.Click(text.gameObject, new Vector2(-200 + 60 + 5, 10));
        Host.Run(0.6f);
        // Once InlineClick is enabled, the same click moves the sea camera to (-6, -3), the first
        // point of path m1, with z kept at -10.
        Assert.Equal(new Vector3(-6, -3, -10), cam.position);
    }

    /// <summary>
    /// Reads the global log that the Lua hook snippets build.
    /// </summary>
    static string LuaLog() { return (string)LuaSvr.mainState.getObject("log"); }

    /// <summary>
    /// Wires an AntDrag and an AntDrop so each callback appends a tag to log. init records the name
    /// of the copy's parent, and drop records the drop name it receives.
    /// </summary>
    const string HookDrag = @"local drag, drop = ...
        log = ''
        drag.initDragHandler = function(copy) log = log .. 'init ' .. copy.transform.parent.name .. ';' end
        drag.callback = function(name) log = log .. 'drop ' .. name .. ';' end
        drag.dragEnd = function() log = log .. 'end;' end
        drop.enterHandler = function() log = log .. 'enter;' end
        drop.exitHandler = function() log = log .. 'exit;' end";

    [Fact]
    public void J35_DraggingItemsOntoDropTargets()
    {
        World.Reset();
        GameObject panel = UI("Panel", null, 800, 600, typeof(LuaUIComponent));
        GameObject item = UI("Card", panel.transform, 100, 100, typeof(AntDrag));
        item.transform.localPosition = new Vector3(-200, 0, 0);
        GameObject slot = UI("Slot", panel.transform, 100, 100, typeof(AntDrop));
        slot.transform.localPosition = new Vector3(200, 0, 0);
        slot.GetComponent<AntDrop>().dropName = "slot1";
        Lua(HookDrag, item.GetComponent<AntDrag>(), slot.GetComponent<AntDrop>());
        Host.Step(0.1f);

        // Pressing the card and moving creates a copy as the panel's third child, placed at the
        // pointer. Its raycasts are off so that the slot under it can receive the pointer.
        Host.PointerDown(item, new Vector2(-200, 0));
        Host.PointerMove(item, new Vector2(0, 10));
        Transform copy = panel.transform.GetChild(2);
        Assert.Equal(new Vector3(0, 10, 0), copy.position);
        Assert.False(copy.GetComponent<CanvasGroup>().blocksRaycasts);
        Host.PointerMove(slot, new Vector2(200, 0));
        Host.PointerUp(slot, new Vector2(200, 0));
        Host.Step(0.1f);
        // The expected order is init under Panel, enter on the slot, drop with slot1, drag end,
        // then exit. Afterwards the copy is gone, leaving only the card and the slot, and the
        // static draging flag is cleared.
        Assert.Equal("init Panel;enter;drop slot1;end;exit;", LuaLog());
        Assert.Equal(2, panel.transform.childCount);
        Assert.False(AntDrag.draging);

        // A UIDragItem's copy goes under the canvas at the pointer; the acceptor takes it away.
        GameObject canvas = UI("Canvas", null, 800, 600);
        GameObject gem = UI("Gem", canvas.transform, 50, 50, typeof(CanvasGroup), typeof(Button), typeof(UIDragItem));
        GameObject bag = UI("Bag", canvas.transform, 100, 100, typeof(UIDragDropAcceptenEvent));
        bag.transform.localPosition = new Vector3(300, 0, 0);
        Host.Step(0.1f);
        Host.PointerDown(gem, Vector2.zero);
        Host.PointerMove(gem, new Vector2(120, 40));
        // UIDragItem keeps its copy in the static dragGameObject. The copy is parented to the
        // canvas and placed at the pointer's local position.
        Assert.Equal(new Vector3(120, 40, 0), UIDragItem.dragGameObject.transform.localPosition);
        Assert.Same(canvas.transform, UIDragItem.dragGameObject.transform.parent);
        Host.PointerMove(bag, new Vector2(300, 0));
        Host.PointerUp(bag, new Vector2(300, 0));
        // The acceptor is expected to log 'OnDrop--->' followed by its own name. A frame later the
        // copy is destroyed, the static reads null again, and only gem and bag remain.
        Assert.Contains("OnDrop--->Bag", Host.Logs);
        Host.Step(0.1f);
        Assert.Equal(2, canvas.transform.childCount);
        Assert.True(UIDragItem.dragGameObject == null);
    }

    [Fact]
    public void J38_TweenedWidgetsReachTheirValuesOverTime()
    {
        World.Reset();
        AntImgProgressBar bar = UI("Bar", null, 100, 10, typeof(Image), typeof(AntImgProgressBar)).GetComponent<AntImgProgressBar>();
        bar.value = 0;
        Slider slider = UI("Slider", null, 100, 10, typeof(Slider), typeof(TweenSlider)).GetComponent<Slider>();
        Image fill = UI("Fill", null, 100, 10, typeof(Image), typeof(TweenFillImage)).GetComponent<Image>();
        LayoutElement cell = UI("Cell", null, 100, 10, typeof(LayoutElement), typeof(TweenLayout)).GetComponent<LayoutElement>();
        cell.preferredWidth = 100;
        cell.preferredHeight = 50;
        GameObject tip = UI("Tip", null, 100, 20, typeof(FlyTips));
        tip.GetComponent<FlyTips>().flyTime = 1;
        tip.GetComponent<FlyTips>().flyHeight = new Vector3(0, 100, 0);
        Host.Step(0.1f);

        // Each of the four tweens is given one second. After 0.5 s in 0.1 s steps, the expected
        // values are 0.75 of the way for the bar (0 to 1) and for the fill (default 1 to 0.5). The
        // slider is at 0.5, and the layout is a quarter of the way: 100 to 300 gives 150, and 50
        // to 80 gives 57.5.
        Lua("(...):TweenValue(1, 1)", bar);
        slider.GetComponent<TweenSlider>().Tween(1, 1);
        fill.GetComponent<TweenFillImage>().Tween(0.5f, 1);
        cell.GetComponent<TweenLayout>().Tween(100, 300, 80);
        Host.Run(0.5f, 0.1f);
        Assert.Equal(0.75f, bar.value, 3);
        Assert.Equal(0.5f, slider.value, 3);
        Assert.Equal(0.625f, fill.fillAmount, 3);
        Assert.Equal(150f, cell.preferredWidth, 2);
        Assert.Equal(57.5f, cell.preferredHeight, 2);
        Assert.Equal(84f, ((RectTransform)tip.transform).anchoredPosition.y, 2);

        // A new value replaces the running tween, from where the bar stands.
        Lua("(...):TweenValue(0.2, 0.5)", bar);
        Host.Run(0.5f, 0.1f);
        // Half a second is the new tween's whole length, so the bar ends exactly at 0.2.
        Assert.Equal(0.2f, bar.value, 3);
        // By two seconds every earlier tween has finished. The layout sits at its targets with its
        // tween component disabled, and the tip is destroyed after its one-second flight.
        Host.Run(1.5f, 0.1f);
        Assert.Equal(new Vector2(300, 80), new Vector2(cell.preferredWidth, cell.preferredHeight));
        Assert.False(cell.GetComponent<TweenLayout>().enabled);
        Assert.True(tip == null);
    }

    [Fact]
    public void J39_PressHelpersAndInputFieldLimit()
    {
        World.Reset();
        GameObject hold = null, tip = null;
        Host.Load(() =>
        {
            tip = UI("Tip", null, 100, 100);
            // ButtonPressShow is expected to hide its content at load and show it only while
            // pressed.
            hold = UI("Hold", null, 100, 100, typeof(ButtonPressShow));
            hold.GetComponent<ButtonPressShow>().content = tip;
        });
        Assert.False(tip.activeSelf);
        Host.PointerDown(hold, Vector2.zero);
        Assert.True(tip.activeSelf);
        Host.PointerUp(hold, Vector2.zero);
        Assert.False(tip.activeSelf);

        GameObject press = UI("Press", null, 100, 100, typeof(PressComponent));
        Lua(@"local p = ...
            log = ''
            p.onDown = function() log = log .. 'down;' end
            p.onUp = function() log = log .. 'up;' end", press.GetComponent<PressComponent>());
        // The expected log runs down, up, up for the click, then down for the press. Moving the
        // pointer off to (300, 0) while pressed ends it with one more up.
        Host.Click(press);
        Host.PointerDown(press, Vector2.zero);
        Host.PointerMove(null, new Vector2(300, 0));
        Assert.Equal("down;up;up;down;up;", LuaLog());

        InputField field = UI("Name", null, 200, 40, typeof(InputField), typeof(InputFieldLimit)).GetComponent<InputField>();
        field.GetComponent<InputFieldLimit>().limit = 6;
        Host.Step(0.1f);
        // With limit 6, the space and '!' are dropped. 'e' is also dropped although only five
        // characters remain, so the limit is not a plain character count.
        Host.TypeText(field, "ab c!d\u6d77e");
        Assert.Equal("abcd\u6d77", field.text);
    }

    [Fact]
    public void J40_GradientsColourTheWholeMesh()
    {
        World.Reset();
        // global:: picks the game's own Gradient component rather than UnityEngine.Gradient.
        Text title = UI("Title", null, 100, 40, typeof(Text), typeof(global::Gradient)).GetComponent<Text>();
        title.fontSize = 20;
        title.text = "AB\nCD";
        Image bar = UI("Bar", null, 100, 20, typeof(Image), typeof(UIGradient)).GetComponent<Image>();
        UIGradient ug = bar.GetComponent<UIGradient>();
        ug.isHorizontal = true;
        ug.topColor = new Color32(255, 0, 0, 255);
        ug.bottomColor = new Color32(0, 0, 255, 255);
        Host.Step(0.1f);

        // Two lines from y 20 down to -20: white at the top, black at the bottom, across both lines.
        Assert.Equal(24, title.meshVertices.Count);
        // Red equals 255 * (y + 20) / 40, so y 20 gives 255, y -20 gives 0 and y 0 gives 127 after
        // truncation. The check for 127 that follows confirms one gradient spans both lines rather
        // than each line separately.
        Assert.All(title.meshVertices, v => Assert.Equal((byte)(255 * ((v.position.y + 20) / 40)), v.color.r));
        Assert.Contains(title.meshVertices, v => v.color.r == 127);
        Assert.Equal(6, bar.meshVertices.Count);
        // Horizontal mode gives vertices left of the centre bottomColor and the rest topColor.
        Assert.All(bar.meshVertices, v => Assert.Equal(v.position.x < 0 ? ug.bottomColor : ug.topColor, v.color));

        // UIDangerShow pulses the alpha of the first list's top colour and of the second list's
        // bottom colour, each keeping its own colour, and the mesh follows.
        UIDangerShow danger = bar.gameObject.AddComponent<UIDangerShow>();
        danger.arrUI1 = danger.arrUI2 = new[] { ug };
        danger.time = 1;
        Host.Run(1f, 0.1f);
        // One second on: alpha 0.5 * (sin(1) * 0.5 + 0.5) = 0.46.
        Assert.Equal(new Color32(255, 0, 0, 117), ug.topColor);
        Assert.Equal(new Color32(0, 0, 255, 117), ug.bottomColor);
        Assert.Contains(bar.meshVertices, v => v.color.a == 117);
    }

    [Fact]
    public void J40_FrameHelpers()
    {
        World.Reset();
        Sprite[] frames = { new Sprite(), new Sprite(), new Sprite() };
        Image clip = null;
        Host.Load(() =>
        {
            clip = UI("Clip", null, 10, 10, typeof(Image), typeof(ImageClip)).GetComponent<Image>();
            // With three sources, each 0.1 s step is expected to advance one sprite, starting from
            // frames[0].
            clip.GetComponent<ImageClip>().frame = 2;
            clip.GetComponent<ImageClip>().sources = frames.ToList();
        });
        GameObject wheel = new GameObject("Wheel", typeof(RotationComponent));
        wheel.GetComponent<RotationComponent>().speed = 10;
        GameObject sea = new GameObject("Sea", typeof(MeshRenderer), typeof(MeshOffsetAnimation));
        sea.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        sea.GetComponent<MeshOffsetAnimation>().speed = 0.5f;
        GameObject ship = new GameObject("Ship");
        ship.transform.position = new Vector3(3, 4, 0);
        GameObject label = UI("Label", null, 10, 10, typeof(UIFollowTarget));
        label.GetComponent<UIFollowTarget>().target = ship.transform;
        GameObject hp = UI("Hp", null, 10, 10, typeof(FightUIFollowTarget));
        hp.GetComponent<FightUIFollowTarget>().Follow(ship, new Vector3(0, 2, 0));
        GameObject fx = new GameObject("Fx", typeof(DelayDestroyComponent), typeof(DestroyCallbackComponent));
        fx.GetComponent<DelayDestroyComponent>().time = 0.25f;
        Lua("log = '' (...):SetCall(function() log = log .. 'gone;' end)", fx.GetComponent<DestroyCallbackComponent>());
        Host.SetScreen(2000, 1000);
        Camera cam = new GameObject("Cam", typeof(Camera), typeof(AdapterScreen)).GetComponent<Camera>();

        Host.Step(0.1f);
        Assert.Same(frames[0], clip.sprite);
        Host.Step(0.1f);
        Assert.Same(frames[1], clip.sprite);
        // Index 4 lies past the last of three frames; after two more steps the clip is expected to
        // show the last one, frames[2].
        clip.GetComponent<ImageClip>().SetIndex(4);
        Host.Run(0.2f, 0.1f);
        Assert.Same(frames[2], clip.sprite);
        // 0.4 s has been stepped so far. Rotation speed 10 gives 40 degrees, that is 100 degrees a
        // second. Offset speed 0.5 gives 0.5 * 0.4 = 0.2.
        Assert.Equal(40f, wheel.transform.localEulerAngles.z, 3);
        Assert.Equal(0.2f, sea.GetComponent<MeshRenderer>().material.mainTextureOffset.x, 3);
        Assert.Equal(ship.transform.position, label.transform.position);
        // FightUIFollowTarget adds its offset (0, 2, 0) to the ship's (3, 4, 0).
        Assert.Equal(new Vector3(3, 6, 0), hp.transform.position);
        // fx outlived its 0.25 s delay, and the Lua destroy callback ran once.
        Assert.True(fx == null);
        Assert.Equal("gone;", LuaLog());
        // On a 2000 x 1000 screen the view is 0.89 * 2000 = 1780 wide, a 1.78 aspect, with 0.055
        // margins on each side: 0.055 + 0.89 + 0.055 = 1.
        Assert.Equal(0.055f, cam.rect.x, 3);
        Assert.Equal(0.89f, cam.rect.width, 3);
    }

    [Fact]
    public void J40_ScreenImageCoversTheScreenUnderTheRootCanvasScale()
    {
        AppBoot boot = Boot.Start();
        boot.RootUI.transform.localScale = Vector3.one * 0.5f;
        Host.SetScreen(568, 320);
        // No frame is stepped, so each image's scale is set when the component is added, from the
        // screen size set just before.
        GameObject narrow = UI("Bg", null, 1136, 640, typeof(ScreenImage));
        Host.SetScreen(2048, 1536);
        GameObject wide = UI("Bg", null, 1136, 640, typeof(ScreenImage));
        // 1136 x 640 times the canvas scale times this: 0.5 / 0.5 and max(1.8, 2.4) / 0.5.
        Assert.Equal(1f, narrow.transform.localScale.x, 4);
        Assert.Equal(4.8f, wide.transform.localScale.x, 4);
    }

    [Fact]
    public void J40_SetupHelpers()
    {
        World.Reset();
        // The scale is applied once, while the label loads: 25 * 1.1 = 27.5 is expected to end as
        // 27. Setting size back to 1 afterwards does not change it.
        FontScaleSize.size = 1.1f;
        Text label = null;
        Host.Load(() =>
        {
            label = UI("Label", null, 10, 10, typeof(Text)).GetComponent<Text>();
            label.fontSize = 25;
            label.gameObject.AddComponent<FontScale>();
        });
        FontScaleSize.size = 1f;
        Assert.Equal(27, label.fontSize);

        UIBox box = UI("Box", null, 10, 10, typeof(UIBox)).GetComponent<UIBox>();
        box.listText = new System.Collections.Generic.List<Text> { label };
        // GetText(0), called from Lua, is expected to return the first Text of listText.
        Assert.Equal("Label", Lua("return (...):GetText(0).gameObject.name", box));
        // SetActiveN(true) is expected to leave the object inactive.
        box.gameObject.AddComponent<ToggleTriggerObject>().SetActiveN(true);
        Assert.False(box.gameObject.activeSelf);

        // ChangeLayer is expected to set renderQueue 3000 on the sprite's material and
        // sortingOrder 3000 + depth 7 on the mesh. The Spine atlas's shared material also gets
        // 3000.
        GameObject sprite = new GameObject("S", typeof(SpriteRenderer), typeof(ChangeLayer));
        GameObject mesh = new GameObject("M", typeof(MeshRenderer), typeof(ChangeLayer));
        mesh.GetComponent<ChangeLayer>().depth = 7;
        Material shared = new Material((Shader)null);
        Spine.Unity.SkeletonDataAsset data = ScriptableObject.CreateInstance<Spine.Unity.SkeletonDataAsset>();
        data.atlasAssets = new[] { ScriptableObject.CreateInstance<Spine.Unity.AtlasAsset>() };
        data.atlasAssets[0].materials = new[] { shared };
        new GameObject("Sp", typeof(Spine.Unity.SkeletonAnimation), typeof(ChangeLayer)).GetComponent<Spine.Unity.SkeletonAnimation>().skeletonDataAsset = data;
        // While Ear's listener with AudioListenerChange exists, Main's listener is off; destroying
        // Ear turns it back on within a frame.
        AudioListener main = new GameObject("Main", typeof(AudioListener)).GetComponent<AudioListener>();
        GameObject ear = new GameObject("Ear", typeof(AudioListener), typeof(AudioListenerChange));
        Host.Prefab("Port/Flag", go => go.AddComponent<Image>());
        // LoadComponent is expected to instantiate the Port/Flag prefab as its child, which Unity
        // names Flag(Clone).
        GameObject holder = new GameObject("Holder", typeof(LoadComponent));
        holder.GetComponent<LoadComponent>().path = "Port";
        holder.GetComponent<LoadComponent>().assetName = "Flag";
        RuntimeAnimatorController ctrl = new RuntimeAnimatorController();
        // After one frame the animator's 'state' integer is 2. Within the next 0.3 s, after the
        // 0.2 s 'build' state, the animator is disabled.
        Host.AddAnimatorState(ctrl, "build", 0.2f, "done", ScriptableObject.CreateInstance<BuildShipAnimatorBeHaviour>(), ScriptableObject.CreateInstance<AnimatorCompleteDisenabled>());
        Animator anim = new GameObject("Yard", typeof(Animator)).GetComponent<Animator>();
        anim.runtimeAnimatorController = ctrl;
        Host.Step(0.1f);

        Assert.Equal(3000, sprite.GetComponent<SpriteRenderer>().material.renderQueue);
        Assert.Equal(3007, mesh.GetComponent<MeshRenderer>().sortingOrder);
        Assert.Equal(3000, shared.renderQueue);
        Assert.False(main.enabled);
        Assert.Equal("Flag(Clone)", holder.transform.GetChild(0).name);
        Assert.Equal(2, anim.GetInteger("state"));
        Assert.True(anim.enabled);
        Host.Run(0.3f, 0.1f);
        Assert.False(anim.enabled);
        UnityEngine.Object.Destroy(ear);
        Host.Step(0.1f);
        Assert.True(main.enabled);
    }

    [Fact]
    public void J41_SpineHelpersDressAndChangeAnimationsOnComplete()
    {
        World.Reset();
        SkeletonDataAsset data = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        // The skeleton has one root bone and one slot, weapon, showing attachment sword in the
        // default skin.
        data.skeletonJSON = new TextAsset(@"{""bones"":[{""name"":""root""}], ""slots"":[{""name"":""weapon"",""bone"":""root"",""attachment"":""sword""}],
            ""skins"":{""default"":{""weapon"":{""sword"":{}}}}}");
        SkeletonAnimation hero = new GameObject("Hero").AddComponent<SkeletonAnimation>();
        hero.skeletonDataAsset = data;
        // Dress is expected to build a new skin named custom1 that puts attachment blade from
        // AtlasWeapon into slot weapon.
        Lua("SpineTools.Dress(..., 'weapon', 'sword', 'AtlasWeapon', 'blade')", hero);
        Assert.Equal("custom1", hero.Skeleton.Skin.Name);
        Assert.Equal("blade", hero.Skeleton.FindSlot("weapon").Attachment.Name);

        SkeletonDataAsset any = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        SkeletonAnimationRandom a = null;
        SkeletonGraphic g = null, r = null, crew = null, u = null;
        SkeletonAnimation boom = null;
        Host.Load(() =>
        {
            // Both random players alternate between idle and their listed animation, 0.5 s apart.
            // The graphic list plays open and then stand, looping stand because lastLoop is set.
            a = new GameObject("A").AddComponent<SkeletonAnimation>().gameObject.AddComponent<SkeletonAnimationRandom>();
            a.GetComponent<SkeletonAnimation>().skeletonDataAsset = any;
            a.idle = "idle";
            a.listAnimation = new System.Collections.Generic.List<string> { "jump" };
            a.delay = 0.5f;
            g = UI("G", null, 10, 10, typeof(SkeletonGraphic)).GetComponent<SkeletonGraphic>();
            g.skeletonDataAsset = any;
            SkeletonGraphicAnimation ga = g.gameObject.AddComponent<SkeletonGraphicAnimation>();
            ga.listAnimation = new System.Collections.Generic.List<string> { "open", "stand" };
            ga.lastLoop = true;
            r = UI("R", null, 10, 10, typeof(SkeletonGraphic)).GetComponent<SkeletonGraphic>();
            r.skeletonDataAsset = any;
            SkeletonGraphicAnimationRandom ra = r.gameObject.AddComponent<SkeletonGraphicAnimationRandom>();
            ra.idle = "idle";
            ra.listAnimation = new System.Collections.Generic.List<string> { "wave" };
            ra.delay = 0.5f;
            crew = UI("Crew", null, 10, 10, typeof(SkeletonGraphic), typeof(SkeletonGraphicCrewRandomIdle)).GetComponent<SkeletonGraphic>();
            crew.skeletonDataAsset = any;
            u = UI("U", null, 10, 10, typeof(SkeletonGraphic), typeof(UISpineAnimation)).GetComponent<SkeletonGraphic>();
            u.skeletonDataAsset = any;
            u.startingAnimation = "animation00";
            boom = new GameObject("Boom", typeof(SkeletonAnimation), typeof(SkeletonCompleteDestroy)).GetComponent<SkeletonAnimation>();
            boom.skeletonDataAsset = any;
        });
        // boom loops, yet SkeletonCompleteDestroy is expected to destroy it within 1.5 s.
        boom.state.SetAnimation(0, "boom", true);
        // After 1.5 s the random players are on their listed animations, the list is on looping
        // stand, and UISpineAnimation is on animation00 or animation01. One second later both
        // random players are back on idle.
        Host.Run(1.5f, 0.1f);
        Assert.Equal("jump", MiniGameTests.Playing(a.GetComponent<SkeletonAnimation>().state));
        Assert.Equal("stand", MiniGameTests.Playing(g.AnimationState));
        Assert.True(g.AnimationState.GetCurrent(0).Loop);
        Assert.Equal("wave", MiniGameTests.Playing(r.AnimationState));
        Assert.Matches("^animation0[01]$", MiniGameTests.Playing(u.AnimationState));
        Assert.True(boom == null);
        Host.Run(1f, 0.1f);
        Assert.Equal("idle", MiniGameTests.Playing(a.GetComponent<SkeletonAnimation>().state));
        Assert.Equal("idle", MiniGameTests.Playing(r.AnimationState));
        Assert.Equal("stand", MiniGameTests.Playing(g.AnimationState));

        // The crew idles eight passes, then plays a variant; ResetIdle from Lua starts over.
        Host.Run(5f, 0.1f);
        Assert.Equal("idle", MiniGameTests.Playing(crew.AnimationState));
        Host.Run(1f, 0.1f);
        Assert.Matches("^idle[12]$", MiniGameTests.Playing(crew.AnimationState));
        Lua("(...):ResetIdle()", crew.GetComponent<SkeletonGraphicCrewRandomIdle>());
        // ResetIdle takes effect at once, with no frame stepped.
        Assert.Equal("idle", MiniGameTests.Playing(crew.AnimationState));
    }

    [Fact]
    public void J9_OpenWebShowsUrlsAndLocalPagesCopiedFromStreamingAssets()
    {
        World.Reset();
        // A temporary data folder holds help.jpg, help.js and help.html under StreamingAssets.
        string data = Path.Combine(Path.GetTempPath(), "ui-web-data");
        Directory.CreateDirectory(Path.Combine(data, "StreamingAssets"));
        foreach (string ext in new[] { "jpg", "js", "html" })
            File.WriteAllText(Path.Combine(data, "StreamingAssets", "help." + ext), "help " + ext);
        Host.SetDataPath(data);
        GameObject go = new GameObject("Web", typeof(WebViewObject), typeof(SampleWebView));
        WebViewObject view = go.GetComponent<WebViewObject>();
        SampleWebView web = go.GetComponent<SampleWebView>();
        web.webViewObject = view;
        web.left = 10;
        web.top = 20;

        // A web address is opened with its space percent-encoded, and the view is shown with
        // margins left 10 and top 20. Exactly one script is registered, and it reports the user
        // agent back to Unity.
        web.OpenWeb("http://news.test/today page");
        Assert.Equal("http://news.test/today%20page", view.url);
        Assert.True(view.visibility);
        Assert.Equal(new[] { 10, 20, 0, 0 }, new[] { view.left, view.top, view.right, view.bottom });
        Assert.Equal("Unity.call('ua=' + navigator.userAgent)", view.scripts.Single());

        web.OpenWeb("help.html");
        Host.Step(0.1f);
        string copied = Path.Combine(Application.persistentDataPath, "help.html");
        Assert.Equal("file://" + copied, view.url);
        foreach (string ext in new[] { "jpg", "js", "html" })
            Assert.Equal("help " + ext, File.ReadAllText(Path.Combine(Application.persistentDataPath, "help." + ext)));

        // The Windows editor only keeps the address.
        Application.platform = RuntimePlatform.WindowsEditor;
        web.OpenWeb("http://other.test/");
        // On that platform the view's url stays as it was, and only Url records the new address.
        Assert.Equal("file://" + copied, view.url);
        Assert.Equal("http://other.test/", web.Url);
    }

    [Fact]
    public void AntDragInAListScrollsAlongTheListAndDragsACopyAcrossIt()
    {
        World.Reset();
        AntVertialScroll list = List<AntVertialScroll>(250);
        list.gameObject.AddComponent<LuaUIComponent>();
        list.item.gameObject.AddComponent<AntDrag>();
        GameObject slot = UI("Slot", list.transform, 100, 100, typeof(AntDrop));
        string log = "";
        slot.GetComponent<AntDrop>().dropName = "slot";
        slot.GetComponent<AntDrop>().enterHandler = () => log += "enter;";
        slot.GetComponent<AntDrop>().exitHandler = () => log += "exit;";
        // Each row's AntDrag callback logs the row index and the name of the drop target.
        list.Init(5, (i, item, cell) => item.GetComponent<AntDrag>().callback = name => log += "drop " + i + " " + name + ";");
        Host.Step(0.1f);
        // Child 0 of content is the template made first, so child 1 is the cell showing row 0.
        GameObject row0 = list.content.GetChild(1).gameObject;

        // Without a drag of a copy (hovering, or the list scrolling) only exits are reported.
        Host.PointerEnter(slot);
        Host.PointerExit(slot);
        // A mostly vertical drag of (5, 60) is expected to scroll content by 60 rather than drag a
        // copy.
        Host.Drag(row0, new Vector2(0, 0), new Vector2(5, 60), slot);
        Assert.Equal(60f, list.content.anchoredPosition.y);
        Host.Step(0.1f);
        Assert.Equal("exit;exit;", log);
        // No copy was left behind: the list still holds only its content and the slot.
        Assert.Equal(2, list.transform.childCount);

        log = "";
        // A mostly sideways drag of (60, 5) drags a copy onto the slot, logging enter, the drop
        // for row 0, then exit. The list does not scroll further.
        Host.Drag(row0, new Vector2(0, 0), new Vector2(60, 5), slot);
        Assert.Equal("enter;drop 0 slot;exit;", log);
        Assert.Equal(60f, list.content.anchoredPosition.y);

        // An empty drag handler keeps the drag from the list.
        GameObject pin = UI("Pin", list.content, 10, 10, typeof(UIEmptyDrag));
        Host.Drag(pin, new Vector2(0, 0), new Vector2(0, 100));
        Assert.Equal(60f, list.content.anchoredPosition.y);
    }

    [Fact]
    public void InlineTextLinksAcrossLinesSizesAndSpritesFollowVisibility()
    {
        World.Reset();
        GameObject panel = UI("Panel", null, 800, 600, typeof(InlineManager));
        InlineText text = UI("Text", panel.transform, 400, 60, typeof(InlineText)).GetComponent<InlineText>();
        text.fontSize = 20;
        string clicked = null;
        text.OnHrefClick.AddListener((name, id, url) => clicked = name + "|" + id + "|" + url);
        // Three lines at size 20 make the text 60 high. The widest line is 'One ' plus the quad,
        // 40 + 20 = 60. Tags count no width, so 'abc' measures 30.
        text.SetText("<a href=a>One</a> <quad name=gem size=20 width=1 />\n<a href='b'><color=red>Two</color>\nlines</a>");
        Assert.Equal(60f, text.preferredHeight);
        Assert.Equal(60f, text.preferredWidth);
        Assert.Equal(30f, text.txtTrueWidth("<a href=x>abc</a>"));

        // Second link, its second line: "lines" under y 0 from x -200.
        Host.Click(text.gameObject, new Vector2(-195, -15));
        // The second link, index 1, has a quoted href of b. Its text spans the line break and has
        // the colour tags removed.
        Assert.Equal("Two\nlines|1|b", clicked);

        // The quad's Image goes once the text is deactivated, and ActiveText brings back the one
        // named gem.
        Assert.Single(panel.GetComponentsInChildren<Image>());
        text.gameObject.SetActive(false);
        Host.Step(0.1f);
        Assert.Empty(panel.GetComponentsInChildren<Image>());
        text.ActiveText();
        Host.Step(0.1f);
        Assert.Equal("gem", panel.GetComponentsInChildren<Image>().Single().name);
    }
}
