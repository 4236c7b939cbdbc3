/*
 * Holds Sea, the builder shared by the sea tests, and tests that build the map and place and
 * switch its content. Sea.Build resets the world, registers test prefabs, builds the BattleMap
 * hierarchy inside Host.Load, installs a Lua callback that prints each trigger, and sets the sea
 * data; Ship, Put and Drag then drive the ship and camera a frame at a time. Map is a static that
 * Build sets and the helpers read, so Build must run before Ship, Put or Screen, and each test
 * works on its latest Build.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AI;
using SLua;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The sea scene as the game's scene and prefabs hold it, with a Lua trigger callback that prints
// each BattleMap.Trigger as "type key value genre" (read back with Events()).
static class Sea
{
    /// <summary>
    /// The map of the latest Build, read by Ship, Put and Screen.
    /// </summary>
    public static BattleMap Map;

    public static GameObject Node(string name, GameObject parent = null, params System.Type[] types)
    {
        GameObject go = new GameObject(name, types);
        // SetParent with false keeps the child's local position, rotation and scale as created
        // rather than its world pose.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// A child named name carrying a trigger circle of the given radius, used for ship, camp and
    /// harbour rings.
    /// </summary>
    public static CircleCollider2D Circle(GameObject go, string name, float radius)
    {
        CircleCollider2D c = Node(name, go).AddComponent<CircleCollider2D>();
        c.isTrigger = true;
        c.radius = radius;
        return c;
    }

    static Material Mat() { return new Material(Shader.Find("Standard")); }

    static void Prefabs()
    {
        // These paths get prefabs with no components added.
        foreach (string p in new[] { "Sea/chushengqipao", "Sea/shuihua", "Sea/Shangmao", "BattleMapFloat/rewardBox", "BattleMapFloat/playerRewardBox", "BattleMapFloat/harbourAnchor", "SeaUI/IslandInfo", "Fx/fire" })
            Host.Prefab(p, null);
        Host.Prefab("SeaUI/PlayerShipInfo", go => go.AddComponent<PlayerShipInfo>());
        foreach (string p in new[] { "ShipModel/ship1", "ShipModel/NewPlayerShip" })
            Host.Prefab(p, go => Node("hull", go).AddComponent<MeshRenderer>().sharedMaterial = Mat());
        // The sea ship prefab has a 0.3 body circle and a 1.5 circle, both triggers.
        Host.Prefab("Sea/ship", go =>
        {
            go.AddComponent<Rigidbody2D>();
            Circle(go, "body", 0.3f);
            Circle(go, "circle", 1.5f);
        });
        Host.Prefab("SeaUI/NpcInformation", go =>
        {
            NpcShipInfo info = go.AddComponent<NpcShipInfo>();
            info.obgAlert = Node("alert", go);
            info.animator = go.AddComponent<Animator>();
            info.imgAlert = Node("fill", go).AddComponent<Image>();
            info.imgCircle = Node("flag", go).AddComponent<Image>();
            info.imgStar = Node("star", go).AddComponent<Image>();
        });
        Host.Prefab("Sea/IslandName", go => go.AddComponent<IsLandName>());
        Host.Prefab("Island/isle", go => go.AddComponent<BoxCollider2D>());
        Host.Prefab("BattleMap/BattleMapTriggerCircle", go => { go.AddComponent<BattleMapTriggerCircle>(); go.AddComponent<CircleCollider2D>().isTrigger = true; });
        Host.Prefab("Sea/current", go => go.AddComponent<OceanCurrent>());
        Host.Prefab("Port/haven", go => { go.AddComponent<Haven>().effect = Node("effect", go); go.AddComponent<CircleCollider2D>().isTrigger = true; });
        Host.Prefab("Camp/node", go =>
        {
            CampNode n = go.AddComponent<CampNode>();
            n.smallCircle = Circle(go, "small", 1f);
            n.bigCircle = Circle(go, "big", 3f);
            // Two site transforms; PlaceContent checks that AddCampNode puts site[1] at the point
            // given for it.
            n.site = new[] { Node("site0", go).transform, Node("site1", go).transform };
        });
        Host.Prefab("Camp/harbour", go =>
        {
            Harbour n = go.AddComponent<Harbour>();
            n.smallCircle = Circle(go, "small", 1f);
            n.bigCircle = Circle(go, "big", 3f);
        });
        Host.Prefab("SeaUI/DialogBox", go =>
        {
            DialogBox box = go.AddComponent<DialogBox>();
            box.texContent = Node("text", go).AddComponent<Text>();
            box.bg = Node("bg", go).AddComponent<Image>();
        });
        Host.Prefab("BattleMap/UIBattlemapSlider", go => go.AddComponent<BattlemapSlider>().imgSlider = go.AddComponent<Image>());
        Float<TreasureTrove>("Float/box");
        // The camp float has a 0.3 body collider and a big trigger circle of 2, the one
        // SwDesigneeTrigger switches.
        Host.Prefab("Float/camp", go =>
        {
            go.AddComponent<CircleCollider2D>().radius = 0.3f;
            go.AddComponent<CampInformation>().bigCircleCollider2D = Circle(go, "big", 2);
        });
    }

    // A float prefab: the flotage kind on an object with its trigger circle.
    public static void Float<T>(string path, float radius = 0.5f) where T : Flotage
    {
        // The radius defaults to 0.5; the tornado and alga tests pass 2.5 and 1.
        Host.Prefab(path, go => { go.AddComponent<T>(); go.AddComponent<CircleCollider2D>().radius = radius; });
    }

    // The sea map in a fresh world (or in this one, for a booted game), with its sea data set; rock
    // puts an island at the origin first, into the sea's grid.
    public static BattleMap Build(bool reset = true, bool rock = false)
    {
        // With reset false the current world and the main Lua state are kept, for a game already
        // booted.
        if (reset) World.Reset();
        Prefabs();
        BattleMap map = null;
        Host.Load(() =>
        {
            GameObject root = Node("BattleMap");
            map = root.AddComponent<BattleMap>();
            map.rootMonster = Node("monsters", root).transform;
            map.rootIsland = Node("islands", root).transform;
            map.rootTrigger = Node("triggers", root).transform;
            map.rootObject = Node("objects", root).transform;
            map.rootUI = Node("ui", root).transform;
            map.objDragBeacon = Node("beacon", root);
            map.tfFowRender = Node("fow", root).transform;
            map.light = Node("light", root).AddComponent<Light>();
            GameObject bounds = Node("bounds", root);
            map.bounds = bounds.transform;
            // Edges are made for types 4, 1, 3, 2 with IDs edge4, edge1, edge3, edge2, and even
            // indices are turned 90 degrees; edge0 is the bounds' first child, which BuildTheSea
            // finds at (16, -0.5), and its ID edge4 is the one in the edge events.
            int[] edgeType = { 4, 1, 3, 2 };
            for (int i = 0; i < 4; i++)
            {
                GameObject e = Node("edge" + i, bounds);
                e.transform.localEulerAngles = new Vector3(0, 0, i % 2 == 0 ? 90 : 0);
                Node("line" + i, bounds).AddComponent<MeshRenderer>().sharedMaterial = Mat();
                e.AddComponent<BoxCollider2D>().isTrigger = true;
                Edge edge = e.AddComponent<Edge>();
                edge.type = edgeType[i];
                edge.ID = "edge" + edgeType[i];
            }
            // Eight side sprites follow the edges and lines under bounds.
            for (int i = 0; i < 8; i++) Node("side" + i, bounds).AddComponent<SpriteRenderer>();

            GameObject ship = Node("PlayerShip", root);
            ship.AddComponent<Rigidbody2D>();
            PlayerShip ps = ship.AddComponent<PlayerShip>();
            // The component starts disabled; the ship itself is made later through CreatPlayerShip
            // in Sea.Ship.
            ps.enabled = false;
            ps.shipMove = ship.AddComponent<ShipMove>();
            ps.shipDrag = ship.AddComponent<BattleMapPlayerShipDrag>();
            ps.shipBox = ship.AddComponent<CircleCollider2D>();
            ps.shipBox.radius = 0.3f;
            ps.dragCircle = Node("dragCircle", ship);
            ps.noRateNode = Node("noRate", ship).transform;
            // objIndicate is written by index, so PlayerShip must already hold an array of at
            // least four.
            for (int i = 0; i < 4; i++) ps.objIndicate[i] = Node("indicate" + i, ship);
            ps.objTop = Node("top", root).transform;
            ps.objButtom = Node("bottom", root).transform;
            ps.objLeft = Node("left", root).transform;
            ps.objRight = Node("right", root).transform;
            map.playerShip = ps;

            GameObject cam = Node("SeaCamera", root);
            // The MainCamera tag makes this camera Camera.main.
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            map.cameraSea = cam.AddComponent<Camera>();
            BattleMapCameraDrag drag = cam.AddComponent<BattleMapCameraDrag>();
            // The drag zooms between z -10 and -6; the camera tests' zoom expectations use both.
            drag.zDepth = drag.minzDepth = -10;
            drag.maxzDepth = -6;
            drag.minFieldView = 30;
            drag.scale = new Vector2(0.02f, 0.02f);
            map.cameraDrag = drag;

            // The sea quad; its collider (on "Ignore Raycast", out of the game's own 2D queries)
            // is what a camera drag starts on.
            GameObject sea = Node("sea", root);
            sea.transform.position = Vector3.forward;
            sea.AddComponent<MeshRenderer>().sharedMaterial = Mat();
            sea.AddComponent<BoxCollider2D>();
            sea.layer = 2;
            map.sea = sea.transform;
            drag.viewTarget = sea;
        });
        // A fresh Lua state when resetting; otherwise the booted game's main state gets the
        // callback.
        LuaState lua = reset ? new LuaState() : LuaState.main;
        // Lua's print joins its arguments with tabs, so each trigger logs as T, type, key, value
        // and genre separated by tabs, the form Events parses.
        lua.doBuffer(Encoding.UTF8.GetBytes("function OnSea(t, k, v, g) print('T', t, k, v, g) end"), "sea");
        map.SetTriggerCallback(lua.getFunction("OnSea"));
        Map = map;
        if (rock) Host.Load(() => Node("rock").AddComponent<BoxCollider2D>().tag = "Island");
        // Sea size 3000 by 2000 and colour (0.1, 0.3, 0.5, 1); BuildTheSea checks the resulting
        // 200 by 150 grid, a sea quad scaled to 36 by 26 and a fog world size of 36.
        map.SetSeaData(3000, 2000, 0.1f, 0.3f, 0.5f, 1f);
        return map;
    }

    public static PlayerShip Ship(Vector3 pos, string model = "ship1")
    {
        // The ship is made from ShipModel/model at pos; after one frame Map.playerShip is
        // returned.
        Map.CreatPlayerShip("ShipModel", model, pos, 2f, false);
        Host.Step(0.02f);
        return Map.playerShip;
    }

    public static List<string> Events()
    {
        // A log line T\t11\tbox1\tX\t0 becomes 11 box1 X 0.
        return Host.Logs.Where(l => l.StartsWith("T\t")).Select(l => l.Substring(2).Replace('\t', ' ')).ToList();
    }

    // The events as "type key genre" (the value, a soleID, left out where it is generated).
    public static string[] Kinds() { return Events().Select(e => { string[] p = e.Split(' '); return p[0] + " " + p[1] + " " + p[3]; }).ToArray(); }

    // The player's ship set down at (x, y), and a frame.
    public static void Put(float x, float y) { Map.SetPlayerShipPosition(new Vector3(x, y), false); Host.Step(0.02f); }

    // One finger: down at a, moved to each point in turn, lifted at the last; a frame each.
    public static void Drag(params Vector2[] points)
    {
        // The first point begins the touch and the rest move it, a frame each; the lift reuses the
        // last point, so at least one point must be given or points[points.Length - 1] fails.
        for (int i = 0; i < points.Length; i++)
        {
            Host.Touch(0, points[i], i == 0 ? TouchPhase.Began : TouchPhase.Moved);
            Host.Step(0.02f);
        }
        Host.Touch(0, points[points.Length - 1], TouchPhase.Ended);
        Host.Step(0.02f);
    }

    /// <summary>
    /// Screen coordinates of a world point through the sea camera, used to build drags.
    /// </summary>
    public static Vector2 Screen(Vector3 world) { return Map.cameraSea.WorldToScreenPoint(world); }
}

public class SeaMapTests
{
    /// <summary>
    /// Builds the sea with a rock at the origin and checks the grid, the quad, the bounds, the
    /// camera clamp, the fog and pausing.
    /// </summary>
    [Fact]
    public void BuildTheSea()
    {
        BattleMap map = Sea.Build(rock: true);
        GridManager grid = GridManager.GetInstance();
        Assert.Equal(new[] { 200, 150 }, new[] { grid.ways.GetLength(0), grid.ways.GetLength(1) });
        MazePoint rock = grid.PosToMazePoint(Vector3.zero);
        // The rock's own cell is blocked while the cell five to its right is free.
        Assert.False(grid.CanMove(rock.x, rock.y));
        Assert.True(grid.CanMove(rock.x + 5, rock.y));
        Assert.Equal(new Vector3(36, 26, 1), map.sea.localScale);
        Assert.Equal(new Color(0.1f, 0.3f, 0.5f, 1f), map.sea.GetComponent<MeshRenderer>().material.color);
        Assert.Equal(new Vector2(16, -0.5f), (Vector2)map.bounds.GetChild(0).position);
        Assert.Equal(36, FOWSystem.instance.worldSize);
        // The camera stops where the view reaches the drag area's edge.
        Vector3 corner = map.cameraDrag.GetClampVector(100, 100);
        Assert.InRange(corner.x, 7.5f, 8f);
        Assert.InRange(corner.y, 7f, 7.5f);

        GameObject render = null;
        Host.Load(() => render = Sea.Node("fog").AddComponent<BattleMapFogSystem>().objFOWRender = Sea.Node("fogRender", null, typeof(FOWRender)));
        Sea.Ship(new Vector3(3, 2, 0), "ship1");
        map.AddPath("m1", new[] { new Vector3(-8, 2), new Vector3(-9, 2), new Vector3(-10, 2) });
        // A monster to the west, on a path starting at x -8.
        Monster far = map.AddMonster("far", "farSole", "m1", 0, false, 0, Vector3.zero, 0, "ship1", 0);
        map.SetWeather(0.5f, "");
        map.CreatWarFog(0.5f);
        // With fog on, (7, 0, 2) is visible from the ship at (3, 2) and (9, 0, 2) is not.
        Assert.True(FOWSystem.instance.enableSystem && FOWSystem.instance.enableFog2 && FOWSystem.instance.enableFog);
        Assert.True(FOWSystem.instance.IsVisible(new Vector3(7, 0, 2)));
        Assert.False(FOWSystem.instance.IsVisible(new Vector3(9, 0, 2)));
        Host.Run(0.5f);
        Assert.True(render.GetComponent<FOWRender>().isActive);
        // The far monster's info is hidden, alpha 0, while the ship is at (3, 2); set down at (-5,
        // 2) near it, half a second later its alpha is 1.
        Assert.Equal(0, far.shipInfo.GetComponent<CanvasGroup>().alpha);
        map.SetPlayerShipPosition(new Vector3(-5, 2), false);
        Host.Run(0.5f);
        Assert.Equal(1, far.shipInfo.GetComponent<CanvasGroup>().alpha);

        Host.Run(1f);
        float t = map.SeaTime;
        // SetSeaPause(true) freezes SeaTime over a second of frames.
        map.SetSeaPause(true);
        Host.Run(1f);
        Assert.Equal(t, map.SeaTime);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// Four points and three segments, shared by the current tests.
    /// </summary>
    static readonly Vector3[] Route = { new Vector3(-6, -3), new Vector3(-2, 3), new Vector3(3, 3), new Vector3(7, -2) };

    /// <summary>
    /// Places an island, a haven, a camp node, a harbour, a current, a trigger, floats and a
    /// slider, then the mew and the wave, and checks how each is laid out.
    /// </summary>
    [Fact]
    public void PlaceContent()
    {
        BattleMap map = Sea.Build();
        Host.Prefab("Sea/mew", null);
        Host.Prefab("Sea/wave", go =>
        {
            go.transform.position = new Vector3(3, 3);
            go.AddComponent<Wave>();
            Spine.Unity.SkeletonAnimation anim = Sea.Node("anim", go).AddComponent<Spine.Unity.SkeletonAnimation>();
            anim.skeletonDataAsset = ScriptableObject.CreateInstance<Spine.Unity.SkeletonDataAsset>();
            anim.AnimationName = "wave";
        });
        Sea.Ship(Vector3.zero);

        // Scale arguments 2 and 3 become local scale (2, 3, 1); the island gets the MapIsland
        // layer, the Island tag and one name label under rootUI.
        map.AddIsland("Island", "isle", "isle1", "Rock", new Vector3(5, 5), new Vector3(0, 1), 2, 3, 30, false);
        Transform isle = map.rootIsland.GetChild(0);
        Assert.Equal(new Vector3(2, 3, 1), isle.localScale);
        Assert.Equal(LayerMask.NameToLayer("MapIsland"), isle.gameObject.layer);
        Assert.Equal("Island", isle.tag);
        Assert.Single(map.rootUI.GetComponentsInChildren<IsLandName>());

        map.AddSeaPort("Port", "haven", "port1", new Vector3(-5, 5), false, 3);
        // The camp node's last radius 4 becomes its big circle and the small circle is 2; its
        // sites are put at the given points.
        CampNode node = map.AddCampNode("Camp", "node", "camp1", "campSole", new Vector3(-8, -5), 30, 4, new[] { new Vector3(-9, -6), new Vector3(-7, -6) });
        Assert.Equal(new[] { 2f, 4f }, new[] { node.smallCircle.radius, node.bigCircle.radius });
        Assert.Equal(new Vector3(-7, -6), node.site[1].position);
        // Likewise the harbour's last radius 5 gives circles of 2 and 5.
        Harbour harbour = map.AddHarbour("Camp", "harbour", "h1", "hSole", new Vector3(8, -5), 0, 5);
        Assert.Equal(new[] { 2f, 5f }, new[] { harbour.smallCircle.radius, harbour.bigCircle.radius });
        // LoadIsland adds an island as the last child, turned 45 degrees about z.
        map.LoadIsland("Island", "isle", new Vector3(1, 8), 45);
        Assert.Equal(45, map.rootIsland.GetChild(map.rootIsland.childCount - 1).localEulerAngles.z, 3);

        map.AddPath("paths1", Route);
        // The current along the four-point, three-segment route holds 31 path points and three box
        // colliders.
        map.AddOceanCurrent("Sea", "current", "paths1", false);
        OceanCurrent current = map.GetOceanCurrent("paths1");
        Assert.Equal(31, current.pathPoints.Count);
        Assert.Equal(3, current.GetComponentsInChildren<BoxCollider2D>().Length);

        // The trigger gets radius 2 from its second argument.
        map.AddTriggerCricle("trig1", 2, new Vector3(0, -6, 3), false);
        Assert.Equal(2, map.rootTrigger.GetComponentInChildren<BattleMapTriggerCircle>().GetComponent<CircleCollider2D>().radius);

        // A fixed float of type 9 and a random one of type 10 follow in child order; the random
        // one lands within x -15..15.
        map.AddFlotage("Float", "box", "box1", "boxSole", 9, new Vector3(3, -6), false);
        map.AddRandomFlotage("Float", "box", "box2", "boxSole2", 10);
        Flotage[] floats = map.rootTrigger.GetComponentsInChildren<Flotage>();
        Assert.Equal(new[] { 9, 10 }, floats.Select(f => f.type));
        Assert.Equal(new Vector3(3, -6), floats[0].transform.position);
        Assert.InRange(floats[1].transform.position.x, -15, 15);
        // The box's slider, made with 0.2 and 0.5, is 0.9 to 0.96 full after 1.5 s; an unknown
        // soleID gives null.
        BattlemapSlider slider = map.AddFlotageSlider("boxSole", 0.2f, 0.5f);
        Assert.Null(map.AddFlotageSlider("nobody", 0, 0));

        // The mew and the wave go under rootIsland; after 1.5 s the mew has moved.
        map.CreatSeaMew("Sea", "mew");
        map.CreatWave("Sea", "wave");
        Transform mew = map.rootIsland.Find("mew(Clone)");
        Vector3 mewStart = mew.position;
        Host.Run(1.5f);
        Assert.InRange(slider.imgSlider.fillAmount, 0.9f, 0.96f);
        Assert.NotEqual(mewStart, mew.position);
        // The wave jumps elsewhere in view each time its animation completes.
        Assert.NotEqual(new Vector3(3, 3), map.rootIsland.Find("wave(Clone)").position);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// Switches an island, a trigger, a current and a float off and on by key, toggles the camp
    /// float's big circle, and points out the haven.
    /// </summary>
    [Fact]
    public void SwitchesAndTheHaven()
    {
        BattleMap map = Sea.Build();
        Sea.Ship(Vector3.zero);
        map.AddIsland("Island", "isle", "isle1", "", new Vector3(5, 5), Vector3.zero, 1, 1, 0, false);
        map.AddTriggerCricle("trig1", 1, new Vector3(-5, 5), false);
        map.AddPath("paths1", Route);
        map.AddOceanCurrent("Sea", "current", "paths1", false);
        map.AddFlotage("Float", "box", "box1", "boxSole", 0, new Vector3(3, -6), false);
        map.AddFlotage("Float", "camp", "c1", "campSole", (int)FloatType.FloatCamp, new Vector3(-3, -6), false);
        map.AddSeaPort("Port", "haven", "port1", new Vector3(-5, -5), false, 3);
        Host.Step(0.02f);
        GameObject[] objs = { map.rootIsland.GetChild(0).gameObject, map.rootTrigger.GetComponentInChildren<BattleMapTriggerCircle>().gameObject,
            map.GetOceanCurrent("paths1").gameObject, map.rootTrigger.GetComponentInChildren<TreasureTrove>().gameObject };
        // The Sw calls take the show flag first, then the key; the objects gathered above go
        // inactive and then active again.
        map.SwIsland(false, "isle1");
        map.SwTriggers(false, "trig1");
        map.SwOceanCurrent(false, "paths1");
        map.SwFloat(false, "boxSole");
        Assert.All(objs, o => Assert.False(o.activeSelf));
        map.SwIsland(true, "isle1");
        map.SwTriggers(true, "trig1");
        map.SwOceanCurrent(true, "paths1");
        map.SwFloat(true, "boxSole");
        Assert.All(objs, o => Assert.True(o.activeSelf));

        CampInformation camp = map.rootTrigger.GetComponentInChildren<CampInformation>();
        // SwDesigneeTrigger on the camp's soleID enables or disables its big circle collider.
        map.SwDesigneeTrigger("campSole", "", false);
        Assert.False(camp.bigCircleCollider2D.enabled);
        map.SwDesigneeTrigger("campSole", "", true);
        Assert.True(camp.bigCircleCollider2D.enabled);

        int revealers = FOWSystem.instance.revealers.Count;
        // SetHavenIndex adds one fog revealer and shows the haven's effect.
        map.SetHavenIndex("port1");
        Assert.Equal(revealers + 1, FOWSystem.instance.revealers.Count);
        Assert.True(map.rootIsland.GetComponentInChildren<Haven>().effect.activeSelf);
        Assert.Empty(Host.Exceptions);
    }
}
