/*
 * Runs a sea battle map. Awake puts the component in a static instance and builds one manager for
 * each kind of map object: islands, sea paths, monsters, ocean currents, trigger areas, floating
 * objects, effects and offline players. Each manager is parented to a scene root transform. The
 * public methods, which SLua exposes unless they are marked DoNotToLua, load prefabs through
 * LoadTools and hand them to those managers. Later calls find units again by a sole ID string,
 * usually trying monsters first, then offline players, then traders. SetSeaData sizes the sea,
 * grid, fog of war, borders and camera limits, and AddPath must fill the path manager before
 * path-based spawning. Update advances a pausable sea clock that fires delayed callbacks, and a
 * pvp region keeps its own dictionaries of pvp ships, which InitPvp creates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AI;
using DG.Tweening;
using SLua;

[CustomLuaClassAttribute]
public class BattleMap : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so the last BattleMap to wake is the one other code reaches. SetMonsterPursue
    /// also reads the player ship through it.
    /// </summary>
    public static BattleMap instance;
    /// <summary>
    /// Each manager is created once in Awake with the root transform it parents its objects under.
    /// The methods below find units again through these managers by ID or sole ID.
    /// </summary>
    BattleMapIslandMgr _mgrIsland;
    BattleMapSeaPathsMgr _mgrSeaPath;
    BattleMapMonsterMgr _mgrMonster;
    OceanCurrentMgr _mgrOceanCurrent;
    BattleMapTriggerAreaMgr _mgrTriggerArea;
    /// <summary>
    /// Public, unlike the other managers, so code outside this class can reach the floating objects
    /// directly.
    /// </summary>
    public BattleMapFlotageMgr _mgrFlotage;
    BattleMapEffectMgr _mgrEffect;
    BattleOfflinePlayerMgr _mgrOfflinePlayer;

    /// <summary>
    /// Parent for monsters, offline players and pvp ships.
    /// </summary>
    [DoNotToLua]
    public Transform rootMonster;
    [DoNotToLua]
    public Transform rootIsland;
    /// <summary>
    /// Children of this transform supply the border renderers and colliders gathered in Awake.
    /// SetSeaData places them by their index in that order.
    /// </summary>
    [DoNotToLua]
    public Transform bounds;
    /// <summary>
    /// Must carry a MeshRenderer; Awake takes its material for the water colour, and SetSeaData
    /// scales this transform to the padded sea size.
    /// </summary>
    [DoNotToLua]
    public Transform sea;
    /// <summary>
    /// Weather particles are parented to this camera, and SetCameraVisible and PvpStartControl
    /// register or remove it as an EasyTouch camera.
    /// </summary>
    public Camera cameraSea;
    [DoNotToLua]
    public Transform rootUI;
    [DoNotToLua]
    public Transform rootTrigger;
    [DoNotToLua]
    public Transform rootObject;
    [DoNotToLua]
    public GameObject objDragBeacon;  // 拖动目标点目标

    [DoNotToLua]
    public Shader effectShader;

    /// <summary>
    /// SetSeaData indexes boundsBox with the same indices as boundsMR and reads boundsSR slots 0 to
    /// 7. The bounds hierarchy therefore needs at least as many colliders as mesh renderers, and at
    /// least eight sprite renderers: four edge strips followed by four corners.
    /// </summary>
    MeshRenderer[] boundsMR;
    SpriteRenderer[] boundsSR;
    BoxCollider2D[] boundsBox;

    /// <summary>
    /// Reading Renderer.material gives the sea its own material instance, so the colour SetSeaData
    /// writes affects only this sea renderer.
    /// </summary>
    Material waterMat;
    /// <summary>
    /// Sea clock summed from Time.deltaTime in Update. It stops while SetSeaPause holds the map
    /// paused, so it can lag behind Unity's own time.
    /// </summary>
    public float SeaTime
    {
        get { return seaTime; }
    }

    [DoNotToLua]
    public BattleMapCameraDrag cameraDrag;
    public PlayerShip playerShip;

    /// <summary>
    /// Relies on every root transform, the sea, the bounds and the drag beacon being assigned in
    /// the inspector before the scene starts.
    /// </summary>
    void Awake()
    {
        instance = this;
        _mgrIsland = new BattleMapIslandMgr(rootIsland);
        _mgrSeaPath = new BattleMapSeaPathsMgr();
        _mgrOceanCurrent = new OceanCurrentMgr(rootTrigger);
        _mgrTriggerArea = new BattleMapTriggerAreaMgr(rootTrigger);
        _mgrFlotage = new BattleMapFlotageMgr(rootTrigger);
        _mgrEffect = new BattleMapEffectMgr(rootTrigger);
        _mgrMonster = new BattleMapMonsterMgr(rootMonster);
        _mgrOfflinePlayer = new BattleOfflinePlayerMgr(rootMonster);
        waterMat = sea.GetComponent<MeshRenderer>().material;
        boundsMR = bounds.GetComponentsInChildren<MeshRenderer>();
        boundsSR = bounds.GetComponentsInChildren<SpriteRenderer>();
        boundsBox = bounds.GetComponentsInChildren<BoxCollider2D>();

        // Vector3.one times int.MaxValue puts the beacon about 2.1e9 units out on every axis, far
        // from any sea, until a pvp player takes it over.
        objDragBeacon.transform.position = Vector3.one * 0x7fffffff;
    }

    /// <summary>
    /// Lua function registered through SetTriggerCallback. It stays null until then, and Trigger
    /// does nothing while it is null.
    /// </summary>
    LuaFunction _triggerCallback;

    public void SetTriggerCallback(LuaFunction triggerCallback)
    {
        _triggerCallback = triggerCallback;
    }

    /// <summary>
    /// Forwards type, key, value and genre to the Lua callback in that order; genre is -1 unless
    /// the caller gives one.
    /// </summary>
    public void Trigger(int type, string key, string value, int genre = -1)
    {
        if (_triggerCallback != null)
        {
            _triggerCallback.call(type, key, value, genre);
        }

    }
    /// <summary>
    /// Reports a type 1 trigger carrying the monster's ID and sole ID with genre 0. A sole ID that
    /// matches no monster sends nothing.
    /// </summary>
    public void CreatFight(string soleID)
    {
        Monster m = _mgrMonster.GetMonsterFromSoleID(soleID);
        if (m != null)
        {
            Trigger(1, m.ID, m.soleID, 0);
        }
    }

    /// <summary>
    /// Water colour kept from SetSeaData so AddOceanCurrent can tint currents the same way. Before
    /// SetSeaData runs, these fields still hold their defaults.
    /// </summary>
    float R;
    float G;
    float B;
    float A;
    /// <summary>
    /// Sea size in world units, from the pixel sizes divided by 100 with integer division; for
    /// example, 2050 pixels gives 20.
    /// </summary>
    public int seaWith;
    public int seaHeight;
    [DoNotToLua]
    public int camp;
    /// <summary>
    /// Takes the sea size in pixels and the water colour. For seaW 2000 and seaH 1200 this gives a
    /// 20 by 12 sea, a 26 by 18 padded sea quad, a 26-unit fog texture and a drag rect of (-13, -9,
    /// 26, 18). Call it before spawning anything that relies on the grid, and before
    /// AddOceanCurrent.
    /// </summary>
    public void SetSeaData(int seaW, int seaH, float r, float g, float b, float a)
    {
        R = r;
        G = g;
        B = b;
        A = a;
        cameraDrag.minOrthographicSize = 2;
        // Caps the zoom so the view never shows more than the sea. At 1920 by 1080 with the sizes
        // above, 10 × 0.5625 = 5.625 against 6 gives 5.625. At that size the view is 2 × 5.625 ×
        // 16/9 = 20 units wide, exactly the sea width.
        cameraDrag.maxOrthographicSize = Mathf.Min(seaW / 200f / Screen.width * Screen.height, seaH / 200f);
        seaWith = seaW / 100;
        seaHeight = seaH / 100;
        // Margin of 3 world units added on each side for the sea quad, fog size, drag area and
        // outer border strips.
        float offset = 3;

        // Gives the grid (seaWith + 10) * 5 by (seaHeight + 10) * 5 with 0.2 sizes, which is 150
        // by 110 for a 20 by 12 sea: five 0.2-unit cells per world unit over a span 10 units
        // larger than the sea. CreatMapGrid is called only after the size is set.
        GridManager.GetInstance().SetLineCol((seaWith + 10) * 5, (seaHeight + 10) * 5, 0.2f, 0.2f);
        GridManager.GetInstance().CreatMapGrid();
        sea.transform.localScale = new Vector3(seaWith + 2f * offset, seaHeight + 2f * offset, 1);
        waterMat.SetColor("_Color", new Color(r, g, b, a));


        // The fog system takes one size, so the larger padded side is used and rounded up; a 26 by
        // 18 padded sea gives 26.
        int size = Mathf.CeilToInt(Mathf.Max(seaWith + 2f * offset, seaHeight + 2f * offset));
        tfFowRender.localScale = new Vector3(size, size, 1);
        FOWSystem.instance.SetSize(size);

        // Indices 0 to 3 give angles 0, 90, 180 and 270 degrees, so cos and sin place the borders
        // right, top, left and bottom of the sea, one unit outside its edge.
        for (int i = 0; i < boundsMR.Length; ++i)
        {
            float cosV = Mathf.Cos(i * 90 * Mathf.Deg2Rad);
            float sinV = Mathf.Sin(i * 90 * Mathf.Deg2Rad);
            // The collider sits half a unit along the edge from the line mesh. For i = 0 and a
            // 20-wide sea it lands at (11, -0.5); for i = 1 it lands at (0.5, (seaHeight + 2) /
            // 2).
            boundsBox[i].transform.position = new Vector2((seaWith + 2) * 0.5f * cosV + sinV * 0.5f, (seaHeight + 2) * 0.5f * sinV - cosV * 0.5f);
            // i % 2 picks the length: even indices, the right and left sides, get seaHeight + 3,
            // and odd indices, the top and bottom, get seaWith + 3. Thickness is 2.
            boundsBox[i].transform.localScale = new Vector3(i % 2 * (seaWith + 3) + (i + 1) % 2 * (seaHeight + 3), 2, 1);

            boundsMR[i].transform.position = new Vector2((seaWith + 2) * 0.5f * cosV, (seaHeight + 2) * 0.5f * sinV);
            // Same edge positions without the half-unit shift, length seaHeight + 2 or seaWith +
            // 2, and a thin 0.05 thickness.
            boundsMR[i].transform.localScale = new Vector3(i % 2 * (seaWith + 2) + (i + 1) % 2 * (seaHeight + 2), 0.05f, 1);
            // Repeats the texture length × 2 / 0.32 times along x, so it keeps a fixed spacing; a
            // 22-unit edge gives 137.5 repeats.
            boundsMR[i].material.SetTextureScale("_MainTex", new Vector2(boundsMR[i].transform.localScale.x * 2 / 0.32f, 1));
        }
        // The drag rect is centred on the origin and covers the padded sea. SetMinMaxPos is called
        // only after both the drag area and the new maximum orthographic size are in place.
        cameraDrag.SetDragArea(new Rect(-(seaWith + 2f * offset) * 0.5f, -(seaHeight + 2f * offset) * 0.5f, seaWith + 2f * offset, seaHeight + 2f * offset));
        cameraDrag.SetMinMaxPos();
        // Outer strips 0 to 3 sit on the edges of the padded area, at (±13, 0) and (0, ±9) in the
        // example. They are offset units thick and as long as the matching sea side.
        for (int i = 0; i < 4; ++i)
        {
            float cosV = Mathf.Cos(i * 90 * Mathf.Deg2Rad);
            float sinV = Mathf.Sin(i * 90 * Mathf.Deg2Rad);
            boundsSR[i].transform.position = new Vector2((seaWith + 2f * offset) * 0.5f * cosV, (seaHeight + 2f * offset) * 0.5f * sinV);
            boundsSR[i].transform.localScale = new Vector3(i % 2 * seaWith + (i + 1) % 2 * seaHeight, offset, 1);
        }


        // Angles 45 + i × 90 for i 4 to 7 reduce to 45, 135, 225 and 315 degrees. Multiplying cos
        // and sin by √2 turns them into ±1, so these four sprites land on the padded corners (±13,
        // ±9).
        for (int i = 4; i < 8; ++i)
        {
            float sqrt2 = Mathf.Sqrt(2);
            float cosV = Mathf.Cos((45 + i * 90) * Mathf.Deg2Rad) * sqrt2;
            float sinV = Mathf.Sin((45 + i * 90) * Mathf.Deg2Rad) * sqrt2;
            boundsSR[i].transform.position = new Vector2((seaWith + 2f * offset) * 0.5f * cosV, (seaHeight + 2f * offset) * 0.5f * sinV);
        }

    }
    /// <summary>
    /// Fog of war is switched on only when the view size is smaller than the sea width; otherwise
    /// the fog settings are left as they are. The player's view size is set either way. An empty
    /// effect name loads nothing; any other name is loaded as a child of the sea camera.
    /// </summary>
    public void SetWeather(float viewSize, string particleEffect)
    {
        if (viewSize < seaWith)
        {
            FOWSystem.instance.enableSystem = true;
            FOWSystem.instance.enableRender = true;
            FOWSystem.instance.enableFog2 = true;
        }
        playerShip.viewSize = viewSize;
        if (particleEffect != string.Empty)
        {
            LoadTools.LoadGameObject("BattleMapFloat", particleEffect, cameraSea.gameObject);

        }
    }
    /// <summary>
    /// Loads a decorative object under rootIsland and gives it a ShipMove with ten random
    /// waypoints, a closed loop, random loop order and a speed between 0.3 and 1.0.
    /// </summary>
    public void CreatSeaMew(string objMoudule, string objName)
    {

        GameObject seaMew = LoadTools.LoadGameObject(objMoudule, objName);
        seaMew.transform.parent = rootIsland;
        // The int overload of Random.Range is used for x and y, so coordinates are whole numbers
        // from -seaWith to seaWith - 1. That is up to twice the sea's half extent. z is a float
        // between -3 and -0.1.
        seaMew.transform.position = new Vector3(UnityEngine.Random.Range(-seaWith, seaWith), UnityEngine.Random.Range(-seaHeight, seaHeight), UnityEngine.Random.Range(-0.1f, -3f));
        ShipMove move = seaMew.AddComponent<ShipMove>();
        move.loopType = ShipMove.LoopType.random;
        move.closeLoop = true;
        move.speed = UnityEngine.Random.Range(0.3f, 1.0f);
        Vector3[] ways = new Vector3[10];
        for (int i = 0; i < 10; ++i)
        {
            ways[i] = new Vector3(UnityEngine.Random.Range(-seaWith, seaWith), UnityEngine.Random.Range(-seaHeight, seaHeight), UnityEngine.Random.Range(-0.1f, -3f));
        }
        move.SetPath(ways);
    }
    public void CreatWave(string objMoudule, string objName)
    {
        LoadTools.LoadGameObject(objMoudule, objName, rootIsland.gameObject);

    }
    /// <summary>
    /// Same threshold as SetWeather, but it turns on the first fog layer instead of the second.
    /// </summary>
    public void CreatWarFog(float viewSize)
    {
        if (viewSize < seaWith)
        {
            FOWSystem.instance.enableSystem = true;
            FOWSystem.instance.enableRender = true;
            FOWSystem.instance.enableFog = true;
        }
        playerShip.viewSize = viewSize;
    }
    /// <summary>
    /// Needs at least one registered player path. The first call picks a random start index; each
    /// later call takes the next name round-robin. With three names and a start of 1, ships get
    /// paths 1, 2, 0, 1 and so on. Returns null when there are no paths or the model fails to load.
    /// </summary>
    public OffLinePlayer AddOffLinePlayer(string id, string soleId, float speed, string modeName, int attitude)
    {
        if (_mgrSeaPath.playerWayNames.Count == 0)
        {
            Debug.LogWarning("缺少离线玩家路径");
            return null;
        }
        if (_mgrOfflinePlayer.offWayIndex < 0)
        {
            _mgrOfflinePlayer.offWayIndex = UnityEngine.Random.Range(0, _mgrSeaPath.playerWayNames.Count);
        }

        if (_mgrOfflinePlayer.offWayIndex >= 0 && _mgrSeaPath.playerWayNames.Count > 0)
        {
            // An empty ship container is loaded first, and the model is loaded as its child; if
            // the model is missing, the method returns null.
            GameObject parents = LoadTools.LoadGameObject("Sea", "ship");
            GameObject mode = LoadTools.LoadGameObject("ShipModel", modeName, parents);
            if (mode == null)
            {
                Debug.LogError("离线玩家路径舰船模型为空");
                return null;
            }
            // offWayIndex++ uses the current index and then advances it, and the modulo wraps it.
            // The ship starts at the path's first point, so every player path needs at least one
            // point.
            Vector3[] ways = _mgrSeaPath.offPlayerWays[this._mgrSeaPath.playerWayNames[_mgrOfflinePlayer.offWayIndex++ % _mgrSeaPath.playerWayNames.Count]];
            OffLinePlayer player = _mgrOfflinePlayer.CreateOffLinePlayer(parents, id, ways, speed, ways[0]);
            player.attitude = attitude;
            player.mode = mode.transform;
            player.soleID = soleId;
            // Each offline ship gets its own info bar under rootUI, bound to the ship container
            // and coloured by attitude.
            GameObject shipInfo = LoadTools.LoadGameObject("SeaUI", "NpcInformation", rootUI.gameObject);
            player.shipInfo = shipInfo.GetComponent<NpcShipInfo>();
            player.shipInfo.SetData(parents, attitude);
            return player;
        }
        return null;
    }

    /// <summary>
    /// Mirrors AddOffLinePlayer over the trade paths with its own tradeIndex. It always uses
    /// attitude -1 and passes the escort list on to the manager.
    /// </summary>
    public TradePlayer AddTradePlayerr(string id, string soleId, float speed, string modeName, string[] viceFleet)
    {
        if (_mgrSeaPath.tradeWayNames.Count == 0)
        {
            Debug.LogWarning("缺少离线玩家路径");
            return null;
        }
        if (_mgrOfflinePlayer.tradeIndex < 0)
        {
            _mgrOfflinePlayer.tradeIndex = UnityEngine.Random.Range(0, _mgrSeaPath.tradeWayNames.Count);
        }

        if (_mgrOfflinePlayer.tradeIndex >= 0 && _mgrSeaPath.tradeWayNames.Count > 0)
        {
            GameObject parents = LoadTools.LoadGameObject("Sea", "ship");
            GameObject mode = LoadTools.LoadGameObject("ShipModel", modeName, parents);
            if (mode == null)
            {
                Debug.LogError("离线玩家路径舰船模型为空");
                return null;
            }
            Vector3[] ways = _mgrSeaPath.tradeWays[this._mgrSeaPath.tradeWayNames[_mgrOfflinePlayer.tradeIndex++ % _mgrSeaPath.tradeWayNames.Count]];
            TradePlayer player = _mgrOfflinePlayer.CreateTradePlayer(parents, id, ways, speed, ways[0], viceFleet);
            player.attitude = -1;
            player.mode = mode.transform;
            player.soleID = soleId;
            GameObject shipInfo = LoadTools.LoadGameObject("SeaUI", "NpcInformation", rootUI.gameObject);
            player.shipInfo = shipInfo.GetComponent<NpcShipInfo>();
            player.shipInfo.SetData(parents, -1);
            return player;
        }
        return null;
    }
    /// <summary>
    /// Spawns at the given position rather than at a path start. A path ID not found among the
    /// player paths leaves the waypoint array empty.
    /// </summary>
    public OffLinePlayer AddOffLinePlayerAtPath(string id, string soleId, float speed, string modeName, int attitude, string pathId, Vector3 pos)
    {
        GameObject parents = LoadTools.LoadGameObject("Sea", "ship");
        GameObject mode = LoadTools.LoadGameObject("ShipModel", modeName, parents);
        if (mode == null)
        {
            Debug.LogError("离线玩家路径舰船模型为空");
            return null;
        }
        Vector3[] ways = new Vector3[] { };
        if (_mgrSeaPath.playerWayNames.Contains(pathId))
        {
            ways = _mgrSeaPath.offPlayerWays[pathId];
        }
        OffLinePlayer player = _mgrOfflinePlayer.CreateOffLinePlayer(parents, id, ways, speed, pos);
        player.attitude = attitude;
        player.mode = mode.transform;
        player.soleID = soleId;
        GameObject shipInfo = LoadTools.LoadGameObject("SeaUI", "NpcInformation", rootUI.gameObject);
        player.shipInfo = shipInfo.GetComponent<NpcShipInfo>();
        player.shipInfo.SetData(parents, attitude);
        return player;
    }
    /// <summary>
    /// The follower spawns at the offline player with that sole ID, or at the player's own ship
    /// when there is none.
    /// </summary>
    public void AddFllowShip(string modeName, string soleID)
    {
        OffLinePlayer olp = _mgrOfflinePlayer.GetPlayerFromId(soleID);
        if (olp != null)
        {
            playerShip.AddFllowShip(modeName, olp.transform.position);
        }
        else
        {
            playerShip.AddFllowShip(modeName, playerShip.transform.position);
        }
    }

    public void SetTaskIndicatePos(int  type, Vector2 pos)
    {
        playerShip.SetTaskIndicate(type, pos);
    }

    /// <summary>
    /// Points the indicator at the monster with that sole ID, or passes null when no monster has
    /// it.
    /// </summary>
    public void SetTaskIndicateTarget(int type, string soleId)
    {
        Monster mt = _mgrMonster.GetMonsterFromSoleID(soleId);
        if (mt != null)
        {
            playerShip.SetTaskIndicate(type, mt.gameObject);
        }
        else
        {
            playerShip.SetTaskIndicate(type, null);
        }
    }

    public void RemoveFllowShip(string soleID)
    {
        playerShip.RemoveFllowShip(soleID);
    }

    public void SetCamp(int camp)
    {
        this.camp = camp;
    }

    /// <summary>
    /// The island is put on the MapIsland layer before the manager sets it up. A name label is
    /// added at position + offset only when isleName is neither null nor empty.
    /// </summary>
    public void AddIsland(string objMoudule, string objName, string id, string isleName, Vector3 position, Vector3 offset, float width, float height, float angle, bool hideInGame)
    {
        GameObject island = LoadTools.LoadGameObject(objMoudule, objName);
        island.layer = LayerMask.NameToLayer("MapIsland");

        this._mgrIsland.CreatIsle(island, id, isleName, position, offset, width, height, angle, hideInGame);


        if (!string.IsNullOrEmpty(isleName))
        {
            //加载岛屿名称
            GameObject islandName = LoadTools.LoadGameObject("Sea", "IslandName", rootUI.gameObject);

            islandName.GetComponent<IsLandName>().SetData(position + offset);
        }

    }
    public void AddSeaPort(string objMoudule, string objName, string sole, Vector3 position, bool activate, float viewSize)
    {
        GameObject port = LoadTools.LoadGameObject(objMoudule, objName);
        this._mgrIsland.CreatPort(port, sole, position, activate, viewSize);
    }


    /// <summary>
    /// Sole IDs must be unique: a sole ID already in use logs a warning and returns null. An
    /// unknown path ID only warns, and the monster spawns with an empty waypoint list.
    /// </summary>
    public Monster AddMonster(string id, string sole, string pathID, int moveType, bool reverseMove, float speed, Vector3 position, int attitude, string modeName, int pathIndex)
    {

        Vector3[] ways = new Vector3[] { };
        if (_mgrMonster.GetMonsterFromSoleID(sole) == null)
        {
            GameObject parents = LoadTools.LoadGameObject("Sea", "ship");
            GameObject mode = LoadTools.LoadGameObject("ShipModel", modeName, parents);
            if (mode == null)
            {
                Debug.LogError("离线玩家路径舰船模型为空");
                return null;
            }
            if (_mgrSeaPath.monsterWays.ContainsKey(pathID))
            {
                ways = _mgrSeaPath.monsterWays[pathID];
            }
            else
            {
                Debug.LogWarning(pathID + "不存在路径");
            }
            Monster m = _mgrMonster.CreatMonster(parents, id, sole, moveType, ways, reverseMove, speed, position, pathIndex);
            m.attitude = attitude;
            m.mode = mode.transform;

            GameObject shipInfo = LoadTools.LoadGameObject("SeaUI", "NpcInformation", rootUI.gameObject);
            m.shipInfo = shipInfo.GetComponent<NpcShipInfo>();
            m.shipInfo.SetData(parents, attitude);
            return m;
        }
        else
        {
            Debug.LogWarning(sole + "存在");
        }
        return null;
    }
    /// <summary>
    /// Resolves the anchor first: "self" is the player ship, otherwise a monster, then an offline
    /// player with that ID; with no match it returns null. A free grid cell near the anchor then
    /// gets a pathless monster for type 1 or an offline player for type 2. Other types, or no free
    /// cell, return null.
    /// </summary>
    public SeaNpc AddMonsterNearPlayer(string id, string sole, float speed, int attitude, string modeName, float minDis, int type, string tarId)
    {
        Vector3 pos;
        Vector3 tarPos = playerShip.transform.position;
        if (tarId == "self")
        {
            tarPos = playerShip.transform.position;
        }
        else
        {
            Monster mt = _mgrMonster.GetMonsterFromSoleID(tarId);
            if (mt != null)
            {
                tarPos = mt.transform.position;
            }
            else
            {
                OffLinePlayer olp = _mgrOfflinePlayer.GetPlayerFromId(tarId);
                if (olp != null)
                {
                    tarPos = olp.transform.position;
                }
                else
                {
                    Debug.LogWarning("缺少目标点");
                    return null;
                }
            }
        }


        if (FindCanMovePos(out pos, minDis, tarPos))
        {
            if (type == 1)
            {

                GameObject parents = LoadTools.LoadGameObject("Sea", "ship");
                GameObject mode = LoadTools.LoadGameObject("ShipModel", modeName, parents);
                if (mode == null)
                {
                    Debug.LogError("离线玩家路径舰船模型为空");
                    return null;
                }
                Monster m = _mgrMonster.CreatMonster(parents, id, sole, 0, new Vector3[] { }, false, speed, pos, 0);
                m.attitude = attitude;
                m.mode = mode.transform;
                GameObject shipInfo = LoadTools.LoadGameObject("SeaUI", "NpcInformation", rootUI.gameObject);
                m.shipInfo = shipInfo.GetComponent<NpcShipInfo>();
                m.shipInfo.SetData(parents, attitude);
                return m;
            }
            else if (type == 2)
            {
                return AddOffLinePlayerAtPath(id, sole, speed, modeName, attitude, string.Empty, pos);
            }
        }
        return null;
    }
    /// <summary>
    /// Searches rings of grid cells around tarPos, starting minDis away. With minDis 1 and cell
    /// width 0.2, radii run 5 to 14 cells. Each ring tries 18 directions 20 degrees apart from a
    /// random start angle, and the first walkable cell wins. After 180 misses it returns false and
    /// pos stays tarPos.
    /// </summary>
    private bool FindCanMovePos(out Vector3 pos, float minDis, Vector3 tarPos)
    {
        int minCells = (int)(minDis / GridManager.GetInstance().width);
        pos = tarPos;
        for (int i = minCells; i < minCells + 10; ++i)
        {
            int angle = UnityEngine.Random.Range(0, 360);
            for (int j = angle; j < 360 + angle; j += 20)
            {
                MazePoint point = GridManager.GetInstance().PosToMazePoint(tarPos);
                // The casts to int truncate toward zero, so diagonal samples land slightly inside
                // the nominal radius.
                int nx = point.x + (int)(i * Mathf.Cos(j * Mathf.Deg2Rad));
                int ny = point.y + (int)(i * Mathf.Sin(j * Mathf.Deg2Rad));
                if (GridManager.GetInstance().CanMove(nx, ny))
                {
                    pos = GridManager.GetInstance().GetGridPosition(nx, ny);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Does nothing unless both the monster and the path exist. moveToPath, moveType and pathIndex
    /// are passed on to the monster unchanged.
    /// </summary>
    public void SetMonsterPath(string soleID, string pathID, bool moveToPath, int moveType, int pathIndex)
    {
        Monster m = _mgrMonster.GetMonsterFromSoleID(soleID);
        print(m);
        if (m != null && _mgrSeaPath.monsterWays.ContainsKey(pathID))
        {
            m.SetPath(_mgrSeaPath.monsterWays[pathID], moveToPath, moveType, pathIndex);
        }
    }

    /// <summary>
    /// Task paths are taken round-robin from a random first index, like offline player paths. With
    /// no task path names the index becomes 0, so the spawn still goes ahead.
    /// </summary>
    public Monster AddCampTaskMonster(string id, string sole, float speed, string modeName)
    {
        if (_mgrSeaPath.taskWayIndex < 0)
        {
            _mgrSeaPath.taskWayIndex = UnityEngine.Random.Range(0, _mgrSeaPath.taskWayNames.Count);
        }

        if (_mgrSeaPath.taskWayIndex >= 0)
        {
            GameObject parents = LoadTools.LoadGameObject("Sea", "ship");
            GameObject mode = LoadTools.LoadGameObject("ShipModel", modeName, parents);
            if (mode == null)
            {
                Debug.LogError("离线玩家路径舰船模型为空");
                return null;
            }
            Vector3[] ways = new Vector3[] { };
            // With no task paths the ship is placed at a walkable grid position. It then gets the
            // acto loop type, Timid AI and an ActoMove call at the end of the method.
            if (_mgrSeaPath.taskWayNames.Count == 0)
            {
                Debug.LogWarning("缺少离线玩家任务路径");
                parents.transform.position = GridManager.GetInstance().GetCanMovePos();
                Debug.LogWarning(parents.transform.position);
            }
            else
            {
                // Task path names are looked up in monsterWays, so each one must also be
                // registered there as a monster path; the ship starts at its first point.
                ways = _mgrSeaPath.monsterWays[this._mgrSeaPath.taskWayNames[_mgrSeaPath.taskWayIndex++ % _mgrSeaPath.taskWayNames.Count]];
                parents.transform.position = ways[0];
            }
            Monster m = _mgrMonster.CreatCampMonster(parents, id, sole, ways, speed);
            m.attitude = -1;
            m.mode = mode.transform;
            // Copied after the container has been placed, so the monster's position matches where
            // it actually spawned.
            m.position = parents.transform.position;
            GameObject shipInfo = LoadTools.LoadGameObject("SeaUI", "NpcInformation", rootUI.gameObject);
            m.shipInfo = shipInfo.GetComponent<NpcShipInfo>();
            m.shipInfo.SetData(parents, -1);
            m.monsterType = (int)FleetsType.CampTask;
            if (_mgrSeaPath.taskWayNames.Count == 0)
            {
                m.moveOnPath.loopType = ShipMove.LoopType.acto;
                m.aiType = AITypeEnum.Timid;
                m.ActoMove();
            }
            return m;
        }
        return null;
    }

    /// <summary>
    /// Paths have to be added before any spawn or ocean current that looks them up by name.
    /// </summary>
    public void AddPath(string wayName, Vector3[] point)
    {
        _mgrSeaPath.CreatPath(wayName, point);
    }
    /// <summary>
    /// Skipped silently when the path ID is not an ocean current path. The current gets the water
    /// colour stored by SetSeaData.
    /// </summary>
    public void AddOceanCurrent(string objMoudule, string objName, string pathID, bool hide)
    {
        if (_mgrSeaPath.oceanCurrentWays.ContainsKey(pathID))
        {
            GameObject parents = LoadTools.LoadGameObject(objMoudule, objName);
            _mgrOceanCurrent.AddOceanCurrent(parents, pathID, _mgrSeaPath.oceanCurrentWays[pathID], R, G, B, A, hide);
        }
    }

    public void AddTriggerCricle(string key, float radius, Vector3 position, bool hideInGame)
    {
        GameObject circle = LoadTools.LoadGameObject("BattleMap", "BattleMapTriggerCircle");
        this._mgrTriggerArea.CreatSeaTrigger(circle, key, radius, position, hideInGame);
    }
    public void AddFlotage(string objMoudule, string objName, string id, string soleID, int type, Vector3 position, bool hideInGame)
    {
        GameObject flotage = LoadTools.LoadGameObject(objMoudule, objName);
        this._mgrFlotage.CreatSeaFlotage(flotage, id, soleID, type, position, hideInGame);
    }
    /// <summary>
    /// Returns null when no floating object has that sole ID. The slider is placed at the object's
    /// position once and then gets its progress and increase values.
    /// </summary>
    public BattlemapSlider AddFlotageSlider(string soleID, float prograss, float increase)
    {
        Flotage f = this._mgrFlotage.GetFlotageFromSoleID(soleID);
        if (f == null)
        {
            return null;
        }
        GameObject slider = LoadTools.LoadGameObject("BattleMap", "UIBattlemapSlider", this.rootUI.gameObject);
        slider.transform.position = f.transform.position;
        var battlemapSlider = slider.GetComponent<BattlemapSlider>();
        battlemapSlider.SetData(prograss, increase);
        return battlemapSlider;
    }

    /// <summary>
    /// Unlike AddFlotage, no position is given; the manager places the object itself.
    /// </summary>
    public void AddRandomFlotage(string objMoudule, string objName, string id, string soleID, int type)
    {
        GameObject flotage = LoadTools.LoadGameObject(objMoudule, objName);
        this._mgrFlotage.CreatRandomSeaFlotage(flotage, id, soleID, type);
    }

    /// <summary>
    /// Only loads and places the object under rootIsland, rotated about z; the island manager does
    /// not track it.
    /// </summary>
    public void LoadIsland(string path, string name, Vector3 position, float angle)
    {
        GameObject island = LoadTools.LoadGameObject(path, name, rootIsland.gameObject);
        island.transform.position = position;
        island.transform.localEulerAngles = Vector3.forward * angle;
    }
    public CampNode AddCampNode(string objMoudule, string objName, string id, string soleId, Vector3 position, float angle, float bigCircleSize, Vector3[] site)
    {
        GameObject node = LoadTools.LoadGameObject(objMoudule, objName, rootIsland.gameObject);
        return this._mgrIsland.CreatCampNode(node, id, soleId, position, angle, bigCircleSize, site);
    }

    public Harbour AddHarbour(string objMoudule, string objName, string id, string soleId, Vector3 position, float angle, float bigCircleSize)
    {
        GameObject haven = LoadTools.LoadGameObject(objMoudule, objName, rootIsland.gameObject);
        return this._mgrIsland.CreatHarbour(haven, id, soleId, position, angle, bigCircleSize);
    }

    /// <summary>
    /// Loads the info bar and the model as children of the player ship, then enables the ship
    /// component. A model named NewPlayerShip is placed without the camera tween. Every other model
    /// also starts a 0.5-second camera move to the ship, on top of the immediate SetCamreaPos.
    /// </summary>
    public void CreatPlayerShip(string objMoudule, string objName, Vector3 position, float speed, bool hide)
    {
        GameObject shipInfo = LoadTools.LoadGameObject("SeaUI", "PlayerShipInfo", rootUI.gameObject);
        GameObject mode = LoadTools.LoadGameObject(objMoudule, objName, playerShip.gameObject);
        playerShip.shipInfo = shipInfo.GetComponent<PlayerShipInfo>();
        playerShip.shipInfo.SetData(playerShip.gameObject);
        
        playerShip.mode = mode;
        playerShip.modeName = objName;
        playerShip.SetSpeed(speed);
        playerShip.hide = hide;
        playerShip.enabled = true;

        mode.AddComponent<GuideShip>();

        if (objName != "NewPlayerShip")
        {
            SetPlayerShipPosition(position, true);
            cameraDrag.SetCamreaPos(position);
        } else
        {
            SetPlayerShipPosition(position, false);
            cameraDrag.SetCamreaPos(position);
        }   
        
    }

    /// <summary>
    /// moveCam defaults to true, which places the ship and then tweens the camera to it over 0.5
    /// seconds.
    /// </summary>
    public void SetPlayerShipPosition(Vector3 position, bool moveCam = true)
    {
        playerShip.SetShipPosition(position);
        if (moveCam) CameraMoveToPlayerPos(0.5f);
    }


    // Use this for initialization
    void Start()
    {
        // Runs after every Awake has finished, so the fog system already exists when the player
        // ship is added as a revealer.
        FOWSystem.AddRevealer(playerShip);

    }

    float seaTime = 0;
    /// <summary>
    /// Set through SetSeaPause. While true, Update neither advances seaTime nor fires delayed
    /// calls.
    /// </summary>
    bool gamePause = false;
    // Update is called once per frame
    void Update()
    {
        if (gamePause)
            return;

        seaTime += Time.deltaTime;
        if (delayCall.Count > 0)
        {
            // Walks backwards so RemoveAt does not skip entries. Each entry is removed before its
            // action runs. A callback that adds a new delayed call appends it past the current
            // index, so it is not visited in this pass. The comparison is strict, so a call due
            // exactly now waits one more frame.
            for (int i = delayCall.Count - 1; i >= 0; i--)
            {
                if (seaTime > delayCall[i].time)
                {
                    DelayCall dc = delayCall[i];
                    delayCall.RemoveAt(i);
                    dc.action.Invoke();
                }

            }
        }
    }


    List<DelayCall> delayCall = new List<DelayCall>();
    /// <summary>
    /// The delay is measured on the sea clock: with seaTime at 12.5 and time 2, the action fires on
    /// the first frame when seaTime passes 14.5. Time spent paused does not count.
    /// </summary>
    public void AddDelayCall(float time, Action timeCallback)
    {
        DelayCall dc = new DelayCall();
        dc.time = time + seaTime;
        dc.action = timeCallback;


        delayCall.Add(dc);
    }

    /// <summary>
    /// Ends any camera follow before moving. The target always gets z -100, unlike
    /// CameraMoveToPlayerPos, which uses the ship's own position.
    /// </summary>
    public void CameraMoveToPos(float x, float y, float delay, TweenCallback del = null)
    {
        cameraDrag.StopFollow();
        cameraDrag.MoveToPos(new Vector3(x, y, -100), delay, del);
    }

    public void CameraMoveToPlayerPos(float delay, TweenCallback del = null)
    {
        cameraDrag.StopFollow();
        cameraDrag.MoveToPos(playerShip.transform.position, delay, del);
    }
	
    public void CameraFollow(GameObject unit)
    {
        cameraDrag.CameraFollow(unit, 0.5f);
    }


    /// <summary>
    /// Follows the monster with that sole ID; an unknown ID leaves the camera as it is.
    /// </summary>
    public void CameraFollow( string id, float delay)
    {
        Monster m = _mgrMonster.GetMonsterFromSoleID(id);
        if (m != null)
        {
            cameraDrag.CameraFollow(m.gameObject, delay);
        }
    }

    public void CameraMoveToMonster(string id, float delay)
    {
        Monster m = _mgrMonster.GetMonsterFromSoleID(id);
        print(m);
        if (m != null)
        {
            cameraDrag.StopFollow();
            cameraDrag.MoveToPos(m.transform.position, delay, null);
        }
    }



    public void StopCameraFollow()
    {
        cameraDrag.StopFollow();
    }

    /// <summary>
    /// Calls Death on each monster, then clears the list. Offline players are always killed with
    /// true, whatever beKilled says. Traders are not touched.
    /// </summary>
    public void KillAllMonster(bool beKilled)
    {
        for (int i = _mgrMonster.allMonster.Count - 1; i >= 0; i--)
        {
            _mgrMonster.allMonster[i].Death(beKilled);


        }
        _mgrMonster.allMonster.Clear();

        for (int i = _mgrOfflinePlayer.allOffLinePlayer.Count - 1; i >= 0; i--)
        {
            _mgrOfflinePlayer.allOffLinePlayer[i].Death(true);
        }
        _mgrOfflinePlayer.allOffLinePlayer.Clear();
    }

    /// <summary>
    /// Tries a monster first, then falls through KillOfflinePlayer to KillTrader, so one sole ID
    /// can reach any of the three groups.
    /// </summary>
    public void KillDesigneeMonster(string soleID, bool beKilled)
    {
        Monster m = _mgrMonster.GetMonsterFromSoleID(soleID);
        if (m != null)
        {
            m.Death(beKilled);
            _mgrMonster.allMonster.Remove(m);
        }
        else
        {
            KillOfflinePlayer(soleID);
        }
    }

    /// <summary>
    /// The floating object with that sole ID must be a CampFlotage, or the cast throws. stage turns
    /// its large circle collider on or off.
    /// </summary>
    public void SwDesigneeTrigger(string soleID,string triggerName, bool stage)
    {

        Flotage flog = _mgrFlotage.GetFlotageFromSoleID(soleID);

        if (flog != null)
        {
            CampFlotage c = (CampFlotage)flog;
            c.bigCircleCollider2D.enabled = stage;
        }

    }

    /// <summary>
    /// Applies to a monster first, otherwise to an offline player; unknown IDs are ignored.
    /// </summary>
    public void SetNpcSpeed(string soleID, float speed)
    {
        Monster m = _mgrMonster.GetMonsterFromSoleID(soleID);
        if (m != null)
        {
            m.moveOnPath.SetSpeed(speed);
        }
        else
        {
            OffLinePlayer p = _mgrOfflinePlayer.GetPlayerFromId(soleID);
            if (p != null)
            {
                p.moveOnPath.SetSpeed(speed);
            }
        }
    }

    /// <summary>
    /// "self" resumes the player ship; any other ID resumes a monster, otherwise an offline player.
    /// </summary>
    public void Resume(string soleID)
    {
        if (soleID == "self")
        {
            playerShip.Resume();
            return;
        }

        Monster m = _mgrMonster.GetMonsterFromSoleID(soleID);
        if (m != null)
        {
            m.Resume();
        }
        else
        {
            OffLinePlayer p = _mgrOfflinePlayer.GetPlayerFromId(soleID);
            if (p != null)
            {
                p.Resume();
            }
        }
    }

    /// <summary>
    /// Falls back to KillTrader when no offline player has the ID, so trade ships can be removed
    /// through the same call.
    /// </summary>
    public void KillOfflinePlayer(string soleID)
    {
        OffLinePlayer p = _mgrOfflinePlayer.GetPlayerFromId(soleID);
        if (p != null)
        {
            p.Death(true);
            _mgrOfflinePlayer.allOffLinePlayer.Remove(p);
        }
        else
        {
            KillTrader(soleID); // 支持对交易船进行攻击
        }

    }

    public void KillTrader(string soleID)
    {
        TradePlayer t = _mgrOfflinePlayer.GetTradePlayerFromId(soleID);
        if (t != null)
        {
            t.Death(true);
            _mgrOfflinePlayer.allTradePlayerr.Remove(t);
        }

    }

    public void KillPlayer()
    {

    }



    /// <summary>
    /// KillAllMonster has already cleared the offline players, so the traders are the extra group
    /// removed here.
    /// </summary>
    public void KillAll()
    {
        KillAllMonster(false);
        for (int i = _mgrOfflinePlayer.allOffLinePlayer.Count - 1; i >= 0; i--)
        {
            _mgrOfflinePlayer.allOffLinePlayer[i].Death(true);
        }

        for (int i = _mgrOfflinePlayer.allTradePlayerr.Count - 1; i >= 0; i--)
        {
            _mgrOfflinePlayer.allTradePlayerr[i].Death(true);
        }

        _mgrOfflinePlayer.allOffLinePlayer.Clear();
        _mgrOfflinePlayer.allTradePlayerr.Clear();
    }



    /// <summary>
    /// stage true freezes, and false releases, monsters, camp floats, the player ship, ocean
    /// currents, offline players and traders, with the same lockFreeze. Camera dragging is turned
    /// off while frozen.
    /// </summary>
    public void FreezeAll(bool stage, int lockFreeze)
    {
        FreezeAllMonster(stage, lockFreeze);
        playerShip.Freeze(stage, lockFreeze);
        for (int i = 0; i < _mgrOceanCurrent.allOceanCurrent.Count; i++)
        {
            _mgrOceanCurrent.allOceanCurrent[i].Freeze(stage);
        }
        cameraDrag.dragEnable = !stage;
        FreezeAllPlayer(stage, lockFreeze);
        FreezeAllTrader(stage, lockFreeze);
    }

    public void FreezeAllMonster(bool stage, int lockFreeze)
    {
        for (int i = 0; i < _mgrMonster.allMonster.Count; i++)
        {
            _mgrMonster.allMonster[i].Freeze(stage, lockFreeze);
        }
        for (int i = 0; i < _mgrFlotage.allFlotage.Count; i++)
        {
            // Only floats of the FloatCamp type are cast to CampInformation and frozen; all other
            // floats are skipped.
            if (_mgrFlotage.allFlotage[i].type == (int)FloatType.FloatCamp)
            {
                CampInformation temp = (CampInformation)_mgrFlotage.allFlotage[i];
                temp.Freeze(stage);
            }
        }
    }

    public void FreezeAllPlayer(bool stage, int lockFreeze)
    {
        for (int i = 0; i < _mgrOfflinePlayer.allOffLinePlayer.Count; i++)
        {
            _mgrOfflinePlayer.allOffLinePlayer[i].Freeze(stage, lockFreeze);
        }
    }

    public void FreezeAllTrader(bool stage, int lockFreeze)
    {
        for (int i = 0; i < _mgrOfflinePlayer.allTradePlayerr.Count; i++)
        {
            _mgrOfflinePlayer.allTradePlayerr[i].Freeze(stage, lockFreeze);
        }
    }

    /// <summary>
    /// Freezes only the player side: the ship with the FOREVER lock type, every ocean current and
    /// camera dragging.
    /// </summary>
    public void FreezePlayer(bool stage)
    {
        playerShip.Freeze(stage, (int)StopType.FOREVER);
        for (int i = 0; i < _mgrOceanCurrent.allOceanCurrent.Count; i++)
        {
            _mgrOceanCurrent.allOceanCurrent[i].Freeze(stage);
        }
        cameraDrag.dragEnable = !stage;
    }

    /// <summary>
    /// Tries monster, then offline player, then trader, and freezes the first match.
    /// </summary>
    public void FreezeDesigneeMonster(bool stage, string soleID, int lockFreeze)
    {
        Monster m = _mgrMonster.GetMonsterFromSoleID(soleID);
        if (m != null)
        {
            m.Freeze(stage, lockFreeze);
        }
        else
        {
            OffLinePlayer op = _mgrOfflinePlayer.GetPlayerFromId(soleID);
            if (op != null)
            {
                op.Freeze(stage, lockFreeze);
            }
            else
            {
                TradePlayer tp = _mgrOfflinePlayer.GetTradePlayerFromId(soleID);
                if (tp != null)
                {
                    tp.Freeze(stage, lockFreeze);
                }
            }
        }
    }

    public void SetAttitudeForNpcToPlayer(string soleID,int attitude)
    {
        Monster m = this._mgrMonster.GetMonsterFromSoleID(soleID);
        if (m != null)
        {
            m.SetAttitudeForNpcToPlayer(attitude);
        }
    }

    public void SetAttitudeForNpcToNpc(string soleID,string enemySoleID,int attitude)
    {
        Monster m = this._mgrMonster.GetMonsterFromSoleID(soleID);
        if (m != null)
        {
            m.ChangeEnemyList(enemySoleID, attitude);
        }
    }

    public void SwTriggers(bool stage, string id)
    {

        _mgrTriggerArea.GetTriggerFromId(id).SwCollisionModel(stage);

    }

    public void SwOceanCurrent(bool stage, string id)
    {
        _mgrOceanCurrent.GetOceanCurrentFromId(id).SwCollisionModel(stage);
    }
    public void SwIsland(bool stage, string id)
    {

        _mgrIsland.GetIsLandFromId(id).SwCollisionModel(stage);

    }

    public void SwFloat(bool stage, string id)
    {
        Flotage flog = _mgrFlotage.GetFlotageFromSoleID(id);
        if (flog != null)
        {
            flog.SwCollisionModel(stage);
        }
    }
    /// <summary>
    /// Hidden from Lua; gives C# code the ocean current registered under that ID.
    /// </summary>
    [DoNotToLua]
    public OceanCurrent GetOceanCurrent(string id)
    {
        return _mgrOceanCurrent.GetOceanCurrentFromId(id);
    }


    /// <summary>
    /// Registers the loaded effect under soleID so DestroyEffect can remove it later, and returns
    /// it to the caller.
    /// </summary>
    public GameObject CreatEffectAtPoint(string objMoudule, string objName, string soleID, Vector3 position)
    {
        GameObject prefab = LoadTools.LoadGameObject(objMoudule, objName);
        _mgrEffect.AddEffectAtPoint(prefab, soleID, position);
        return prefab;
    }


    /// <summary>
    /// "self" parents the effect to the player ship. A monster also keeps the effect in its effect
    /// field. An unknown unit ID loads nothing.
    /// </summary>
    public void CreatEffectAtUnit(string objMoudule, string objName, string unitID, string soleID)
    {
        if (unitID == "self")
        {
            GameObject prefab = LoadTools.LoadGameObject(objMoudule, objName, playerShip.gameObject);
            _mgrEffect.AddEffectAtUnit(prefab, soleID);
        }
        else
        {
            Monster m = _mgrMonster.GetMonsterFromSoleID(unitID);
            if (m != null)
            {
                GameObject prefab = LoadTools.LoadGameObject(objMoudule, objName, m.gameObject);
                m.effect = prefab.transform;
                _mgrEffect.AddEffectAtUnit(prefab, soleID);
            }
        }
    }

    public void DestroyEffect(string soleID)
    {
        _mgrEffect.DelEffect(soleID);
    }
    /// <summary>
    /// The alert distance is handed to the monster manager by ID even when no monster with that ID
    /// exists. It is applied to the live monster only when one is found.
    /// </summary>
    public void SetShipAlertValue(string id, float alertValue)
    {
        _mgrMonster.AddAlertDis(id, alertValue);
        Monster m = _mgrMonster.GetMonsterFromSoleID(id);
        if (m != null)
        {
            m.SetShipAlertValue(alertValue);
        }
    }

    public void ChangeFlagColor(string id, int r, int g, int b, int a)
    {
        Monster m = _mgrMonster.GetMonsterFromSoleID(id);
        if (m != null)
        {
            m.ChangeFlagColor(r, g, b, a, true);
        }
    }

    /// <summary>
    /// Kills the floating object and removes it from the manager list, so later lookups by that
    /// sole ID no longer find it.
    /// </summary>
    public void DelFloat(string id)
    {
        Flotage flog = _mgrFlotage.GetFlotageFromSoleID(id);
        if (flog != null)
        {
            flog.Death(true);
            _mgrFlotage.allFlotage.Remove(flog);
        }
    }

    #region pvp
    /// <summary>
    /// Created by InitPvp. AddPvpCamp replaces any earlier entry for the same camp, and GetPvpCamp
    /// throws KeyNotFoundException for a camp never added.
    /// </summary>
    Dictionary<int, GameObject> _dicCamp;
    public void AddPvpCamp(int camp, string path, string name, Vector3 position, float angle)
    {
        GameObject go = LoadTools.LoadGameObject(path, name, rootIsland.gameObject);
        go.transform.position = position;
        go.transform.localEulerAngles = Vector3.forward * angle;
        _dicCamp[camp] = go;
    }
    public GameObject GetPvpCamp(int camp)
    {
        return _dicCamp[camp];
    }





    /// <summary>
    /// Looks the float up by ID rather than sole ID. If playerId names a known pvp ship, any
    /// destroy effect is cancelled and an Adsorption component moves the float toward that ship's
    /// position at this moment. Otherwise it dies at once. Either way it leaves the manager list.
    /// </summary>
    public void DelPvpFloat(string playerId, string id)
    {
        Flotage flog = _mgrFlotage.GetFlotageFromId(id);
        if (flog != null)
        {
            if (!string.IsNullOrEmpty(playerId) && _dicPvpPlayer.ContainsKey(playerId))
            {
                PvpFlotageDestroyCreateEffect destroyEffect = flog.gameObject.GetComponent<PvpFlotageDestroyCreateEffect>();
                if (destroyEffect != null)
                {
                    destroyEffect.canceled = true;
                }
   
                Adsorption a = flog.gameObject.AddComponent<Adsorption>();
                a.SetEndPosition(_dicPvpPlayer[playerId].transform.position);
            }
            else
            {
                flog.Death(true);
            }
            _mgrFlotage.allFlotage.Remove(flog);
   
        }
    }

    #endregion

    #region  trigger add call
    public void AddMapUI(string path, string name, string triggerId)
    {
        var trigger = _mgrTriggerArea.GetTriggerFromId(triggerId);
        if (trigger != null)
        {
            trigger.CreatMapUI(path, name);
        }
    }
    public void RemoveMapUI(string triggerId)
    {
        var trigger = _mgrTriggerArea.GetTriggerFromId(triggerId);
        if (trigger != null)
        {
            trigger.RemoveMapUI();
        }
    }

    #endregion

    #region NPC/玩家追击
    /// <summary>
    /// The target is always the player ship. A monster with the sole ID takes precedence over an
    /// offline player.
    /// </summary>
    public void SetMonsterPursue(string soleID, bool pursue)
    {
        Monster npc = _mgrMonster.GetMonsterFromSoleID(soleID);
        if (npc != null)
        {
            npc.SetMonsterPursue(pursue, instance.playerShip.transform);
            return;
        }
        OffLinePlayer player = _mgrOfflinePlayer.GetPlayerFromId(soleID);
        if (player != null)
        {
            player.SetMonsterPursue(pursue, instance.playerShip.transform);
            return;
        }
    }

	#endregion
    public void SetPlayerShipSpeedBouns(float acc)
    {
        playerShip.SetPlayerShipSpeedBouns(acc);
    }

    /// <summary>
    /// "self" attaches the dialog to the player ship. Otherwise it goes to a monster only while its
    /// GameObject is active, then to an offline player. Returns null when none matches.
    /// </summary>
    public GameObject Talk(string soleID, string content, float duration, int dir)
    {
        if (soleID != "self")
        {
            Monster m = _mgrMonster.GetMonsterFromSoleID(soleID);

            if (m != null && m.gameObject.activeSelf)
            {
                GameObject dialog = LoadTools.LoadGameObject("SeaUI", "DialogBox", rootUI.gameObject);
                DialogBox box = dialog.GetComponent<DialogBox>();

                box.target = m.transform;
                box.SetData(content, duration, dir, m.transform.position);

                return dialog;
            }
            OffLinePlayer op = _mgrOfflinePlayer.GetPlayerFromId(soleID);
            if (op != null)
            {
                GameObject dialog = LoadTools.LoadGameObject("SeaUI", "DialogBox", rootUI.gameObject);
                DialogBox box = dialog.GetComponent<DialogBox>();

                box.target = op.transform;
                box.SetData(content, duration, dir, op.transform.position);

                return dialog;
            }
        }
        else
        {
            GameObject dialog = LoadTools.LoadGameObject("SeaUI", "DialogBox", rootUI.gameObject);
            DialogBox box = dialog.GetComponent<DialogBox>();

            box.target = playerShip.transform;
            box.SetData(content, duration, dir, playerShip.transform.position);

            return dialog;
        }
        return null;
    }

    /// <summary>
    /// Places a dialog at a fixed world point with no target transform to track.
    /// </summary>
    public GameObject Talk(float x, float y, string content, float duration, int dir)
    {
        GameObject dialog = LoadTools.LoadGameObject("SeaUI", "DialogBox", rootUI.gameObject);
        DialogBox box = dialog.GetComponent<DialogBox>();
        box.SetData(content, duration, dir, new Vector3(x, y));

        return dialog;
    }


    /// <summary>
    /// Every haven whose sole ID matches is updated, not only the first.
    /// </summary>
    public void SetHavenIndex(string soleID)
    {
        for (int i = 0; i < _mgrIsland.allHaven.Count; ++i)
        {
            if (_mgrIsland.allHaven[i].soleID == soleID)
            {
                _mgrIsland.allHaven[i].SetHavenStage();

            }
        }
    }

    public void SetSeaPause(bool pause)
    {
        gamePause = pause;

    }


    /// <summary>
    /// The source can be a monster or an offline player. The target can be a monster, an offline
    /// player, or a random site of a camp node with that ID. Nothing happens unless both are found.
    /// </summary>
    public void SetNpcPursueNpc(string soleID,bool pursue, string targetID)
    {
        SeaNpc src = _mgrMonster.GetMonsterFromSoleID(soleID);
        if (src == null)
        {
            src = _mgrOfflinePlayer.GetPlayerFromId(soleID);
        }

        Transform target = null;
        SeaNpc objectNpc = _mgrMonster.GetMonsterFromSoleID(targetID);
        if (objectNpc == null)
        {
            objectNpc = _mgrOfflinePlayer.GetPlayerFromId(targetID);
        }
        if (objectNpc != null)
        {
            target = objectNpc.transform;
        }
        if (target == null)
        {
            CampNode node = _mgrIsland.GetCampNodeFromId(targetID);
            if (node != null)
            {
                target = node.site[UnityEngine.Random.Range(0, node.site.Length)];
            }
        }
        if (src != null && target != null)
        {
            src.SetMonsterPursue(pursue, target);
        }
    }
    [DoNotToLua]
    public void SeaFight(SeaNpc attacker, SeaNpc defender) {
        if (attacker.frighting || defender.frighting)
        {
            return;
        }
    }
    /// <summary>
    /// Editor-only view of the grid's movable cells. Each 0.19 cube is shifted by half its size,
    /// -0.095 in x and +0.095 in y.
    /// </summary>
    [DoNotToLua]
    void OnDrawGizmosSelected()
    {
        if (GridManager.GetInstance() == null) return;

        if (GridManager.GetInstance().ways == null) return;

        for (int i = 0; i < GridManager.GetInstance().moveWays.Count; ++i)
        {
            Gizmos.DrawCube(GridManager.GetInstance().moveWays[i] + new Vector3(-0.095f, 0.095f), new Vector3(0.19f, 0.19f, 0.19f));
        }

    }

    public void CameraZoomIn(float speed)
    {
        cameraDrag.CameraZoomIn(speed);
    }

    public void CameraZoomOut(float speed)
    {
        cameraDrag.CameraZoomOut(speed);
    }

    #region pvp functions
    /// <summary>
    /// Set only by InitPvp; StartGame sends the ready message only when it is true.
    /// </summary>
    bool isPvp;
    /// <summary>
    /// Must run before AddPvpPlayer, AddPvpNpc, AddPvpCamp and DelPvpFloat, because it creates the
    /// dictionaries they use. Calling it again drops every pvp ship and camp recorded so far.
    /// </summary>
    public void InitPvp(float delayTime, string playerId)
    {
        playerShip.gameObject.SetActive(false);
        isPvp = true;
        playerShip.gameObject.SetActive(false);
        _playerId = playerId;
        _pvpStartDelay = delayTime;
        _pvpUnityTime = Time.realtimeSinceStartup;
        _dicPvpPlayer = new Dictionary<string, PlayerPvpShip>();
        _dicPvpNpc = new Dictionary<string, NpcPvpShip>();
        _dicCamp = new Dictionary<int, GameObject>();
    }

    string _playerId;
    float _pvpStartDelay;
    float _pvpUnityTime;
    Dictionary<string, PlayerPvpShip> _dicPvpPlayer;
    Dictionary<string, NpcPvpShip> _dicPvpNpc;
    /// <summary>
    /// Uses real time, so timeScale and the sea pause do not affect it. Starting at 100 seconds
    /// with a 3-second delay, it returns 8 at 105 seconds.
    /// </summary>
    internal float GetPvpTime()
    {
        return Time.realtimeSinceStartup - _pvpUnityTime + _pvpStartDelay;
    }

    /// <summary>
    /// The local player must already have been added, or the dictionary lookup throws. Every other
    /// ship is marked friendly when it shares the local camp, and the local ship's own camp sprite
    /// is hidden. The server is told the player joined, and the camera moves to the local ship over
    /// one second.
    /// </summary>
    public void PvpInitComplete(string[] LsData)
    {
        int playerCamp = _dicPvpPlayer[_playerId].camp;
        foreach (var item in _dicPvpPlayer)
        {
            if (item.Value.pvpPlayerId != _playerId)
            {
                item.Value.SetFriendShip(item.Value.camp == playerCamp);
            }
            else
            {
                item.Value.spriteCamp.gameObject.SetActive(false);
            }
        }

        foreach (var item in _dicPvpNpc)
        {
            item.Value.SetFriendShip(item.Value.camp == playerCamp);
        }

        SocketHelper.SendMsg(PvpMsg.Joingame, _playerId + "|0|0");

        cameraDrag.StopFollow();
        cameraDrag.MoveToPos(_dicPvpPlayer[_playerId].transform.position, 1f);

    }


    /// <summary>
    /// Speed arrives in hundredths, so 250 becomes 2.5. Dictionary.Add throws for a pid already
    /// present. Only the ship whose pid equals the local ID becomes the player and gets the drag
    /// beacon.
    /// </summary>
    public GameObject AddPvpPlayer(string pid, int camp, string shipAB, float x, float y, string name, int speed)
    {
        PlayerPvpShip ppps = LoadTools.LoadGameObject("BattleMap", "PlayerPvpShip", rootMonster.gameObject).GetComponent<PlayerPvpShip>();
        ppps.isPlayer = pid == _playerId;
        ppps.gameObject.name = pid;
        ppps.InitShip(pid, camp, shipAB, speed / 100f);
        ppps.SetBornPos(x, y);
        _dicPvpPlayer.Add(pid, ppps);

        if (ppps.isPlayer)
        {
            ppps.InitDrag(objDragBeacon);
        }
        return ppps.gameObject;
    }

    /// <summary>
    /// Friendship is set right away when the local player already exists. Otherwise PvpInitComplete
    /// sets it later for every NPC.
    /// </summary>
    public GameObject AddPvpNpc(string pid, int camp, string shipAB, float x, float y, string name, int speed)
    {
        NpcPvpShip pnps = LoadTools.LoadGameObject("BattleMap", "NpcPvpShip", rootMonster.gameObject).GetComponent<NpcPvpShip>();
        pnps.gameObject.name = pid;
        pnps.InitShip(pid, camp, shipAB, speed / 100f);
        pnps.SetBornPos(x, y);
        _dicPvpNpc.Add(pid, pnps);
        if (_dicPvpPlayer.ContainsKey(_playerId))
        {
            pnps.SetFriendShip(_dicPvpPlayer[_playerId].camp == camp);
        }
        return pnps.gameObject;
    }
    /// <summary>
    /// An unknown pid returns at once; a known one dies and is removed so it cannot be removed
    /// twice.
    /// </summary>
    public void RemovePvpNcp(string pid)
    {
        if (!_dicPvpNpc.ContainsKey(pid))
        {
            return;
        }
        _dicPvpNpc[pid].Die();
        _dicPvpNpc.Remove(pid);
    }

    public void StartGame()
    {
        if (isPvp)
        {
            SocketHelper.SendMsg(PvpMsg.ClientReady, _playerId);
        }
    }
    /// <summary>
    /// Adds the sea camera to EasyTouch only when it is not registered yet, so repeated calls do
    /// not create duplicates.
    /// </summary>
    void PvpStartControl()
    {
        int find = EasyTouch.instance.touchCameras.FindIndex(c => c.camera == cameraSea);
        if (find == -1)
        {
            EasyTouch.AddCamera(cameraSea);
        }
    }
    #endregion
    /// <summary>
    /// Hiding pauses the sea clock and freezes everything with the BY_LOCK type. It also hides the
    /// UI and sea camera, turns the light off and unregisters the camera from EasyTouch. Showing
    /// reverses each step and registers the camera only if it is missing.
    /// </summary>
    public void SetCameraVisible(bool v)
    {
        SetSeaPause(!v);
        FreezeAll(!v, (int)StopType.BY_LOCK);
        rootUI.gameObject.SetActive(v);
        cameraSea.gameObject.SetActive(v);

        light.enabled = v;
        if (v)
        {
            int find = EasyTouch.instance.touchCameras.FindIndex(c => c.camera == cameraSea);
            if (find == -1)
            {
                EasyTouch.AddCamera(cameraSea);
            }
        }
        else
        {
            EasyTouch.RemoveCamera(cameraSea);
        }
    }

    [DoNotToLua]
    public Light light;

    /// <summary>
    /// Scaled in SetSeaData to the square fog size so the fog texture covers the padded sea.
    /// </summary>
    [DoNotToLua]
    public Transform tfFowRender;
}
