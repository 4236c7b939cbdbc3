/*
 * Boots the game through Boot, which loads a Lua main whose Net, UI, Event and Space3D tables
 * print every call they receive. Tests then read what reached Lua from Host.Logs. Beyond boot
 * state, they check SDK answers seen from Lua, socket reconnects against a local GameServer, HTTP
 * against a local HttpListener, language text and asset swapping, and sound playback. Boot.Until
 * lets a test wait for work finished on other threads by sleeping and stepping frames in turn.
 * Boot.Lua and Boot.Call run code in LuaSvr.mainState, so they are meaningful only after a boot.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LorroDex;
using SLua;
using Spine.Unity;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Boots the game as its first scene does, with a Lua main whose tables print what reaches them.
static class Boot
{
    /// <summary>
    /// say(name) returns a function that prints name followed by its arguments. Lua's print
    /// separates fields with tabs, which is why tests match lines such as 'SocketStateChanged\t1'
    /// and 'Call\tUIMapShow\t'.
    /// </summary>
    const string Main = @"
local function say(name) return function(...) print(name, ...) end end
Net = { ReceiveSocket = say 'ReceiveSocket', SocketStateChanged = say 'SocketStateChanged', Error = say 'Error',
    SocketError = say 'SocketError', ReceivePvpSocket = say 'ReceivePvpSocket' }
UI = { StartUI = function(t) print('StartUI', t.name) end, UIHide = say 'UIHide' }
Event = { Call = say 'Call' }
Space3D = { StartSpace = function(t) print('StartSpace', t.name) end }
function main() print('main') end";

    /// <summary>
    /// Resets the world and registers the Lua main as the asset Lua/main.bytes. Inside Host.Load it
    /// creates AppBoot with a canvas as RootUI. main must not have run by the end of the load, so
    /// the first frame step is what starts Lua, and callers get a game with main already run.
    /// </summary>
    public static AppBoot Start()
    {
        World.Reset();
        Host.AddAsset("Lua/main.bytes", new TextAsset(Main));
        AppBoot boot = null;
        Host.Load(() =>
        {
            GameObject ui = new GameObject("RootUI");
            ui.AddComponent<Canvas>();
            boot = new GameObject("AppBoot").AddComponent<AppBoot>();
            boot.RootUI = ui;
        });
        Assert.False(Logged("main"));
        Host.Step(1f / 30f);
        return boot;
    }

    /// <summary>
    /// Runs a Lua chunk in LuaSvr.mainState and returns its result, so it uses whatever state the
    /// latest boot left.
    /// </summary>
    public static object Lua(string code) { return LuaSvr.mainState.doBuffer(Encoding.UTF8.GetBytes(code), "test"); }

    // Lua calls o:name(...) as the game's scripts do.
    public static object Call(object o, string name, params object[] args)
    {
        // A small Lua trampoline is compiled on each call so that o[name] is resolved by Lua's own
        // indexing and called with o as self.
        LuaFunction call = (LuaFunction)Lua("return function(o, name, ...) return o[name](o, ...) end");
        // The Lua function receives its arguments as o, then name, then args in order.
        return call.call(new[] { o, name }.Concat(args).ToArray());
    }

    public static bool Logged(string line) { return Host.Logs.Contains(line); }

    // Steps frames until done holds: answers from the network arrive on other threads.
    public static void Until(Func<bool> done)
    {
        // At most 500 rounds of a 10 ms sleep plus one frame, roughly five seconds of wall time.
        // The final assert fails the test if done still doesn't hold.
        for (int i = 0; i < 500 && !done(); i++)
        {
            Thread.Sleep(10);
            Host.Step(1f / 30f);
        }
        Assert.True(done());
    }
}

public class StartTests
{
    [Fact]
    public void BootRunsLuaMainWithLanguageSdkAndHttpInPlace()
    {
        AppBoot boot = Boot.Start();
        Assert.Same(boot, AppBoot.instance);
        Assert.True(Boot.Logged("main") && Boot.Logged("Lua started"));
        Assert.Equal("tw", Localization.GetLanguage());
        Assert.NotNull(GameObject.Find("SdkTool").GetComponent<SdkTool>());
        Assert.NotNull(boot.GetComponent<HttpComponent>());
    }

    [Fact]
    public void SdkAnswersThroughTheJavaSide()
    {
        Boot.Start();
        // Every callback fires before the chunk returns, since the results are joined in the same
        // chunk without a frame step. The expected text shows init, a login with user 10001, the
        // failure callback for 'gems', then logout. The device token is built from the same user
        // id.
        object got = Boot.Lua(@"local SdkTool, r = LorroDex.SdkTool, {}
            SdkTool.InitSDK(function() r[#r + 1] = 'init' end)
            SdkTool.InitLogin(function() r[#r + 1] = 'login ' .. SdkTool.GetUserId() end, function() r[#r + 1] = 'no login' end)
            SdkTool.Buy('gems', function(i) r[#r + 1] = 'paid ' .. i end, function(i) r[#r + 1] = 'unpaid ' .. i end)
            SdkTool.InitLogout(function() r[#r + 1] = 'logout' end)
            SdkTool.LogInfo('level 3')
            return table.concat(r, ',') .. ',' .. SdkTool.GetDeviceToken()");
        Assert.Equal("init,login 10001,unpaid gems,logout,device-10001", got);
        // LogInfo is expected to reach the log with a '[sdk] ' prefix.
        Assert.True(Boot.Logged("[sdk] level 3"));
    }

    [Fact]
    public void ReconnectingDropsWhatTheOldConnectionStillReports()
    {
        Boot.Start();
        using (GameServer server = new GameServer(0))
        {
            SocketHelper.GetInstance().Connect("127.0.0.1:" + server.Port);
            Boot.Until(() => Boot.Logged("SocketStateChanged\t1"));
            // Connecting again on the same helper must give a second state 1. Over the next half
            // second the dropped connection may report no SocketError and no state 0.
            SocketHelper.GetInstance().Connect("127.0.0.1:" + server.Port);
            Boot.Until(() => Host.Logs.FindAll(line => line == "SocketStateChanged\t1").Count == 2);
            Host.Run(0.5f);
            Assert.DoesNotContain(Host.Logs, line => line.StartsWith("SocketError") || line == "SocketStateChanged\t0");
        }
    }

    [Fact]
    public void HttpAnswersFromALocalServerIncludingAnError()
    {
        AppBoot boot = Boot.Start();
        // Binding to port 0 lets the system pick a free loopback port; it is read and then
        // released for the HttpListener to take.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        using (HttpListener http = new HttpListener())
        {
            http.Prefixes.Add(url);
            http.Start();
            // Answers each request until the listener is disposed: /ok gets 200 and 'pong',
            // anything else 404 and 'none'. Disposing makes GetContext throw, which ends the loop
            // through the empty catch.
            Task.Run(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext c = http.GetContext();
                        bool ok = c.Request.Url.AbsolutePath == "/ok";
                        c.Response.StatusCode = ok ? 200 : 404;
                        c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(ok ? "pong" : "none"));
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            });
            byte[] www = null;
            bool wwwMissing = false;
            HTTPResponse found = null, missing = null;
            // WWW passes the body bytes to its callback and is expected to pass null for the 404,
            // which is what wwwMissing records.
            HttpComponent.WWW(url + "ok", null, b => www = b);
            HttpComponent.WWW(url + "missing", null, b => wwwMissing = b == null);
            HttpComponent.Https(new HTTPRequest(url + "ok", (q, r) => found = r));
            HttpComponent.Https(new HTTPRequest(url + "missing", (q, r) => missing = r));
            // The wait ends once both Https answers are in and the log line with the missing URL
            // and its status text has appeared.
            Boot.Until(() => found != null && missing != null && Boot.Logged(url + "missing | 404 Not Found"));
            Assert.Equal("pong", Encoding.UTF8.GetString(www));
            Assert.True(wwwMissing);
            Assert.Equal(200, found.StatusCode);
            Assert.Equal("pong", found.GetResponseText());
            Assert.Null(found.Error);
            Assert.Equal(404, missing.StatusCode);
            Assert.Equal("404 Not Found", missing.Error);
        }
    }

    [Fact]
    public void LanguageFileFillsTextLabels()
    {
        Boot.Start();
        // AntTextLang fills its label after one frame. A key missing from the tw file leaves the
        // key itself as the text.
        Text start = new GameObject("start").AddComponent<Text>();
        start.gameObject.AddComponent<AntTextLang>().key = "start";
        Text unknown = new GameObject("unknown").AddComponent<Text>();
        unknown.gameObject.AddComponent<AntTextLang>().key = "no_such_key";
        Host.Step(1f / 30f);
        Assert.Equal("開始遊戲", start.text);
        Assert.Equal("no_such_key", unknown.text);
    }

    /// <summary>
    /// Makes a ScriptableObject with a given name. Names matter here, since the language components
    /// are expected to swap in bundle assets that share a name.
    /// </summary>
    static T Asset<T>(string name) where T : ScriptableObject, new()
    {
        T a = ScriptableObject.CreateInstance<T>();
        a.name = name;
        return a;
    }

    [Fact]
    public void LanguageComponentsSwapInTheLanguageBundlesAssets()
    {
        Boot.Start();
        Sprite twSprite = new Sprite();
        // The sprite is registered as Lang_tw/ plus btn_start, the name given to the image's own
        // sprite below, so AntImageLang is expected to replace it.
        Host.AddAsset("Lang_tw/btn_start", twSprite);
        AtlasAsset cnAtlas = Asset<AtlasAsset>("hero"), common = Asset<AtlasAsset>("common"), twAtlas = Asset<AtlasAsset>("hero");
        SkeletonDataAsset hero = Asset<SkeletonDataAsset>("hero"), twHero = Asset<SkeletonDataAsset>("hero");
        SkeletonDataAsset title = Asset<SkeletonDataAsset>("title"), twTitle = Asset<SkeletonDataAsset>("title"), none = Asset<SkeletonDataAsset>("none");
        // hero uses cnAtlas and common, while the bundle's hero brings only twAtlas, which shares
        // cnAtlas's name.
        hero.atlasAssets = new[] { cnAtlas, common };
        twHero.atlasAssets = new[] { twAtlas };
        Host.AddAsset("Lang_tw/hero", twHero);
        Material twMat = new Material(Shader.Find("Standard"));
        // The title exists in the bundle only as a prefab with a SkeletonGraphic. AntGraphicLang
        // is expected to take that graphic's data asset and material.
        Host.Prefab("Lang_tw/title", go => { SkeletonGraphic g = go.AddComponent<SkeletonGraphic>(); g.skeletonDataAsset = twTitle; g.material = twMat; });
        Image image = null;
        SkeletonAnimation[] anims = new SkeletonAnimation[2];
        SkeletonGraphic[] graphics = new SkeletonGraphic[2];
        Host.Load(() =>
        {
            image = new GameObject("image").AddComponent<Image>();
            image.sprite = new Sprite { name = "btn_start" };
            image.gameObject.AddComponent<AntImageLang>();
            for (int i = 0; i < 2; i++)
            {
                anims[i] = new GameObject("anim" + i).AddComponent<SkeletonAnimation>();
                // Index 0 uses assets the bundle holds; index 1 uses none, which the bundle lacks,
                // to cover the not-found path.
                anims[i].skeletonDataAsset = i == 0 ? hero : none;
                anims[i].gameObject.AddComponent<AntSkeletonLang>();
                graphics[i] = new GameObject("graphic" + i, typeof(RectTransform)).AddComponent<SkeletonGraphic>();
                graphics[i].skeletonDataAsset = i == 0 ? title : none;
                graphics[i].gameObject.AddComponent<AntGraphicLang>();
            }
        });
        Host.Step(1f / 30f);
        Assert.Same(twSprite, image.sprite);
        // A patched copy: the atlas of the same name replaced, the shared asset untouched.
        Assert.Equal(new[] { twAtlas, common }, anims[0].skeletonDataAsset.atlasAssets);
        Assert.Same(cnAtlas, hero.atlasAssets[0]);
        Assert.True(anims[0].valid);
        Assert.Same(twTitle, graphics[0].skeletonDataAsset);
        Assert.Same(twMat, graphics[0].material);
        // Nothing of that name in the language bundle: the object keeps its own and says so.
        Assert.Same(none, anims[1].skeletonDataAsset);
        Assert.Same(none, graphics[1].skeletonDataAsset);
        Assert.True(Boot.Logged("not find Lang_tw,anim1") && Boot.Logged("not find Lang_tw,graphic1"));
        // A missing bundle entry must be logged and must not throw.
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LocalizationJoinsContinuationLinesAndKeepsEqualsInValues()
    {
        World.Reset();
        // A line without '=' is appended to the previous value with its CRLF kept. Only the first
        // '=' splits key from value, and lines may end in CRLF or LF. Format fills {0} and {1} in
        // order.
        Localization.Set("tw", "a=first\r\nsecond\r\nb=x=y\nc={0} and {1}\n");
        Assert.Equal("first\r\nsecond", Localization.Get("a"));
        Assert.Equal("x=y", Localization.Get("b"));
        Assert.Equal("1 and 2", Localization.Format("c", "1", "2"));
        // Setting a language is also expected to save it in PlayerPrefs under 'language'.
        Assert.Equal("tw", PlayerPrefs.GetString("language"));
    }

    [Fact]
    public void NamedEffectsAndClickSoundsPlayOnTheBootAudioSource()
    {
        AppBoot boot = Boot.Start();
        // PlaySound takes an effect by name and is expected to play it on the AudioSource of
        // AppBoot.
        boot.sound.PlaySound("SE_clock");
        Assert.True(boot.GetComponent<AudioSource>().isPlaying);
        // A second boot resets the world, so the click check below starts from a new AppBoot, not
        // the one already playing.
        boot = Boot.Start();
        GameObject button = new GameObject("button");
        button.AddComponent<ClickSound>().play = LoadTools.LoadAudioClip("Sound", "click");
        Host.Click(button);
        Assert.True(boot.GetComponent<AudioSource>().isPlaying);
    }
}
