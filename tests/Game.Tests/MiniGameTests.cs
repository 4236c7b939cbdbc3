/*
 * Drives six mini-games through their scene objects: each test builds a game's objects inside
 * Host.Load, steps one frame so Start lays out the board, then sends clicks, drags and mouse moves
 * through Host and reads the game's fields and UI back. The scene builders (LinkScene,
 * NumberScene, SumScene, PuzzleScene) return the game component and, for the link game, a Link
 * wrapper that maps tiles by their cell. Clicks reach a game only through listeners that OnClick
 * adds after Start has created the tiles, so the step must come before any wiring. Helpers such as
 * Arrange and SetBoard overwrite a started board so that one case can be set up exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;
using Xunit;

// The mini-games as a player plays them: each game's scene objects as its scene holds them, Start
// run by the engine, clicks and swipes sent through the event system, frames stepped.
public class MiniGameTests
{
    // A UI object (RectTransform) with the given components, under parent.
    internal static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        // RectTransform is listed first, so the object is built as a UI object and not with a
        // plain Transform; the caller's components follow in order.
        GameObject go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
        // worldPositionStays is false, so sizes and anchored positions set later are relative to
        // the parent rect.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // What a button's On Click list in the scene would call.
    internal static void OnClick(GameObject go, UnityAction call)
    {
        (go.GetComponent<Button>() ?? go.AddComponent<Button>()).onClick.AddListener(call);
    }

    // ---- link pairs ----

    class Link
    {
        /// <summary>
        /// The game under test; Host.Load fills this field in while it builds the scene.
        /// </summary>
        public LinkGame game;
        public GameObject start, retry;
        /// <summary>
        /// Filled after Start from each Tile's own x and y, so cells[x, y] is the tile at that
        /// cell; indexes 0 and 5 form the empty ring around the 4 by 4 play area.
        /// </summary>
        public Tile[,] cells = new Tile[6, 6];
        public Tile this[int x, int y] { get { return cells[x, y]; } }
        public void Click(int x, int y) { Host.Click(cells[x, y].gameObject); }
        /// <summary>
        /// Only active line objects count, so a straight path shows 1, a path with one corner shows
        /// 2 and a path with two corners shows 3.
        /// </summary>
        public int Lines { get { return game.line.Count(l => l.gameObject.activeSelf); } }
    }

    // A 6 by 6 board (4 by 4 tiles inside the empty ring) in a 440 by 440 rect.
    static Link LinkScene()
    {
        Boot.Start();
        Link s = new Link();
        // The lambda builds the objects the way the scene holds them; the game's Start does not
        // run until the step after it.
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
            // Three line rects, enough for the longest path allowed, which has two corners and so
            // three segments.
            for (int i = 0; i < 3; i++) g.line[i] = (RectTransform)Ui("line", root, typeof(Image)).transform;
            g.progress = Ui("progress", root, typeof(Image)).GetComponent<Image>();
            g.texGameTime = Ui("time", root, typeof(Text)).GetComponent<Text>();
            g.objGameOver = Ui("gameOver", root);
            g.objFail = Ui("fail", g.objGameOver.transform);
            g.objWin = Ui("win", g.objGameOver.transform);
            s.retry = Ui("retry", g.objGameOver.transform);
            s.start = g.objStart = Ui("start", root);
            // Start and retry both call Restart, which is what deals a new board.
            OnClick(s.start, g.Restart);
            OnClick(s.retry, g.Restart);
        });
        // One frame runs Start, which creates the Tile objects that the loop below picks up.
        Host.Step(0.02f);
        // includeInactive is true, so the hidden ring tiles are mapped as well and every one of
        // the 36 cells gets an entry.
        foreach (Tile t in s.game.game.GetComponentsInChildren<Tile>(true))
        {
            s.cells[t.x, t.y] = t;
            // Each tile sends its own object to SelectTile, as an On Click entry in the scene
            // would.
            OnClick(t.gameObject, () => s.game.SelectTile(t.gameObject));
        }
        return s;
    }

    // Empties the board, then puts the given tiles (x, y, picture) on it.
    static void Arrange(Link s, params int[] xyId)
    {
        // Only the inner 4 by 4 is cleared; the ring at 0 and 5 stays empty, so paths can run
        // around the board.
        for (int i = 1; i < 5; i++)
            for (int j = 1; j < 5; j++) s[i, j].Del();
        // The numbers come in triples: for example 1, 2, 6 puts picture 6 at x 1, y 2.
        for (int k = 0; k < xyId.Length; k += 3)
        {
            Tile t = s[xyId[k], xyId[k + 1]];
            // type marks a cell as holding a tile; the tests read a pair as removed when type
            // turns false.
            t.type = true;
            t.Init(xyId[k + 2]);
            // Texture state 0 is the unpicked look, which Selected does not match.
            t.SetTileTexture(0);
            // Full scale, so the tile shows whatever scale Del left on it.
            t.transform.localScale = Vector3.one;
        }
        // tileNum must match the tiles placed, since the tests read it as the count left: the 30
        // numbers in the path test give 10 tiles.
        s.game.tileNum = xyId.Length / 3;
    }

    /// <summary>
    /// A picked tile shows a sprite whose name ends in "_1".
    /// </summary>
    static bool Selected(Tile t) { return t.GetComponent<Image>().sprite.name.EndsWith("_1"); }

    [Fact]
    public void LinkGameClearingTheWholeBoardWins()
    {
        Link s = LinkScene();
        // A fixed seed deals the same board on every run.
        Random.InitState(104);
        Host.Click(s.start);
        Assert.Equal(16, s.game.tileNum);
        Assert.True(s.game.game.gameObject.activeSelf);
        // The board is centred in its rect: the ring's corners lie opposite each other.
        Assert.Equal(-(Vector2)s[0, 0].pos, (Vector2)s[5, 5].pos);
        // The inner corners (1,1) and (4,4) also mirror each other, so the tiles are centred as
        // well as the ring.
        Assert.Equal(-s[1, 1].GetComponent<RectTransform>().anchoredPosition, s[4, 4].GetComponent<RectTransform>().anchoredPosition);
        // Eight pairs have to go; each round removes one pair or waits out a reshuffle, and 40
        // rounds bound the loop if the board never clears.
        for (int round = 0; round < 40 && s.game.tileNum > 0; round++)
        {
            bool removed = false;
            List<Tile> live = s.cells.Cast<Tile>().Where(t => t.type).ToList();
            foreach (Tile a in live)
            {
                // Every same-picture partner is tried, since a twin may be blocked while another
                // can be reached.
                foreach (Tile b in live.Where(b => b != a && b.idTex == a.idTex))
                {
                    Host.Click(a.gameObject);
                    Host.Click(b.gameObject);
                    // A partner whose type is now false was paired and removed.
                    if (!b.type) { removed = true; break; }
                    // The failed partner stays picked, so clicking it again clears the pick before
                    // the next try.
                    Host.Click(b.gameObject);
                }
                if (removed) break;
            }
            // Stuck: the check reshuffles the board half a second later.
            Host.Run(removed ? 0.1f : 2f);
        }
        // Winning leaves no tiles, sets win and gameOver, shows the win panel and hides the board.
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
        // Pictures 6 and 7 differ: the first pick is dropped and (3,2) becomes the new pick.
        s.Click(3, 2);
        Assert.True(s[1, 2].type && s[3, 2].type);
        Assert.False(Selected(s[1, 2]));
        Assert.True(Selected(s[3, 2]));
        // Clicking the picked tile again unpicks it.
        s.Click(3, 2);
        Assert.False(Selected(s[3, 2]));
        // (2,2) is walled in on all four sides, so its twin cannot be reached.
        s.Click(2, 2);
        // Both tiles show picture 5, but each way out of (2,2) is blocked by 6, 7, 8 or 9.
        s.Click(4, 4);
        Assert.True(s[2, 2].type && s[4, 4].type);
        s.Click(4, 4);
        // A pair that fails draws no lines.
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
        // Picture 8 at (2,1) and (4,1): the path drops to the ring at y 0, runs along it and comes
        // back up, two corners and three lines.
        s.Click(4, 1);
        Assert.False(s[2, 1].type || s[4, 1].type);
        Assert.Equal(3, s.Lines);
        // 10 tiles less three pairs leaves 4.
        Assert.Equal(4, s.game.tileNum);
        // The path lines are hidden again within 0.3 s.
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
        // The pick at (4,4) is made before the reshuffle, to check what becomes of it afterwards.
        s.Click(4, 4);
        // 1.5 s covers the half-second check and the reshuffle after it.
        Host.Run(1.5f);
        Tile[] after = s.cells.Cast<Tile>().Where(t => t.type).ToArray();
        Assert.Equal(6, after.Length);
        // No cell that held a tile before holds one after, so every tile has been moved to a cell
        // that was empty.
        Assert.Empty(after.Intersect(before));
        // The reshuffle keeps the same pictures: two 1s and one each of 10 to 13.
        Assert.Equal(new[] { 1, 1, 10, 11, 12, 13 }, after.Select(t => t.idTex).OrderBy(i => i));
        Assert.False(s.game.actoSpawn);
        // The tile picked before the reshuffle is empty now; a tile with its old picture starts a
        // new pick instead of pairing with it.
        Tile picked = s[4, 4];
        Assert.False(picked.type);
        foreach (Tile t in after.Where(t => t.idTex == picked.idTex)) Host.Click(t.gameObject);
        // The count stays at 6, so none of these clicks removed a pair.
        Assert.Equal(6, s.game.tileNum);
    }

    [Fact]
    public void LinkGameTimeOutLosesAndARetryStartsClean()
    {
        Link s = LinkScene();
        // Some boards start stuck and are reshuffled, which puts the hint off past 10 s.
        Random.InitState(104);
        Host.Click(s.start);
        // After 10 s with no match a pair is hinted; picking one of it drops the hint.
        Host.Run(10.6f, 0.1f);
        // Hinted tiles are tinted yellow; exactly two are, with the same picture.
        Tile[] hint = s.cells.Cast<Tile>().Where(t => t.GetComponent<Image>().color.Equals(Color.yellow)).ToArray();
        Assert.Equal(2, hint.Length);
        Assert.Equal(hint[0].idTex, hint[1].idTex);
        Host.Click(hint[0].gameObject);
        // Picking one hinted tile sets both back to white.
        Assert.All(hint, t => Assert.Equal(Color.white, t.GetComponent<Image>().color));
        // The second click unpicks it, and the click on (1,1) leaves a pick pending when time runs
        // out.
        Host.Click(hint[0].gameObject);
        s.Click(1, 1);
        // 121 s runs past the 120 s of a game, the value that Restart sets again below.
        Host.Run(121f, 0.5f);
        Assert.True(s.game.gameOver);
        Assert.False(s.game.win);
        Assert.True(s.game.objFail.activeSelf);
        Assert.False(s.game.objWin.activeSelf);
        // The clock shows three decimals and stops at zero.
        Assert.Equal("0.000", s.game.texGameTime.text);
        Assert.Equal(0f, s.game.progress.fillAmount);

        // Retry deals a full board of 16 and resets the clock to 120 s.
        Host.Click(s.retry);
        Assert.Equal(16, s.game.tileNum);
        Assert.Equal(120f, s.game.gameTime);
        // The first click of the new game is a first pick, even next to a twin of the tile picked
        // in the last one.
        s[2, 1].Init(s[1, 1].idTex);
        s.Click(2, 1);
        Assert.Equal(16, s.game.tileNum);
        Assert.True(Selected(s[2, 1]));
        // The clock sounds again once less than 30 s are left.
        AudioSource audio = AppBoot.instance.sound.GetComponent<AudioSource>();
        // After 89 s, 31 s are left and the clock sound is still quiet; 1.5 s more leaves under 30
        // s and it plays.
        Host.Run(89f, 0.5f);
        Assert.False(audio.isPlaying);
        Host.Run(1.5f, 0.5f);
        Assert.True(audio.isPlaying);
    }

    // ---- bead riddle ----

    [Fact]
    public void BeadGameWinsOnlyWithTheBeadsStrungInOrder()
    {
        // Resets the world before loading this scene, as the other scenes after the link game do.
        World.Reset();
        BeadGame g = null;
        Host.Load(() =>
        {
            Transform root = Ui("BeadGame", null).transform;
            g = root.gameObject.AddComponent<BeadGame>();
            g.beadPrefab = Ui("bead", root, typeof(Image), typeof(Button));
            g.trans1 = Ui("ground", root).transform;
            g.trans2 = Ui("string", root).transform;
            g.info = Ui("info", root, typeof(Text)).GetComponent<Text>();
            g.objGameOver = Ui("gameOver", root);
        });
        Host.Step(0.02f);
        // Start creates the beads; listeners are added after it, on the created objects.
        Bead[] beads = g.bead;
        foreach (Bead b in beads) OnClick(b.gameObject, () => g.SelectTile(b.gameObject));
        Assert.False(g.objGameOver.activeSelf);
        Assert.Equal(6, beads.Select(b => b.index).Distinct().Count());
        Assert.All(beads, b => Assert.Equal(g.trans1, b.transform.parent));
        // Six beads 84 apart around 0: 2.5 times 84 gives the outer 210.
        Assert.Equal(new float[] { -210, -126, -42, 42, 126, 210 }, beads.Select(b => b.GetComponent<RectTransform>().anchoredPosition.x).OrderBy(v => v));
        // The riddle names all six colours, each bead's in its clue.
        string[] names = { "红色", "黄色", "绿色", "蓝色", "黑色", "白色" };
        Assert.StartsWith("我只记得\"", g.info.text);
        Assert.EndsWith("请你吃麻辣烫", g.info.text);
        Assert.All(names, n => Assert.Contains(n, g.info.text));
        Assert.DoesNotContain("{", g.info.text);

        // Beads 1 and 0 are strung in swapped order, so all six end up on the string without a
        // win.
        foreach (int i in new[] { 1, 0, 2, 3, 4, 5 }) Host.Click(beads[i].gameObject);
        Assert.All(beads, b => Assert.Equal(g.trans2, b.transform.parent));
        // The string fills from y -250 upward in steps of 85; bead 0 went on second, so it sits at
        // -165.
        Assert.Equal(-250 + 85, beads[0].GetComponent<RectTransform>().anchoredPosition.y);
        Assert.False(g.objGameOver.activeSelf);
        // A strung bead clicked again goes back to the ground, and the row re-centres.
        Host.Click(beads[1].gameObject);
        Host.Click(beads[0].gameObject);
        Assert.Equal(g.trans1, beads[0].transform.parent);
        // Bead 1 went back first, so with two beads on the ground at -42 and 42, bead 0 takes 42.
        Assert.Equal(42, beads[0].GetComponent<RectTransform>().anchoredPosition.x);
        // With 1 and 0 gone, bead 2 moves down to the first place on the string.
        Assert.Equal(-250, beads[2].GetComponent<RectTransform>().anchoredPosition.y);
        foreach (int i in new[] { 2, 3, 4, 5 }) Host.Click(beads[i].gameObject);
        // 282 sends the rest back to the ground, then the beads are strung in array order, which
        // wins here.
        foreach (int i in new[] { 0, 1, 2, 3, 4, 5 }) Host.Click(beads[i].gameObject);
        Assert.True(g.objGameOver.activeSelf);
    }

    // ---- merge ----

    static NumberGame NumberScene(int startTiles)
    {
        World.Reset();
        NumberGame g = null;
        Host.Load(() =>
        {
            Transform root = Ui("NumberGame", null).transform;
            g = root.gameObject.AddComponent<NumberGame>();
            g.game = Ui("game", root).transform;
            // The prefab's children imgNum and texNum are what each tile shows its sprite and
            // number through.
            g.tilePrefab = Ui("num", g.game, typeof(Image));
            Ui("imgNum", g.tilePrefab.transform, typeof(Image));
            Ui("texNum", g.tilePrefab.transform, typeof(Text));
            g.dragArea = Ui("dragArea", root, typeof(Image));
            // width is the cell spacing: cell (x, y) sits at ((x - 1.5) * 100, (y - 1.5) * 100).
            g.width = 100;
            g.startMin = startTiles;
            // The upper bound is one more than the lower, and exactly startTiles tiles appear, so
            // the range acts as exclusive at the top.
            g.startMax = startTiles + 1;
        });
        Host.Step(0.02f);
        return g;
    }

    /// <summary>
    /// One row as exponents, from x 0 to 3.
    /// </summary>
    static int[] Row(NumberGame g, int row) { return Enumerable.Range(0, 4).Select(i => g.allNum[i, row].num).ToArray(); }

    /// <summary>
    /// Counts the cells whose exponent is above 0.
    /// </summary>
    static int Tiles(NumberGame g) { return g.allNum.Cast<Number>().Count(n => n.num > 0); }

    static void Swipe(NumberGame g, float dx, float dy)
    {
        // A drag across the drag area; its dx and dy pick the direction.
        Host.Drag(g.dragArea, new Vector2(500, 300), new Vector2(500 + dx, 300 + dy));
    }

    [Fact]
    public void NumberGameSwipeSlidesMergesAndSpawns()
    {
        NumberGame g = NumberScene(2);
        Number[] shown = g.allNum.Cast<Number>().Where(n => n.num > 0).ToArray();
        Assert.Equal(2, shown.Length);
        Assert.All(shown, n => Assert.Equal(Vector3.one, n.transform.localScale));
        // The text shows 2 to the power of the exponent, and the sprite name ends in the exponent.
        Assert.All(shown, n => Assert.Equal(Mathf.Pow(2, n.num).ToString(), n.texNum.text));
        Assert.All(shown, n => Assert.Equal("Pirate_rank_00" + n.num, n.imgNum.sprite.name));
        // Cell (0, 3) is at (-1.5 * 100, 1.5 * 100).
        Assert.Equal(new Vector2(-150, 150), g.allNum[0, 3].rectTransform.anchoredPosition);
        // A single 2 at (0, 0); the start tiles are cleared.
        SetBoard(g, new[] { 1, 0, 0, 0 });
        // A swipe that is mostly right counts as right.
        Swipe(g, 200, 20);
        Swipe(g, 0, 200);
        // The tile slides over 0.2 s; the second swipe came while it slid and is dropped.
        Host.Run(0.1f);
        // Halfway through the 0.2 s slide, the tile is between its start at -150 and its end at
        // 150.
        Assert.InRange(g.allNum[0, 0].rectTransform.anchoredPosition.x, -140, 140);
        Host.Run(0.2f);
        Assert.Equal(1, g.allNum[3, 0].num);
        // The moved 2 plus one new tile gives 2.
        Assert.Equal(2, Tiles(g));
        // Once the slide ends, every cell is back at its grid place, scaled to one if filled and
        // to zero if empty.
        Assert.All(g.allNum.Cast<Number>(), n => Assert.Equal(new Vector2((n.x - 1.5f) * 100, (n.y - 1.5f) * 100), n.rectTransform.anchoredPosition));
        Assert.All(g.allNum.Cast<Number>(), n => Assert.Equal(n.num > 0 ? Vector3.one : Vector3.zero, n.transform.localScale));
    }

    // Sets the board: rows from the bottom, exponents (0 empty).
    static void SetBoard(NumberGame g, params int[][] rows)
    {
        for (int j = 0; j < 4; j++)
            for (int i = 0; i < 4; i++)
            {
                // Rows past those given are emptied.
                g.allNum[i, j].targetNum = j < rows.Length ? rows[j][i] : 0;
                // SetStage shows targetNum on the cell.
                g.allNum[i, j].SetStage();
            }
    }

    [Fact]
    public void NumberGameMergesOncePerCellAndEdgeFirst()
    {
        NumberGame g = NumberScene(0);
        // Right: 2 2 2 _ gives _ _ 2 4; 4 _ _ 4 gives one 8; 2 2 4 4 gives _ _ 4 8; 8 4 2 4 stays.
        SetBoard(g, new[] { 1, 1, 1, 0 }, new[] { 2, 0, 0, 2 }, new[] { 1, 1, 2, 2 }, new[] { 3, 2, 1, 2 });
        Swipe(g, 200, 0);
        Host.Run(0.3f);
        Assert.Equal(new[] { 1, 2 }, Row(g, 0).Skip(2));
        Assert.Equal(3, Row(g, 1)[3]);
        Assert.Equal(new[] { 2, 3 }, Row(g, 2).Skip(2));
        Assert.Equal(new[] { 3, 2, 1, 2 }, Row(g, 3));
        // 2 + 1 + 2 + 4 tiles after the swipe, plus the one new tile, gives 10.
        Assert.Equal(10, Tiles(g));
        // Down on a column of 2 2 4 4 from the bottom: 4 8 _ _.
        SetBoard(g, new[] { 1, 0, 0, 0 }, new[] { 1, 0, 0, 0 }, new[] { 2, 0, 0, 0 }, new[] { 2, 0, 0, 0 });
        // A swipe that is mostly down moves each column toward y 0.
        Swipe(g, 10, -200);
        Host.Run(0.3f);
        Assert.Equal(new[] { 2, 3 }, new[] { g.allNum[0, 0].num, g.allNum[0, 1].num });
        // Two merged tiles plus one new tile.
        Assert.Equal(3, Tiles(g));
        // A swipe that moves nothing spawns nothing.
        SetBoard(g, new[] { 1, 2, 0, 0 });
        // The 2 and the 4 already touch the left edge and differ, so nothing moves and nothing is
        // added.
        Swipe(g, -200, 0);
        Host.Run(0.3f);
        Assert.Equal(2, Tiles(g));
    }

    // ---- sum to 36 ----

    static NumberSumGame SumScene(int pairs, float totalTime = 120f)
    {
        World.Reset();
        NumberSumGame g = null;
        Host.Load(() =>
        {
            Transform root = Ui("NumberSumGame", null).transform;
            g = root.gameObject.AddComponent<NumberSumGame>();
            g.x = g.y = 4;
            g.width = 100;
            g.game = Ui("game", root).transform;
            g.horLine = Ui("horLine", g.game, typeof(Image));
            g.verLine = Ui("verLine", g.game, typeof(Image));
            g.numPrefab = Ui("num", g.game, typeof(Image), typeof(Button));
            Ui("text", g.numPrefab.transform, typeof(Text));
            Ui("star", g.numPrefab.transform, typeof(Image)).SetActive(false);
            g.texGameTime = Ui("time", root, typeof(Text)).GetComponent<Text>();
            // startCount is the number of pairs dealt, each pair summing to 36.
            g.startCount = pairs;
            g.totalTime = totalTime;
        });
        Host.Step(0.02f);
        // includeInactive is true, so empty and hidden cells are wired as well.
        foreach (NumberSumGame.TileNum t in g.game.GetComponentsInChildren<NumberSumGame.TileNum>(true))
            OnClick(t.gameObject, () => g.SelectTile(t.gameObject));
        return g;
    }

    static NumberSumGame.TileNum[] Filled(NumberSumGame g)
    {
        return g.game.GetComponentsInChildren<NumberSumGame.TileNum>(true).Where(t => t.num > 0).ToArray();
    }

    static bool Star(NumberSumGame.TileNum t) { return t.star.gameObject.activeSelf; }

    [Fact]
    public void NumberSumGameClearsPairsOf36UntilTheBoardFills()
    {
        NumberSumGame g = SumScene(3);
        NumberSumGame.TileNum[] filled = Filled(g);
        // Three pairs fill 6 of the 16 cells and leave 10 on the empty list.
        Assert.Equal(6, filled.Length);
        Assert.Equal(10, g.allEmptyNum.Count);
        // Three pairs of 36 sum to 108.
        Assert.Equal(108, filled.Sum(t => t.num));
        Assert.All(filled, t => Assert.Equal(t.num.ToString(), t.texNum.text));
        NumberSumGame.TileNum a = filled[0];
        NumberSumGame.TileNum b = filled.First(t => t != a && t.num + a.num == 36);
        // b is a twin of a that makes 36; c is a cell that does not.
        NumberSumGame.TileNum c = filled.First(t => t != a && t.num + a.num != 36);
        // A pick that does not make 36 moves the star.
        Host.Click(a.gameObject);
        Host.Click(c.gameObject);
        Assert.False(Star(a));
        Assert.True(Star(c));
        Host.Click(a.gameObject);
        Host.Click(b.gameObject);
        // a and b are cleared; c keeps its number.
        Assert.True(a.num == 0 && b.num == 0 && c.num > 0);
        Assert.Equal(Vector3.zero, a.transform.localScale);
        Assert.False(Star(a) || Star(b));
        // The two cleared cells join the 10 empty ones.
        Assert.Equal(12, g.allEmptyNum.Count);
        // New pairs come every few seconds until no cell is free.
        Host.Run(3.1f);
        // After 3.1 s a new pair fills two of the 12 free cells.
        Assert.Equal(6, Filled(g).Length);
        Host.Run(30f, 0.1f);
        Assert.True(g.gameOver);
        // The game ends once all 16 cells are filled.
        Assert.Equal(16, Filled(g).Length);
        Assert.Empty(g.allEmptyNum);
        NumberSumGame.TileNum[] full = Filled(g);
        Host.Click(full[0].gameObject);
        Host.Click(full.First(t => t != full[0] && t.num + full[0].num == 36).gameObject);
        // Once the game is over, a pair of 36 is not cleared.
        Assert.Equal(16, Filled(g).Length);
    }

    [Fact]
    public void NumberSumGameEndsOnTimeOrAnEmptyBoardAndNoCellPairsWithItself()
    {
        // One pair and a 5 s clock.
        NumberSumGame g = SumScene(1, 5f);
        NumberSumGame.TileNum[] pair = Filled(g);
        // An empty cell is given 18 by hand and taken off the empty list, so a cell paired with
        // itself would make 36.
        NumberSumGame.TileNum t18 = g.allEmptyNum[0];
        g.allEmptyNum.Remove(t18);
        t18.SetNum(18);
        Host.Click(t18.gameObject);
        Host.Click(t18.gameObject);
        Assert.Equal(18, t18.num);
        // Clicking it twice does not clear it; 16 less the pair and this cell leaves 13 distinct
        // empty cells.
        Assert.Equal(13, g.allEmptyNum.Distinct().Count());
        // At 4 s the game goes on; past 5 s it ends and the clock shows zero.
        Host.Run(4f, 0.1f);
        Assert.False(g.gameOver);
        Host.Run(1.1f, 0.1f);
        Assert.True(g.gameOver);
        Assert.Equal("0.000", g.texGameTime.text);

        g = SumScene(1);
        pair = Filled(g);
        Host.Click(pair[0].gameObject);
        Host.Click(pair[1].gameObject);
        Assert.Empty(Filled(g));
        // Once the only pair is cleared, the game ends within 3.1 s and no new pair comes.
        Host.Run(3.1f);
        Assert.True(g.gameOver);
        Assert.Empty(Filled(g));
    }

    // ---- lights-out picture ----

    static PicturePuzzleGame PuzzleScene()
    {
        World.Reset();
        PicturePuzzleGame g = null;
        Host.Load(() =>
        {
            Transform root = Ui("PicturePuzzleGame", null).transform;
            g = root.gameObject.AddComponent<PicturePuzzleGame>();
            g.game = Ui("game", root).transform;
            g.picturePrefab = Ui("picture", g.game, typeof(Button));
            PuzzlePicture p = g.picturePrefab.AddComponent<PuzzlePicture>();
            p.img1 = Ui("img1", g.picturePrefab.transform, typeof(Image)).GetComponent<Image>();
            p.img2 = Ui("img2", g.picturePrefab.transform, typeof(Image)).GetComponent<Image>();
            // Sixteen sprites for each face: the board is 4 by 4.
            g.img1 = Enumerable.Range(0, 16).Select(i => Resources.Load<Sprite>("Puzzle/a" + i)).ToArray();
            g.img2 = Enumerable.Range(0, 16).Select(i => Resources.Load<Sprite>("Puzzle/b" + i)).ToArray();
            g.objGameOver = Ui("gameOver", root);
            g.objFail = Ui("fail", g.objGameOver.transform);
            g.objWin = Ui("win", g.objGameOver.transform);
            g.texGameTime = Ui("time", root, typeof(Text)).GetComponent<Text>();
        });
        Host.Step(0.02f);
        foreach (PuzzlePicture p in g.allPicture) OnClick(p.gameObject, () => g.SelectPicture(p.gameObject));
        return g;
    }

    /// <summary>
    /// A copy, so later taps do not change the snapshot.
    /// </summary>
    static int[,] Stage(PicturePuzzleGame g) { return (int[,])g.stage.Clone(); }

    /// <summary>
    /// Counts the cells that differ between two stages.
    /// </summary>
    static int Flipped(int[,] a, int[,] b) { return a.Cast<int>().Zip(b.Cast<int>(), (u, v) => u != v ? 1 : 0).Sum(); }

    [Fact]
    public void PicturePuzzleTapsFlipTheCrossAndAUniformBoardWins()
    {
        PicturePuzzleGame g = PuzzleScene();
        Assert.False(g.objGameOver.activeSelf);
        PuzzlePicture p12 = g.allPicture[1, 2];
        // index is x + 4 * y: 1 + 4 * 2 = 9, and the tile shows sprite b9.
        Assert.Equal(9, p12.index);
        Assert.Equal("b9", p12.img2.sprite.name);
        // Stage 1 shows img2 and stage 0 shows img1.
        Assert.All(g.allPicture.Cast<PuzzlePicture>(), p => Assert.Equal(p.stage == 1, p.img2.gameObject.activeSelf));
        Assert.All(g.allPicture.Cast<PuzzlePicture>(), p => Assert.Equal(p.stage == 0, p.img1.gameObject.activeSelf));
        // Centre, edge and corner taps flip 5, 4 and 3 tiles: the tile and its neighbours.
        foreach (var (x, y, n) in new[] { (1, 2, 5), (3, 1, 4), (0, 0, 3) })
        {
            int[,] before = Stage(g);
            Host.Click(g.allPicture[x, y].gameObject);
            Assert.Equal(n, Flipped(before, g.stage));
            Assert.NotEqual(before[x, y], g.stage[x, y]);
            // The neighbours right and below are checked only when they are on the board.
            if (x < 3) Assert.NotEqual(before[x + 1, y], g.stage[x + 1, y]);
            if (y > 0) Assert.NotEqual(before[x, y - 1], g.stage[x, y - 1]);
        }
        // The tiles' own stage stays in step with the game's stage array.
        Assert.All(g.allPicture.Cast<PuzzlePicture>(), p => Assert.Equal(g.stage[p.x, p.y], p.stage));
        // From a board all of one picture but one cross, that cross's tap wins.
        foreach (PuzzlePicture p in g.allPicture) g.stage[p.x, p.y] = 1;
        // The cross around (2,2) is the only part at 0, so its tap makes all 16 read 1.
        g.stage[2, 2] = g.stage[1, 2] = g.stage[3, 2] = g.stage[2, 1] = g.stage[2, 3] = 0;
        Host.Click(g.allPicture[2, 2].gameObject);
        Assert.True(g.gameOver);
        Assert.True(g.objWin.activeSelf);
        Assert.False(g.objFail.activeSelf);
        // The game-over panel shows one frame after the win.
        Host.Step(0.02f);
        Assert.True(g.objGameOver.activeSelf);
    }

    [Fact]
    public void PicturePuzzleLosesAfterThirtySeconds()
    {
        PicturePuzzleGame g = PuzzleScene();
        // At 29 s the game goes on; by 30.5 s it is lost.
        Host.Run(29f, 0.5f);
        Assert.False(g.gameOver);
        Host.Run(1.5f, 0.5f);
        Assert.True(g.gameOver);
        Assert.True(g.objGameOver.activeSelf && g.objFail.activeSelf);
        Assert.False(g.objWin.activeSelf);
        // The clock shows whole seconds when it stops.
        Assert.Equal("0", g.texGameTime.text);
    }

    // ---- squirrel shooting ----

    internal static SkeletonGraphic Spine(string name, Transform parent)
    {
        SkeletonGraphic s = Ui(name, parent).AddComponent<SkeletonGraphic>();
        // Each skeleton gets a fresh, empty data asset.
        s.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        return s;
    }

    // The animation a skeleton plays on its first track.
    internal static string Playing(Spine.AnimationState state) { return state.GetCurrent(0).Animation.Name; }

    [Fact]
    public void SquirrelShootingScoresHitsAndCostsLivesForMisses()
    {
        World.Reset();
        UISquirrel g = null;
        GameObject fire = null;
        Host.Load(() =>
        {
            Transform root = Ui("UISquirrel", null).transform;
            g = root.gameObject.AddComponent<UISquirrel>();
            g.bottomNode = Ui("bottom", root).transform;
            g.skeBattery = Spine("battery", g.bottomNode);
            g.skeCannon = Spine("cannon", g.skeBattery.transform);
            g.skeDoubleHit = Spine("doubleHit", root);
            g.skeShell = Spine("shell", g.bottomNode);
            BoxCollider shellBox = g.skeShell.gameObject.AddComponent<BoxCollider>();
            // A trigger with a kinematic Rigidbody, so the shell reports overlaps with the
            // squirrels' colliders.
            shellBox.isTrigger = true;
            shellBox.size = new Vector3(20, 20, 10);
            g.skeShell.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            g.objSquirrel = Ui("squirrel", g.bottomNode);
            Spine("spine", g.objSquirrel.transform);
            // 4000 wide, so a shell crossing a squirrel's runway touches it at any x.
            g.objSquirrel.AddComponent<BoxCollider>().size = new Vector3(4000, 40, 10);
            g.objRunway = Ui("runway", g.bottomNode);
            g.fireBarNode = Ui("fireBar", root).transform;
            g.fireBar = Ui("bar", g.fireBarNode, typeof(Image)).GetComponent<Image>();
            g.fireEffectTween = Ui("effect", g.fireBarNode).AddComponent<DG.Tweening.DOTweenAnimation>();
            g.texScore = Ui("score", root, typeof(Text)).GetComponent<Text>();
            g.starBg = new Image[2];
            g.star = new Image[2];
            for (int i = 0; i < 2; i++)
            {
                g.starBg[i] = Ui("starBg", root, typeof(Image)).GetComponent<Image>();
                g.star[i] = Ui("star", root, typeof(Image)).GetComponent<Image>();
            }
            g.life = 2;
            g.squirrelSpeed = new float[] { 40 };
            // Two runways, at 300 and 450.
            g.squirrelPosY = new float[] { 300, 450 };
            g.min_x = -500;
            g.max_x = 500;
            g.min_y = 300;
            g.max_y = 450;
            g.runWayScore = new[] { 10, 20 };
            g.speedScore = new[] { 5 };
            // Reading from the test below, the hits of one shell score doubleHitScore[1] and [2].
            g.doubleHitScore = new[] { 0, 100, 200 };
            // Two squirrels at start.
            g.startMinNum = g.startMaxNum = 2;
            g.squirreSpan = 1000;
            g.cannonMoveSpeed = 100;
            g.minSkeBattery_x = -300;
            g.maxSkeBattery_x = 300;
            g.shellSpeed = 325;
            fire = Ui("fire", root);
            OnClick(fire, g.Fire);
        });
        Host.Step(0.02f);
        Assert.Same(g, UISquirrel.instance);
        Squirrel[] squirrels = g.bottomNode.GetComponentsInChildren<Squirrel>();
        Assert.Equal(2, squirrels.Length);
        float[] x0 = squirrels.Select(q => q.transform.localPosition.x).ToArray();
        float battery = g.skeBattery.transform.localPosition.x;
        // Fire does nothing until the power bar is full.
        Host.Click(fire);
        // The power bar is still filling, so the cannon keeps playing ignition.
        Host.Run(1.1f);
        Assert.Equal("ignition", Playing(g.skeCannon.AnimationState));
        Assert.NotEqual(battery, g.skeBattery.transform.localPosition.x);
        for (int i = 0; i < 2; i++)
            Assert.Equal(squirrels[i].moveDir == 0 ? 44 : -44, squirrels[i].transform.localPosition.x - x0[i], 0);
        Assert.All(squirrels, q => Assert.Equal("run", Playing(q.skeSquirrel.AnimationState)));

        // One shell through both runways: two hits, the second a double hit.
        Host.Click(fire);
        Assert.Equal("FireStarter", Playing(g.skeCannon.AnimationState));
        Host.Run(3.5f);
        // Each squirrel's runway score, 5 speed score per hit, then 100 and 200 for the two hits.
        int score = squirrels.Sum(q => g.runWayScore[q.runWay]) + 5 + 5 + 100 + 200;
        Assert.Equal(score, g.score);
        Assert.Equal(score.ToString(), g.texScore.text);
        Assert.True(g.skeDoubleHit.gameObject.activeSelf);
        Assert.Equal("two", Playing(g.skeDoubleHit.AnimationState));
        Assert.All(squirrels, q => Assert.False(q.gameObject.activeSelf || q.use));
        // A shell that hits costs no life.
        Assert.Equal(2, g.life);

        // Two shells that hit nothing: a life each, then Fire is refused.
        for (int life = 1; life >= 0; life--)
        {
            Host.Click(fire);
            Host.Run(3.5f);
            Assert.Equal(life, g.life);
            // Each miss hides the star at the index of the lives left.
            Assert.False(g.starBg[life].gameObject.activeSelf || g.star[life].gameObject.activeSelf);
        }
        Assert.True(g.lose);
        // With lives gone, Fire is refused: the cannon shows ignition and the score stays.
        Host.Click(fire);
        Host.Run(1f);
        Assert.Equal("ignition", Playing(g.skeCannon.AnimationState));
        Assert.Equal(score, g.score);
    }

    // ---- treasure dig ----

    [Fact]
    public void TreasureDigTellsHowFarAndFindsTheTreasure()
    {
        World.Reset();
        UITreasure g = null;
        GameObject area = null;
        Host.Load(() =>
        {
            Transform root = Ui("UITreasure", null).transform;
            g = root.gameObject.AddComponent<UITreasure>();
            // The canvas is in screen pixels, bottom at the screen's lower left.
            g.bottom = Ui("bottom", root).transform;
            area = Ui("area", g.bottom);
            g.polygonCollider2D = area.AddComponent<PolygonCollider2D>();
            // The ground is 1136 by 400 screen pixels; clicks above y 400 fall outside it.
            g.polygonCollider2D.points = new[] { new Vector2(0, 0), new Vector2(1136, 0), new Vector2(1136, 400), new Vector2(0, 400) };
            OnClick(area, g.Search);
            g.treasurePoint = Ui("treasure", root).transform;
            g.npc1 = Spine("npc1", g.bottom);
            g.npc2 = Spine("npc2", g.bottom);
            // Both NPCs start at x 568, the middle of the ground.
            g.npc1.rectTransform.anchoredPosition = g.npc2.rectTransform.anchoredPosition = new Vector2(568, 100);
            g.skePoint = Spine("point", g.bottom);
            g.skeHole = Spine("hole", g.bottom);
            g.tipsNode = Ui("tips", root).transform;
            g.tips1 = Ui("tip", root).transform;
            Ui("text", g.tips1, typeof(Text));
            g.tips1.gameObject.SetActive(false);
            g.skeHole.gameObject.SetActive(false);
            g.tips2 = Ui("tip2", root).transform;
            g.radius = 0;
            g.rate = 1;
            g.size = 100;
            g.digAnimationCount = 1;
            g.speed = 2000;
            g.angle = 30;
        });
        Host.Step(0.02f);
        SkeletonGraphic npc = g.npc1.gameObject.activeSelf ? g.npc1 : g.npc2;
        // Exactly one of the two NPCs is shown.
        Assert.NotEqual(g.npc1.gameObject.activeSelf, g.npc2.gameObject.activeSelf);
        // The treasure lies at screen (568, 174): its point is 146 below the centre.
        Func<float, string> dig = x =>
        {
            // The NPC should face the way it runs: +1 toward a larger x, -1 toward a smaller one.
            float from = npc.transform.localPosition.x;
            Host.Mouse(new Vector3(x, 174));
            Host.Step(0.02f);
            Host.Click(area);
            Assert.Equal(1, g.stage);
            Assert.Equal("run", Playing(npc.AnimationState));
            Assert.Equal(Math.Sign(x - from), npc.transform.localScale.x);
            Host.Run(2f);
            Text[] tips = g.tipsNode.GetComponentsInChildren<Text>();
            // Stage 3 means found; otherwise the newest tip text is returned.
            return g.stage == 3 ? "win" : tips[tips.Length - 1].text;
        };
        // 1130 is 562 from the treasure's x of 568.
        Assert.Equal("很远", dig(1130));
        Assert.True(g.tips2.gameObject.activeSelf);
        Assert.Equal("stand", Playing(npc.AnimationState));
        // 918 is 350 away and 418 is 150 away, each closer than the last.
        Assert.Equal("不远", dig(918));
        Assert.Equal("很近", dig(418));
        // A click off the ground does nothing.
        Host.Mouse(new Vector3(568, 500));
        Host.Step(0.02f);
        Host.Click(area);
        // A click at y 500 misses the ground, so stage stays 0.
        Assert.Equal(0, g.stage);
        // 600 is 32 away, which is close enough to dig it up.
        Assert.Equal("win", dig(600));
        Assert.Equal("win", Playing(npc.AnimationState));
        Assert.False(g.tips2.gameObject.activeSelf);
        // Four digs leave four holes.
        Assert.Equal(4, g.bottom.GetComponentsInChildren<SkeletonGraphic>().Count(h => h.name.StartsWith("hole")));
        // A click after the find leaves stage at 3.
        Host.Click(area);
        Assert.Equal(3, g.stage);
    }
}
