/*
 * Drives four sea and map screens through Host's simulated frames, input and logs: the sea HUD,
 * the sea chooser, the sea grid export tool and the world map. Each test builds its objects inside
 * Host.Load. It then advances time with Host.Step for one frame or Host.Run for a span, so every
 * assertion reads state after those frames. The HUD test needs Sea.Build and Sea.Ship to have
 * placed a map and a ship, plus a second of frames, before the HUD loads. The world map test reads
 * Lua calls from Host.Logs, which needs Boot.Start's printing Lua tables.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SeaUiTests
{
    [Fact]
    public void SeaHudShowsWindBeaconAndEdges()
    {
        BattleMap map = Sea.Build();
        PlayerShip ship = Sea.Ship(Vector3.zero);
        Host.Run(1f);
        UISea hud = null;
        Host.Load(() =>
        {
            GameObject go = Sea.Node("hud");
            hud = go.AddComponent<UISea>();
            hud.objWindSpeed = Sea.Node("wind", go).transform;
            hud.objWindSpeedShdow = Sea.Node("shadow", go).transform;
            hud.beacon = Sea.Node("beacon", go);
            hud.beaconDir = Sea.Node("dir", hud.beacon);
            hud.objTop = Sea.Node("top", go).transform;
            hud.objButtom = Sea.Node("bottom", go).transform;
            hud.objLeft = Sea.Node("left", go).transform;
            hud.objRight = Sea.Node("right", go).transform;
            // Bit 5 matches the layer given to the four frame colliders below, so the beacon's
            // mask covers them and nothing else set up here.
            hud.beaconMask = 1 << 5;
            // The screen's frame the beacon arrow runs along.
            foreach (Vector2 side in new[] { Vector2.right, Vector2.left, Vector2.up, Vector2.down })
            {
                GameObject f = Sea.Node("frame", go);
                f.layer = 5;
                // The pieces sit at x ±5 and y ±3 and outline a 10 x 6 box. Left and right pieces
                // are 0.2 wide and 6 tall; top and bottom pieces are 10 wide and 0.2 tall.
                f.transform.localPosition = new Vector3(side.x * 5, side.y * 3);
                f.AddComponent<BoxCollider2D>().size = side.x != 0 ? new Vector2(0.2f, 6) : new Vector2(10, 0.2f);
            }
        });
        Host.Run(1f);
        Assert.NotEqual(0, hud.objWindSpeed.localEulerAngles.z);
        Assert.Equal(hud.objWindSpeed.localEulerAngles.z, hud.objWindSpeedShdow.localEulerAngles.z);
        // With the ship at the origin the beacon is expected hidden, while the top and right edge
        // markers are shown.
        Assert.False(hud.beacon.activeSelf);
        Assert.True(hud.objTop.gameObject.activeSelf && hud.objRight.gameObject.activeSelf);

        // With the ship moved to x 14, one frame is enough for the beacon to appear on the frame's
        // right piece at (5, 0) with its arrow pointing right.
        map.SetPlayerShipPosition(new Vector3(14, 0), false);
        Host.Step(0.02f);
        Assert.True(hud.beacon.activeSelf);
        Assert.Equal(new Vector3(5, 0), hud.beacon.transform.localPosition);
        Assert.True(Vector3.Distance(Vector3.right, hud.beaconDir.transform.up) < 0.001f);
        // After CameraMoveToPos(14, 0, 0.5f) and a second of frames, the beacon and the right
        // marker are expected off and the left marker on.
        map.CameraMoveToPos(14, 0, 0.5f);
        Host.Run(1f);
        Assert.False(hud.beacon.activeSelf || hud.objRight.gameObject.activeSelf);
        Assert.True(hud.objLeft.gameObject.activeSelf);
    }

    [Fact]
    public void SeaChooserZoomsThenFadesTheBigMap()
    {
        World.Reset();
        UISeaChoose c = null;
        Host.Load(() =>
        {
            GameObject go = Sea.Node("choose");
            c = go.AddComponent<UISeaChoose>();
            c.imgBigMap = Sea.Node("big", go).AddComponent<Image>();
            c.mapRoot = go.transform;
            c.map = Sea.Node("map", go).transform;
            c.smallMap = Sea.Node("small", c.map.gameObject).transform;
        });
        // The pointer stays at (100, 50) while forty scroll steps, one per 1/30 s frame, are
        // expected to leave the map at exactly scale 2.
        Host.Mouse(new Vector3(100, 50));
        for (int i = 0; i < 40; i++) { Host.Scroll(1); Host.Step(1f / 30); }
        Assert.True(Vector3.Distance(Vector3.one * 2, c.map.localScale) < 0.001f);
        // The small map's expected offset is the pointer position scaled: -100/495*249 and
        // -50/340*155, about (-50.30, -22.79).
        Assert.True(Vector3.Distance(new Vector3(-100 / 495f * 249, -50 / 340f * 155), c.smallMap.localPosition) < 0.001f);
        // One more scroll once scale 2 is reached is expected to fade the big map to alpha 0
        // within ten seconds.
        Host.Scroll(1);
        Host.Run(10f);
        Assert.InRange(c.imgBigMap.color.a, 0f, 0.001f);
        // Zooming in further keeps the big map hidden; zooming out brings it back first.
        for (int i = 0; i < 5; i++) { Host.Scroll(1); Host.Run(2f); }
        Assert.InRange(c.imgBigMap.color.a, 0f, 0.001f);
        Host.Scroll(-1);
        Host.Run(10f);
        Assert.InRange(c.imgBigMap.color.a, 0.999f, 1f);
        // With the big map back at full alpha, the next scroll down shrinks the map below scale 2
        // within a single frame.
        Host.Scroll(-1);
        Host.Step(1f / 30);
        Assert.True(c.map.localScale.x < 2);
    }

    [Fact]
    public void SeaGridFileIsWritten()
    {
        Sea.Build(rock: true);
        SeaTriInfo info = null;
        Host.Load(() => info = Sea.Node("tool").AddComponent<SeaTriInfo>());
        Host.Step(0.02f);
        // The folder is created and any earlier output removed, so the read below can only see the
        // file the button writes.
        Directory.CreateDirectory(Application.dataPath);
        string file = Path.Combine(Application.dataPath, "Sea_7001grid.txt");
        File.Delete(file);
        // The tool's GUI button is clicked by its label. For the map built with rock: true, the
        // JSON is expected to hold w 30 and h 20. The ways grid should mark cell (15, 10) as 1 and
        // cell (3, 3) as 0.
        Host.ClickGuiButton("生成海域碰撞信息");
        LitJson.JsonData sea = LitJson.JsonMapper.ToObject(File.ReadAllText(file));
        Assert.Equal(30, (int)sea["w"]);
        Assert.Equal(20, (int)sea["h"]);
        Assert.Equal(1, info.ways[15, 10]);
        Assert.Equal(0, info.ways[3, 3]);
    }

    [Fact]
    public void WorldMapZoomsPansAndTellsLua()
    {
        // Boot.Start provides the Lua state whose Event.Call prints 'Call' lines; that is how the
        // UIMapShow calls are seen in Host.Logs.
        Boot.Start();
        Host.Prefab("map/MapImgItem", go => go.AddComponent<Image>());
        UIMap map = null;
        Host.Load(() =>
        {
            GameObject go = Sea.Node("uimap");
            map = go.AddComponent<UIMap>();
            map.rootMap = Sea.Node("root", go).transform;
            map.boxMap = Sea.Node("box", go, typeof(RectTransform)).GetComponent<RectTransform>();
            map.imgMap = Sea.Node("img", go).AddComponent<Image>();
            map.imgMap.rectTransform.sizeDelta = new Vector2(4096, 4096);
        });
        Assert.Equal(64, map.rootMap.childCount);
        Assert.Equal(new Vector3(1792, -1792), map.rootMap.GetChild(63).localPosition);
        // The first frame is expected to set the picture to scale 3.09 and tell Lua UIMapShow.
        // After 0.6 s more, the picture's alpha reaches 0.
        Host.Step(1f / 30);
        Assert.Equal(3.09f, map.imgMap.rectTransform.localScale.x);
        Assert.Contains("Call\tUIMapShow\t", Host.Logs);
        Host.Run(0.6f);
        Assert.Equal(0, map.imgMap.color.a);

        // Leaving the big map first brings the picture back, then the wheel zooms out.
        Host.Scroll(-1);
        Host.Run(0.6f);
        Assert.Equal(1, map.imgMap.color.a);
        Host.Scroll(-1);
        Host.Step(1f / 30);
        // The second scroll out zooms from 3.09 to 2.84 within one frame.
        Assert.Equal(2.84f, map.imgMap.rectTransform.localScale.x, 3);
        Host.Drag(map.gameObject, Vector2.zero, new Vector2(9000, -9000));
        // The drag runs far past the map's edge and is expected to stop where half the scaled size
        // meets the given margins. 4096 * 2.84 / 2 = 5816.32, so x is 5816.32 - 568 = 5248.32 and
        // y is 320 - 5816.32 = -5496.32.
        Assert.Equal(new Vector2(4096 * 2.84f / 2 - 568, 320 - 4096 * 2.84f / 2), map.imgMap.rectTransform.anchoredPosition);
        Host.Step(1f / 30);
        // After one frame boxMap follows the image at an offset of (-20, 23).
        Assert.Equal(map.imgMap.rectTransform.anchoredPosition - new Vector2(20, -23), map.boxMap.anchoredPosition);

        // Two touches start 100 apart and spread to 200 apart. The pinch is expected to bring the
        // scale back to 3.09 and tell Lua UIMapShow a second time.
        Host.Touch(0, new Vector2(100, 100), TouchPhase.Began);
        Host.Touch(1, new Vector2(200, 100), TouchPhase.Began);
        Host.Step(1f / 30);
        Host.Touch(1, new Vector2(300, 100), TouchPhase.Moved);
        Host.Step(1f / 30);
        Assert.Equal(3.09f, map.imgMap.rectTransform.localScale.x);
        Assert.Equal(2, Host.Logs.FindAll(l => l == "Call\tUIMapShow\t").Count);
    }
}
