/*
 * Drives the port scene and a few sea and talk helpers through Boot, Host and the calls that Lua
 * makes on PortSpace and the message components. PortScene boots the game, zeroes PortCameraDrag's
 * static LastPosition, and registers Sailor and PortNpcTalk prefabs through Host.Prefab. It then
 * builds a PortSpace with its roots, camera and drag inside Host.Load and runs one frame, so the
 * scene has started before a test looks. Swipe feeds finger 0 through Host.Touch one 0.02 s frame
 * per event, and Near compares vectors within 0.001. The tests read positions after fixed runs of
 * simulated time.
 */
using System.Collections.Generic;
using System.Reflection;
using SLua;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MiniGameTests;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// The port scene as the Lua scripts and the player drive it.
public class PortTests
{
    /// <summary>
    /// Handles to the parts of the built scene that the port tests check or drive.
    /// </summary>
    class Port
    {
        public PortSpace space;
        public Camera cam;
        public PortCameraDrag drag;
        public GameObject barman;
    }

    // A fresh start of the game (the camera's saved x is unset), then the port scene.
    static Port PortScene()
    {
        // LastPosition is a private static field of PortCameraDrag, so its value survives from one
        // scene to the next; zeroing it makes this load behave as the first open, which the camera
        // test checks by expecting the anchor x of 28.8 rather than the 20 set below.
        Boot.Start();
        typeof(PortCameraDrag).GetField("LastPosition", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Vector3.zero);
        // The Sailor prefab gets a SkeletonAnimation with an empty data asset, enough for the NPC
        // test to read which animation it plays.
        SkeletonDataAsset data = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        Host.Prefab("Port3D/Sailor", go => go.AddComponent<SkeletonAnimation>().skeletonDataAsset = data);
        // The talk-bubble prefab gets a PortNpcTalk whose txt is a child Text, where the test
        // reads the spoken line back.
        Host.Prefab("Port3D/PortNpcTalk", go => go.AddComponent<PortNpcTalk>().txt = Ui("txt", go.transform, typeof(Text)).GetComponent<Text>());
        Port p = new Port();
        Host.Load(() =>
        {
            Transform root = new GameObject("Port").transform;
            p.space = root.gameObject.AddComponent<PortSpace>();
            p.space.tfRootNpc = new GameObject("npcs").transform;
            // The NPC root is on layer 9; the NPC test expects AddNpc to put new NPCs on that same
            // layer.
            p.space.tfRootNpc.gameObject.layer = 9;
            p.cam = p.space.cameraPort = new GameObject("camera", typeof(Camera)).GetComponent<Camera>();
            p.cam.transform.position = new Vector3(20, 5, -20);
            p.cam.transform.rotation = Quaternion.Euler(15, 0, 0);
            // p.drag and PortSpace.camerDrag are one component, so the tests' checks of
            // drag.enabled see what LookAtNpc and its reset do to it.
            p.drag = p.space.camerDrag = p.cam.gameObject.AddComponent<PortCameraDrag>();
            p.space.tfRootUI = Ui("ui", root).transform;
            p.space.tfRootPeople = new GameObject("people").transform;
            // Barman is a plain object under the people root, not made by AddNpc; GetNpc still
            // finds it by name.
            p.barman = new GameObject("Barman");
            p.barman.transform.SetParent(p.space.tfRootPeople);
        });
        // One frame lets the components' start-up code run before the test looks at anything.
        Host.Step(0.02f);
        return p;
    }

    /// <summary>
    /// Float motion rarely lands exactly, so vectors are compared by distance; the message shows
    /// both values on failure.
    /// </summary>
    static void Near(Vector3 want, Vector3 got) { Assert.True((want - got).magnitude < 1e-3f, want + " vs " + got); }

    // Finger 0 pressed at x, moved by the steps, released unless hold.
    static void Swipe(float x, bool hold, params float[] steps)
    {
        // Steps are relative to the last x, so Swipe(500, true, 20, 50, 50) reports x at 520, 570
        // and 620, and a later manual release must use 620; y stays at 300 throughout.
        Host.Touch(0, new Vector2(x, 300), TouchPhase.Began);
        Host.Step(0.02f);
        foreach (float dx in steps)
        {
            x += dx;
            Host.Touch(0, new Vector2(x, 300), TouchPhase.Moved);
            Host.Step(0.02f);
        }
        // With hold the finger stays down, so the test can read the position before release and
        // end the touch itself.
        if (hold) return;
        Host.Touch(0, new Vector2(x, 300), TouchPhase.Ended);
        Host.Step(0.02f);
    }

    /// <summary>
    /// Goes through the NPC calls in order: add and look up, wander, talk, pause and play, camera
    /// look-at and delete, each stage starting from the state the last one left.
    /// </summary>
    [Fact]
    public void PortNpcsFromLuaWanderTalkAndAreLookedAt()
    {
        Port p = PortScene();
        // A fixed seed makes the walk targets the same on every run, so the set of animations seen
        // below is stable.
        Random.InitState(5);
        Vector3 lo = new Vector3(0, 0, 0), hi = new Vector3(10, 0, 5);
        // The NPC's box runs from lo to hi in x and z; it starts at (5, 0, 2), inside that box.
        GameObject npc = (GameObject)Boot.Call(p.space, "AddNpc", "Port3D", "Sailor", 20, lo, hi, new Vector3(5, 0, 2));
        Assert.Equal(p.space.tfRootNpc, npc.transform.parent);
        Assert.Equal(9, npc.layer);
        Assert.Equal(new Vector3(5, 0, 2), npc.transform.position);
        // GetNpc finds the added NPC by name, finds the Barman placed under the people root too,
        // and gives null for an unknown name.
        Assert.Same(npc, Boot.Call(p.space, "GetNpc", "Sailor"));
        Assert.Same(p.barman, Boot.Call(p.space, "GetNpc", "Barman"));
        Assert.Null(Boot.Call(p.space, "GetNpc", "Nobody"));

        // It faces the camera, then walks to random points in its box and rests between walks.
        Host.Step(0.02f);
        Near(p.cam.transform.forward, npc.transform.forward);
        Assert.Equal("walk", Playing(npc.GetComponent<SkeletonAnimation>().state));
        HashSet<string> seen = new HashSet<string>();
        // 300 frames of 0.05 s give 15 simulated seconds for walks and rests; on every frame the
        // position must stay inside the 0..10 by 0..5 box, within 0.001.
        for (int i = 0; i < 300; i++)
        {
            Host.Step(0.05f);
            Vector3 at = npc.transform.position;
            Assert.True(at.x >= -1e-3f && at.x <= 10.001f && at.z >= -1e-3f && at.z <= 5.001f);
            seen.Add(Playing(npc.GetComponent<SkeletonAnimation>().state));
        }
        // Only walk, stand and stand1 may appear, and walk and stand must both have been seen;
        // stand1 is allowed but not required.
        Assert.Subset(new HashSet<string> { "walk", "stand", "stand1" }, seen);
        Assert.Contains("walk", seen);
        Assert.Contains("stand", seen);

        // A talk bubble under the UI root follows the NPC and goes after its time.
        GameObject bubble = (GameObject)Boot.Call(p.space, "NpcTalk", "Sailor", "你好", 2, new Vector3(0, 2, 0));
        Assert.Equal("你好", bubble.GetComponent<PortNpcTalk>().txt.text);
        Assert.Equal(p.space.tfRootUI, bubble.transform.parent);
        // The bubble was given 2 s: at 1 s it is still up, 2 units above the NPC by the offset
        // passed in; by 2.1 s it is destroyed, which Unity's overloaded == reports as null.
        Host.Run(1f);
        Near(npc.transform.position + new Vector3(0, 2, 0), bubble.transform.position);
        Host.Run(1.1f);
        Assert.True(bubble == null);
        // Talking for an unknown NPC gives null rather than a bubble.
        Assert.Null(Boot.Call(p.space, "NpcTalk", "Nobody", "?", 2, Vector3.zero));

        // Paused it stands still; played it carries on.
        Boot.Call(p.space, "PauseNpc", "Sailor");
        // Position is taken right after PauseNpc; a second later it must not have moved and the
        // animation must be stand.
        Vector3 still = npc.transform.position;
        Host.Run(1f);
        Assert.Equal(still, npc.transform.position);
        Assert.Equal("stand", Playing(npc.GetComponent<SkeletonAnimation>().state));
        Boot.Call(p.space, "PlayNpc", "Sailor");
        // PlayNpc clears IsStop on the NPC's PortNpcIdle.
        Assert.False(npc.GetComponent<PortNpcIdle>().IsStop);

        // Looking at it flies the camera there and stops dragging until the reset.
        Vector3 home = p.cam.transform.position;
        Boot.Call(p.space, "LookAtNpc", "Sailor");
        // The look-at view is the NPC's position plus (-3.5, 7, -13); for an NPC at (5, 0, 2) that
        // is (1.5, 7, -11).
        Vector3 view = npc.transform.position + new Vector3(-3.5f, 7, -13);
        Host.Run(0.6f);
        Near(view, p.cam.transform.position);
        Assert.False(p.drag.enabled);
        // The drag component is disabled while looking, so a swipe must leave the camera at the
        // view, checked again 0.6 s later.
        Swipe(500, false, 20, 100, 100);
        Host.Run(0.6f);
        Near(view, p.cam.transform.position);
        // Resetting flies the camera back to where it was before the look and enables dragging
        // again.
        Boot.Call(p.space, "LookAtNpcReset", "Sailor");
        Host.Run(0.6f);
        Near(home, p.cam.transform.position);
        Assert.True(p.drag.enabled);

        // Deleted, it is gone, and so is a bubble still over it.
        bubble = (GameObject)Boot.Call(p.space, "NpcTalk", "Sailor", "再见", 5, Vector3.up);
        // The 5 s bubble is still up when the NPC is deleted; two frames later both the NPC and
        // its bubble are destroyed and GetNpc no longer finds the name.
        Boot.Call(p.space, "DelNpc", "Sailor");
        Host.Step(0.02f);
        Host.Step(0.02f);
        Assert.True(npc == null && bubble == null);
        Assert.Null(Boot.Call(p.space, "GetNpc", "Sailor"));
    }

    /// <summary>
    /// Checks the port camera's horizontal drag: its first-open position, the pixel-to-unit scale,
    /// coasting after release, the hard bound and spring-back, and that x carries into the next
    /// port scene through the static LastPosition.
    /// </summary>
    [Fact]
    public void PortCameraDragsAlongXWithinBoundsAndKeepsItsPlace()
    {
        Port p = PortScene();
        // The first time the port opens, the camera is at the port anchor.
        Assert.Equal(new Vector3(28.8f, 5, -20), p.cam.transform.position);
        // 50 pixels to the right move it one unit left; the first move only starts the drag.
        Swipe(500, true, 20, 50, 50);
        Assert.Equal(27.8f, p.cam.transform.position.x, 3);
        // The release is at 620, where the held swipe left the finger (500 + 20 + 50 + 50).
        Host.Touch(0, new Vector2(620, 300), TouchPhase.Ended);
        Host.Step(0.02f);
        // After release the camera keeps moving left for a while: a second later x is more than
        // 0.1 below the release x, and after another second it has settled to within 0.001.
        float released = p.cam.transform.position.x;
        Host.Run(1f);
        float coasted = p.cam.transform.position.x;
        Assert.True(coasted < released - 0.1f);
        Host.Run(1f);
        Assert.Equal(coasted, p.cam.transform.position.x, 3);
        // Past the hard bound it stops at 8, and on release it eases back to the dock at 8.6.
        Swipe(500, true, 20, 600, 600);
        Assert.Equal(8f, p.cam.transform.position.x, 3);
        // The finger is at 500 + 20 + 600 + 600 = 1720 when it lifts.
        Host.Touch(0, new Vector2(1720, 300), TouchPhase.Ended);
        Host.Run(0.6f);
        Assert.Equal(8.6f, p.cam.transform.position.x, 3);
        // Only x changes; the scene's y of 5 and z of -20 are kept.
        Assert.Equal(new Vector2(5, -20), new Vector2(p.cam.transform.position.y, p.cam.transform.position.z));
        // The next port scene starts where this one was left.
        Object.Destroy(p.space.gameObject);
        Object.Destroy(p.cam.gameObject);
        // Unity's Object.Destroy is deferred, so a frame passes before the next scene loads.
        Host.Step(0.02f);
        Camera next = null;
        // The new camera again starts at x 20 and LastPosition is not reset; one frame later
        // PortCameraDrag has moved it to the 8.6 left by the last scene.
        Host.Load(() =>
        {
            next = new GameObject("camera", typeof(Camera)).GetComponent<Camera>();
            next.transform.position = new Vector3(20, 5, -20);
            next.gameObject.AddComponent<PortCameraDrag>();
        });
        Host.Step(0.02f);
        Assert.Equal(8.6f, next.transform.position.x, 3);
    }

    /// <summary>
    /// Checks three port helpers: PortInstance publishes its object as a static instance and clears
    /// it on destroy, PortUIFollowTarget and TaskTalkAhpla place and fade UI, and portBillboard
    /// keeps chaining animations.
    /// </summary>
    [Fact]
    public void PortHelpersFollowTheCameraFadeHighAndAnimateTheBillboard()
    {
        // These components need only a fresh world, not a booted game or PortScene.
        World.Reset();
        Camera cam = null;
        RectTransform follower = null;
        TaskTalkAhpla talk = null;
        GameObject board = null;
        Host.Load(() =>
        {
            cam = new GameObject("PortCamera", typeof(Camera)).GetComponent<Camera>();
            cam.gameObject.AddComponent<PortInstance>();
            cam.transform.position = new Vector3(3, 2, -10);
            GameObject canvas = Ui("Canvas", null, typeof(CanvasScaler));
            // A reference resolution of 1136 by 640 has half-size (568, 320), the offset in the
            // follower check below.
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1136, 640);
            follower = (RectTransform)Ui("follow", canvas.transform, typeof(PortUIFollowTarget)).transform;
            talk = Ui("talk", canvas.transform, typeof(CanvasGroup), typeof(TaskTalkAhpla)).GetComponent<TaskTalkAhpla>();
            talk.canvas = talk.GetComponent<CanvasGroup>();
            board = new GameObject("billboard");
            board.AddComponent<SkeletonAnimation>().skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            board.AddComponent<portBillboard>();
        });
        // PortInstance.instance is already the camera's object once Host.Load returns, before any
        // frame has run.
        Assert.Same(cam.gameObject, PortInstance.instance);
        Host.Step(0.02f);
        // The follower's anchored position is the world origin's screen point minus (568, 320),
        // the canvas' half reference size.
        Assert.Equal((Vector2)cam.WorldToScreenPoint(Vector3.zero) - new Vector2(568, 320), follower.anchoredPosition);
        Assert.Equal(1f, talk.canvas.alpha);
        // Moved up to y 401, the talk panel's alpha drops from 1 to 0.7.
        talk.transform.position = new Vector3(0, 401, 0);
        Host.Step(0.02f);
        Assert.Equal(0.7f, talk.canvas.alpha);
        // Each finished clip is followed by work or sleep.
        SkeletonAnimation ske = board.GetComponent<SkeletonAnimation>();
        // The billboard starts on a non-looping sleep; over 300 frames of 0.1 s, work and sleep
        // must both be seen and nothing else.
        ske.state.SetAnimation(0, "sleep", false);
        HashSet<string> seen = new HashSet<string>();
        for (int i = 0; i < 300; i++)
        {
            Host.Step(0.1f);
            seen.Add(Playing(ske.state));
        }
        Assert.Equal(new HashSet<string> { "work", "sleep" }, seen);
        // Destroying the camera's object clears the static instance after a frame.
        Object.Destroy(cam.gameObject);
        Host.Step(0.02f);
        Assert.Null(PortInstance.instance);
    }

    /// <summary>
    /// Checks the sea task indicator and the dialog box inside a built sea map.
    /// </summary>
    [Fact]
    public void TaskIndicatePointsTheShipAndSeaDialogBoxSizesTiltsAndScales()
    {
        BattleMap map = Sea.Build();
        PlayerShip ship = Sea.Ship(Vector3.zero);
        Host.Load(() =>
        {
            GameObject task = new GameObject("task");
            task.transform.position = new Vector3(0, 5);
            // With type 2 the test expects the ship's objIndicate[1] to show.
            task.AddComponent<TaskIndicate>().type = 2;
        });
        Host.Step(0.02f);
        // The task at (0, 5) is straight above the ship at the origin, so the indicator's right
        // axis must point up within 0.01 degrees.
        Assert.True(ship.objIndicate[1].activeSelf);
        Assert.InRange(Vector3.Angle(Vector3.up, ship.objIndicate[1].transform.right), 0f, 0.01f);

        DialogBox say = map.Talk("self", "hello", 2, 0).GetComponent<DialogBox>();
        say.updateScale = true;
        // The size grows with the text: the five characters of hello give 5 * 7 + 30 = 65 wide,
        // and the height is 20 + 14 = 34.
        Assert.Equal(new Vector2(5 * 7 + 30, 20 + 14), say.bg.rectTransform.sizeDelta);
        // With a last Talk argument of 0 the pivot x is 0.73; the effects test passes 1 and gets
        // 0.27.
        Assert.Equal(new Vector2(0.73f, 0), say.bg.rectTransform.pivot);
        // After two zoom stages and a second of frames, with updateScale set, the box tilts 30
        // degrees and scales by its z distance from the camera divided by 50.
        map.CameraZoomIn(2);
        Host.Run(1f);
        Transform cam = map.cameraSea.transform;
        Assert.Equal(30, say.transform.localEulerAngles.x, 1);
        Assert.Equal((say.transform.position.z - cam.position.z) / 50, say.transform.localScale.x, 4);
    }

    /// <summary>
    /// A Lua function calls TalkMore on a talk message; the test checks SetData, following a target
    /// with an offset, the timed lines and self-destruction, then DelayDestroy on a second copy.
    /// </summary>
    [Fact]
    public void TalkMessageFromLuaShowsTimedLinesFollowsAndGoes()
    {
        Boot.Start();
        // The Lua Talk function gives two lines with start times 0 and 3 s and durations 2 and 1
        // s.
        Boot.Lua("function Space3D.Talk(m) m:TalkMore({0, 3}, {'Ahoy', 'Land!'}, {2, 1}) end");
        // The prefab carries FightUIFollowTarget beside UITalkMessage, and the fields the message
        // fills: a bubble with its text, a name and a head image.
        Host.Prefab("UI/TalkMessage", go =>
        {
            UITalkMessage m = go.AddComponent<UITalkMessage>();
            go.AddComponent<FightUIFollowTarget>();
            m.objTxt = Ui("bubble", go.transform);
            m.txt = Ui("txt", m.objTxt.transform, typeof(Text)).GetComponent<Text>();
            m.txtName = Ui("name", go.transform, typeof(Text)).GetComponent<Text>();
            m.imgHead = Ui("head", go.transform, typeof(Image)).GetComponent<Image>();
        });
        UITalkMessage msg = LoadTools.LoadGameObject("UI", "TalkMessage").GetComponent<UITalkMessage>();
        GameObject target = new GameObject("captain");
        target.transform.position = new Vector3(100, 50, 0);
        Host.Step(0.02f);
        // SetData takes a name, an atlas, a sprite name and a colour; the checks find them on
        // txtName, the head image's sprite and the line text's colour.
        Boot.Call(msg, "SetData", "Anne", "AtlasHead", "head_3", Color.red);
        Assert.Equal("Anne", msg.txtName.text);
        Assert.Equal("head_3", msg.imgHead.sprite.name);
        Assert.Equal(Color.red, msg.txt.color);
        // A follow offset of (0, 80, 0) above the target at (100, 50, 0) gives (100, 130, 0).
        Boot.Call(msg, "FollowTarget", target, new Vector3(0, 80, 0));
        // "Ahoy" from 0 s for 2 s, "Land!" from 3 s for 1 s, then the message goes.
        LuaSvr.mainState.getTable("Space3D").invoke("Talk", msg);
        Host.Step(0.05f);
        Assert.True(msg.objTxt.activeSelf);
        Assert.Equal("Ahoy", msg.txt.text);
        Near(new Vector3(100, 130, 0), msg.transform.position);
        target.transform.position = new Vector3(200, 50, 0);
        // At about 2.15 s the first line's 2 s are over and its bubble is hidden, yet the message
        // keeps following the target, now at x 200.
        Host.Run(2.1f, 0.05f);
        Assert.False(msg.objTxt.activeSelf);
        Near(new Vector3(200, 130, 0), msg.transform.position);
        // At about 3.15 s the second line, started at 3 s, is showing.
        Host.Run(1f, 0.05f);
        Assert.True(msg.objTxt.activeSelf);
        Assert.Equal("Land!", msg.txt.text);
        // At about 4.25 s, past the second line's end at 4 s, the whole message has destroyed
        // itself.
        Host.Run(1.1f, 0.05f);
        Assert.True(msg == null);

        UITalkMessage other = LoadTools.LoadGameObject("UI", "TalkMessage").GetComponent<UITalkMessage>();
        // DelayDestroy(1) keeps the object at 0.9 s and has destroyed it by 1.1 s.
        Boot.Call(other, "DelayDestroy", 1f);
        Host.Run(0.9f);
        Assert.False(other == null);
        Host.Run(0.2f);
        Assert.True(other == null);
    }
}
