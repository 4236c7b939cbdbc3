using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// The mini-games as a player plays them: each game's scene objects as its scene holds them, Start
// run by the engine, clicks and swipes sent through the event system, frames stepped.
public class MiniGameTests
{
    // A UI object (RectTransform) with the given components, under parent.
    internal static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // What a button's On Click list in the scene would call.
    internal static void OnClick(GameObject go, UnityAction call)
    {
        (go.GetComponent<Button>() ?? go.AddComponent<Button>()).onClick.AddListener(call);
    }

    // The boot object of the first scene, with a minimal Lua main script; extra Lua is appended.
    internal static AppBoot Boot(string lua = "")
    {
        Host.AddAsset("Lua/main.bytes", new TextAsset("function main() end Net={} UI={} Event={} Space3D={} " + lua));
        AppBoot boot = new GameObject("AppBoot").AddComponent<AppBoot>();
        Host.Step(0.02f);
        return boot;
    }

    // ---- J26 link pairs ----

    class Link
    {
        public LinkGame game;
        public GameObject start, retry;
        public Tile[,] cells = new Tile[6, 6];
        public Tile this[int x, int y] { get { return cells[x, y]; } }
        public void Click(int x, int y) { Host.Click(cells[x, y].gameObject); }
        public int Lines { get { return game.line.Count(l => l.gameObject.activeSelf); } }
    }

    // A 6 by 6 board (4 by 4 tiles inside the empty ring) in a 440 by 440 rect.
    static Link LinkScene()
    {
        World.Reset();
        Boot();
        Link s = new Link();
        Host.Load(() =>
        {
            Transform root = Ui("LinkGame", null).transform;
            LinkGame g = s.game = root.gameObject.AddComponent<LinkGame>();
            g.x = g.y = 6;
            g.game = Ui("game", root).transform;
            ((RectTransform)g.game).sizeDelta = new Vector2(440, 440);
            g.tilePrefab = Ui("tile", g.game, typeof(Image), typeof(Button));
            g.tileBg = Ui("tileBg", g.game, typeof(Image));
            g.line = new RectTransform[3];
            for (int i = 0; i < 3; i++) g.line[i] = (RectTransform)Ui("line", root, typeof(Image)).transform;
            g.progress = Ui("progress", root, typeof(Image)).GetComponent<Image>();
            g.texGameTime = Ui("time", root, typeof(Text)).GetComponent<Text>();
            g.objGameOver = Ui("gameOver", root);
            g.objFail = Ui("fail", g.objGameOver.transform);
            g.objWin = Ui("win", g.objGameOver.transform);
            s.retry = Ui("retry", g.objGameOver.transform);
            s.start = g.objStart = Ui("start", root);
            OnClick(s.start, g.Restart);
            OnClick(s.retry, g.Restart);
        });
        Host.Step(0.02f);
        foreach (Tile t in s.game.game.GetComponentsInChildren<Tile>(true))
        {
            s.cells[t.x, t.y] = t;
            OnClick(t.gameObject, () => s.game.SelectTile(t.gameObject));
        }
        return s;
    }

    // Empties the board, then puts the given tiles (x, y, picture) on it.
    static void Arrange(Link s, params int[] xyId)
    {
        for (int i = 1; i < 5; i++)
            for (int j = 1; j < 5; j++) s[i, j].Del();
        for (int k = 0; k < xyId.Length; k += 3)
        {
            Tile t = s[xyId[k], xyId[k + 1]];
            t.type = true;
            t.Init(xyId[k + 2]);
            t.SetTileTexture(0);
            t.transform.localScale = Vector3.one;
        }
        s.game.tileNum = xyId.Length / 3;
    }

    static bool Selected(Tile t) { return t.GetComponent<Image>().sprite.name.EndsWith("_1"); }

    [Fact]
    public void LinkGameClearingTheWholeBoardWins()
    {
        Link s = LinkScene();
        Random.InitState(104);
        Host.Click(s.start);
        Assert.Equal(16, s.game.tileNum);
        Assert.True(s.game.game.gameObject.activeSelf);
        // The board is centred in its rect: the ring's corners lie opposite each other.
        Assert.Equal(-(Vector2)s[0, 0].pos, (Vector2)s[5, 5].pos);
        Assert.Equal(-s[1, 1].GetComponent<RectTransform>().anchoredPosition, s[4, 4].GetComponent<RectTransform>().anchoredPosition);
        for (int round = 0; round < 40 && s.game.tileNum > 0; round++)
        {
            bool removed = false;
            List<Tile> live = s.cells.Cast<Tile>().Where(t => t.type).ToList();
            foreach (Tile a in live)
            {
                foreach (Tile b in live.Where(b => b != a && b.idTex == a.idTex))
                {
                    Host.Click(a.gameObject);
                    Host.Click(b.gameObject);
                    if (!b.type) { removed = true; break; }
                    Host.Click(b.gameObject);
                }
                if (removed) break;
            }
            // Stuck: the check reshuffles the board half a second later.
            Host.Run(removed ? 0.1f : 2f);
        }
        Assert.Equal(0, s.game.tileNum);
        Assert.True(s.game.win && s.game.gameOver);
        Assert.True(s.game.objGameOver.activeSelf && s.game.objWin.activeSelf);
        Assert.False(s.game.objFail.activeSelf);
        Assert.False(s.game.game.gameObject.activeSelf);
    }

    [Fact]
    public void LinkGamePathRuleTakesAtMostTwoCorners()
    {
        Link s = LinkScene();
        Host.Click(s.start);
        // y 4:  6  .  .  5
        // y 3:  .  9  .  7
        // y 2:  6  5  7  .
        // y 1:  .  8  9  8
        //      x1  2  3  4
        Arrange(s, 1, 2, 6, 1, 4, 6, 2, 2, 5, 4, 4, 5, 3, 2, 7, 4, 3, 7, 2, 1, 8, 4, 1, 8, 2, 3, 9, 3, 1, 9);
        // Different pictures never pair; the second pick stays selected.
        s.Click(1, 2);
        s.Click(3, 2);
        Assert.True(s[1, 2].type && s[3, 2].type);
        Assert.False(Selected(s[1, 2]));
        Assert.True(Selected(s[3, 2]));
        s.Click(3, 2);
        Assert.False(Selected(s[3, 2]));
        // (2,2) is walled in on all four sides, so its twin cannot be reached.
        s.Click(2, 2);
        s.Click(4, 4);
        Assert.True(s[2, 2].type && s[4, 4].type);
        s.Click(4, 4);
        Assert.Equal(0, s.Lines);
        // Straight, through the empty (1,3): one line.
        s.Click(1, 2);
        s.Click(1, 4);
        Assert.False(s[1, 2].type || s[1, 4].type);
        Assert.Equal(1, s.Lines);
        // One corner at (3,3): two lines.
        s.Click(3, 2);
        s.Click(4, 3);
        Assert.False(s[3, 2].type || s[4, 3].type);
        Assert.Equal(2, s.Lines);
        // (3,1) blocks the row; round the bottom ring: three lines.
        s.Click(2, 1);
        s.Click(4, 1);
        Assert.False(s[2, 1].type || s[4, 1].type);
        Assert.Equal(3, s.Lines);
        Assert.Equal(4, s.game.tileNum);
        Host.Run(0.3f);
        Assert.Equal(0, s.Lines);
    }

    [Fact]
    public void LinkGameReshufflesAStuckBoard()
    {
        Link s = LinkScene();
        Random.InitState(3);
        Host.Click(s.start);
        // Two 1s, one walled in by four single pictures: no pair can go. (4,4) is picked.
        Arrange(s, 2, 2, 1, 4, 4, 1, 1, 2, 10, 3, 2, 11, 2, 1, 12, 2, 3, 13);
        Tile[] before = s.cells.Cast<Tile>().Where(t => t.type).ToArray();
        s.Click(4, 4);
        Host.Run(1.5f);
        Tile[] after = s.cells.Cast<Tile>().Where(t => t.type).ToArray();
        Assert.Equal(6, after.Length);
        Assert.Empty(after.Intersect(before));
        Assert.Equal(new[] { 1, 1, 10, 11, 12, 13 }, after.Select(t => t.idTex).OrderBy(i => i));
        Assert.False(s.game.actoSpawn);
        // The tile picked before the reshuffle is empty now; a tile with its old picture starts a
        // new pick instead of pairing with it.
        Tile picked = s[4, 4];
        Assert.False(picked.type);
        foreach (Tile t in after.Where(t => t.idTex == picked.idTex)) Host.Click(t.gameObject);
        Assert.Equal(6, s.game.tileNum);
    }

    [Fact]
    public void LinkGameTimeOutLosesAndARetryStartsClean()
    {
        Link s = LinkScene();
        Host.Click(s.start);
        s.Click(1, 1);
        Host.Run(121f, 0.5f);
        Assert.True(s.game.gameOver);
        Assert.False(s.game.win);
        Assert.True(s.game.objFail.activeSelf);
        Assert.False(s.game.objWin.activeSelf);
        Assert.Equal("0.000", s.game.texGameTime.text);
        Assert.Equal(0f, s.game.progress.fillAmount);

        Host.Click(s.retry);
        Assert.Equal(16, s.game.tileNum);
        Assert.Equal(120f, s.game.gameTime);
        // The first click of the new game is a first pick, even next to a twin of the tile picked
        // in the last one.
        s[2, 1].Init(s[1, 1].idTex);
        s.Click(2, 1);
        Assert.Equal(16, s.game.tileNum);
        Assert.True(Selected(s[2, 1]));
    }
}
