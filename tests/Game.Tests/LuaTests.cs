/*
 * Drives the game's Lua bridge end to end. Each test starts the app with Boot.Start, runs Lua
 * through Boot.Lua, advances frames with Host.Step or Host.Run, and then checks C# state or the
 * lines recorded in Host.Logs. Boot.Until waits for a log line to appear, so the socket test is
 * paced by logged events rather than by fixed delays. SocketHelper.GetInstance hands out one
 * instance, so the handler that test adds is removed again in its finally block.
 */
using System;
using LorroDex;
using SLua;
using Spine.Unity;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LuaTests
{
    [Fact]
    public void GameConfigIsReadAndWrittenFromLua()
    {
        Boot.Start();
        // The three Lua return values come back as an object[] in the order of the return
        // statement.
        object[] got = (object[])Boot.Lua("return GameConfig.Version, GameConfig.ServerIP, GameConfig.LanguageDefault");
        Assert.Equal(new object[] { "1.3.0", "127.0.0.1:8080", "tw" }, got);
        // The test expects Version to read "2.1.0" after Lua sets Revision to '2.1'. The next line
        // checks that the write reached the C# side.
        Assert.Equal("2.1.0", Boot.Lua("GameConfig.Revision = '2.1' return GameConfig.Version"));
        Assert.Equal("2.1", GameConfig.Revision);
    }

    [Fact]
    public void SocketTextStatePvpTextAndErrorsReachLuaNet()
    {
        Boot.Start();
        SocketHelper socket = SocketHelper.GetInstance();
        string[] pvp = null;
        // The delegate is kept in a local so that the finally block removes the same instance it
        // added.
        Action<string[]> onPvp = data => pvp = data;
        socket.reciveEvent += onPvp;
        try
        {
            int port;
            using (GameServer server = new GameServer(0))
            {
                port = server.Port;
                Boot.Lua("SocketHelper.GetInstance():Connect('127.0.0.1:" + port + "')");
                // Send is not run until state 1 has been logged.
                Boot.Until(() => Boot.Logged("SocketStateChanged\t1"));
                Boot.Lua("SocketHelper.GetInstance():Send('hello 你好')");
                SocketHelper.SendMsg(PvpMsg.UpdatePos, "p1|3|4");
                // UpdatePos sent with "p1|3|4" is expected to arrive as "32|p1|3|4". The
                // reciveEvent handler gets it split on '|' into four strings.
                Boot.Until(() => Boot.Logged("ReceiveSocket\thello 你好") && Boot.Logged("ReceivePvpSocket\t32|p1|3|4"));
                Assert.Equal(new[] { "32", "p1", "3", "4" }, pvp);
            }
            // Disposing the server should drop the connection, which is logged as state 0.
            Boot.Until(() => Boot.Logged("SocketStateChanged\t0"));
            SocketHelper.SendMsg(PvpMsg.Joingame, "p1|0|0");
            // Sending while disconnected is expected to log "not connected" together with the
            // framed message, which here has the prefix 1.
            Boot.Until(() => Boot.Logged("Error\tnot connected\t1|p1|0|0"));
            socket.Connect("127.0.0.1:" + port);
            // Only the "SocketError\t" prefix is matched, not the error text.
            Boot.Until(() => Host.Logs.Exists(line => line.StartsWith("SocketError\t")));
        }
        finally { socket.reciveEvent -= onPvp; }
    }

    [Fact]
    public void SLuaMouduleHandsOneOfEachQueuePerFrame()
    {
        SLuaMoudule slua = Boot.Start().slua;
        // Two rounds put two entries, tagged 1 and 2, into each of the five queues.
        for (int i = 1; i <= 2; i++)
        {
            slua.ReceiveFromSocket("s" + i);
            slua.ReceiveFromSocketState(i);
            slua.ReceiveFromSocketError("e" + i);
            slua.ReceiveFromPvpSocket("p" + i);
            slua.NetError("n" + i, "d" + i);
        }
        Func<int, string[]> lines = i => new[] { "ReceiveSocket\ts" + i, "SocketStateChanged\t" + i, "SocketError\te" + i,
            "ReceivePvpSocket\tp" + i, "Error\tn" + i + "\td" + i };
        // One 1/30 s step should log only each queue's first entry. The second entries must appear
        // only after the next step.
        Host.Step(1f / 30f);
        Assert.All(lines(1), line => Assert.True(Boot.Logged(line), line));
        Assert.All(lines(2), line => Assert.False(Boot.Logged(line), line));
        Host.Step(1f / 30f);
        Assert.All(lines(2), line => Assert.True(Boot.Logged(line), line));
    }

    [Fact]
    public void UiCallsClicksAndLongPressesReachLua()
    {
        AppBoot boot = Boot.Start();
        LuaTable panel = (LuaTable)Boot.Lua("return { name = 'bag' }");
        boot.slua.UIStart(panel);
        boot.slua.SpaceStart(panel);
        Camera cam = new GameObject("cam").AddComponent<Camera>();
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        GameObject button = new GameObject("btnBag", typeof(BoxCollider2D));
        button.AddComponent<ClickEvent>();
        // A tap on the button and a UI click on it in the same frame send one event.
        Vector2 at = cam.WorldToScreenPoint(Vector3.zero);
        Host.Touch(0, at, TouchPhase.Began);
        Host.Step(0.02f);
        Host.Touch(0, at, TouchPhase.Ended);
        Host.Click(button);
        Host.Step(0.02f);
        Assert.Single(Host.Logs, "Call\tClickEvent\tbtnBag");
        new GameObject("ui").AddComponent<HideUIControl>();
        // Holding Space through 6 seconds of frames should still log UIHide only once.
        Host.Key(KeyCode.Space, true);
        Host.Run(6f);
        Assert.True(Boot.Logged("StartUI\tbag") && Boot.Logged("StartSpace\tbag") && Boot.Logged("Call\tClickEvent\tbtnBag"));
        Assert.Single(Host.Logs, "UIHide");
    }

    [Fact]
    public void LuaReachesAClassWithoutWrapperPassesCallbacksAndMissesHiddenMembers()
    {
        Boot.Start();
        DestroyCallbackComponent panel = new GameObject("panel").AddComponent<DestroyCallbackComponent>();
        SdkTool sdk = GameObject.Find("SdkTool").GetComponent<SdkTool>();
        // Parentheses around pcall keep only its first result. The expected false means the write
        // to AntDrag.draging raised an error.
        LuaFunction f = (LuaFunction)Boot.Lua(@"return function(panel, sdk)
            panel:SetCall(function() print('panel closed') end)
            local hidden = AntDrag.draging == nil and sdk.OnLoginComplete == nil
            return LorroDex.SdkTool.isActive, sdk.name, hidden, (pcall(function() AntDrag.draging = true end))
        end");
        Assert.Equal(new object[] { true, "SdkTool", true, false }, (object[])f.call(panel, sdk));
        // Unity defers Destroy to the end of the frame, so a step runs before the callback's print
        // is checked.
        UnityEngine.Object.Destroy(panel.gameObject);
        Host.Step(1f / 30f);
        Assert.True(Boot.Logged("panel closed"));
    }

    [Fact]
    public void LuaBuildsTheVectorsAndColoursThatTheSeaAndTalkCallsTake()
    {
        Boot.Start();
        BattleMap map = Sea.Build(reset: false);
        UITalkMessage msg = new GameObject("talk", typeof(FightUIFollowTarget)).AddComponent<UITalkMessage>();
        msg.txt = new GameObject("txt").AddComponent<Text>();
        msg.txtName = new GameObject("name").AddComponent<Text>();
        msg.imgHead = new GameObject("head").AddComponent<Image>();
        GameObject target = new GameObject("captain");
        target.transform.position = new Vector3(100, 50, 0);
        LuaFunction f = (LuaFunction)Boot.Lua(@"return function(map, msg, target)
            local V3, at = UnityEngine.Vector3, UnityEngine.Vector2(5, 6)
            map:AddPath('m1', { V3(-6, -3), V3(-6, 3, 0) })
            map:AddIsland('Island', 'isle', 'isle1', '', V3(at.x, at.y, 0), V3.zero, 2, 3, 0, false)
            msg:SetData('Anne', 'AtlasHead', 'head_3', UnityEngine.Color(1, 0.5, 0, 1))
            msg:FollowTarget(target, V3(0, 80, 0))
            return map:AddMonster('mon1', 'monSole', 'm1', 0, false, 0, V3.zero, 0, 'ship1', 0)
        end");
        Monster m = (Monster)f.call(map, msg, target);
        // A step lets FollowTarget move the message: target (100, 50, 0) plus offset (0, 80, 0)
        // gives (100, 130, 0).
        Host.Step(0.02f);
        Assert.Equal(new[] { new Vector3(-6, -3), new Vector3(-6, 3) }, m.paths);
        Assert.Equal(new Vector3(5, 6), map.rootIsland.GetChild(0).position);
        Assert.Equal(new Color(1, 0.5f, 0, 1), msg.txt.color);
        Assert.Equal(new Vector3(100, 130, 0), msg.transform.position);
    }

    [Fact]
    public void SkeletonDataAssetWrapperFillsArraysAndPicksTheAtlasOverloadFromLua()
    {
        Boot.Start();
        // The JSON holds a root bone and two empty animations, idle and run.
        TextAsset json = new TextAsset("{\"bones\":[{\"name\":\"root\"}],\"animations\":{\"idle\":{},\"run\":{}}}");
        AtlasAsset atlas = ScriptableObject.CreateInstance<AtlasAsset>();
        LuaFunction f = (LuaFunction)Boot.Lua(@"return function(json, atlas)
            local T = Spine.Unity.SkeletonDataAsset
            local a = T()
            a.skeletonJSON = json a.atlasAssets = {atlas} a.fromAnimation = {'idle'} a.toAnimation = {'run'} a.duration = {0.2}
            local loaded = a.IsLoaded
            a:GetSkeletonData(true)
            return a, loaded, a.IsLoaded, T.CreateRuntimeInstance(json, {atlas}, true, 0.02), T.CreateRuntimeInstance(json, atlas, false, 0.03)
        end");
        object[] r = (object[])f.call(json, atlas);
        SkeletonDataAsset a = (SkeletonDataAsset)r[0], many = (SkeletonDataAsset)r[3], one = (SkeletonDataAsset)r[4];
        Assert.Equal(new object[] { false, true }, new[] { r[1], r[2] });
        Assert.Equal(new[] { atlas }, a.atlasAssets);
        Assert.True(many.IsLoaded && !one.IsLoaded);
        Assert.Equal(new[] { atlas }, one.atlasAssets);
        Assert.Equal(0.03f, one.scale);
    }
}
