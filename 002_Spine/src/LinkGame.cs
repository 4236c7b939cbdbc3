/*
 * Runs a timed tile-matching game on an x by y grid whose outer ring stays empty, so link paths
 * can run around the playing field. Start builds the grid once; Restart fills the inner cells with
 * shuffled pairs and starts the Check coroutine. Two clicks pass a pair to Compare, which tries a
 * straight link, then one corner, then two corners, removes the pair on success and draws the path
 * through linePos and ShowLine. Check then looks for any linkable pair to use as a hint, or moves
 * the remaining tiles when none exists. Update counts the timer down and ends the game at zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 连连看游戏逻辑
/// </summary>
public class LinkGame : MonoBehaviour
{
    /// <summary>
    /// Selects what CheckTwoStep appends to linePos: two adds the corner and the end tile, three
    /// also adds the cell the one-corner check started from.
    /// </summary>
    private enum StepType
    {
        one, two, three
    }

    public GameObject tilePrefab;
    public GameObject tileBg;
    /// <summary>
    /// Grid size in cells including the empty border ring, so the playable area is (x-2) by (y-2);
    /// width is overwritten in Start with the cell size in UI units.
    /// </summary>
    public int x, y, width;
    /// <summary>
    /// Current selection: tileA holds the first click, tileB holds the second click only until
    /// Compare has run.
    /// </summary>
    Tile tileA, tileB;
    /// <summary>
    /// Shared result flag written by Compare and by the two-tile CheckGame.
    /// </summary>
    bool destroy = false;
    public Transform game;
    /// <summary>
    /// Indexed [column, row]; border cells start with type false and stay empty, inner cells have
    /// type true while they hold a tile.
    /// </summary>
    Tile[,] allTile;
    StepType stepType;

    /// <summary>
    /// Segment images for drawing a link; a two-corner path uses three of them.
    /// </summary>
    public RectTransform[] line;
    public Image progress;

    /// <summary>
    /// Hint pair found by the last successful CheckGame scan; they glow after ten seconds without a
    /// removal.
    /// </summary>
    Tile prompt1;
    Tile prompt2;

    public bool gameOver = false;
    public bool startGame = false;
    /// <summary>
    /// True while Check is moving tiles around; SelectTile ignores clicks then.
    /// </summary>
    public bool actoSpawn = false;

    public bool gamePause = false;
    public float gameTime = 0f;
    public float totalTime = 120;

    /// <summary>
    /// Bag of texture ids, each added twice, that Spawn deals out to the inner cells.
    /// </summary>
    List<int> tilesTex;

    public GameObject objGameOver;
    public GameObject objFail;
    public GameObject objWin;

    public GameObject objStart;

    public Text texGameTime;

    /// <summary>
    /// 地图上剩余块数
    /// </summary>
    public int tileNum = 0;
    /// <summary>
    /// 是否已经胜利
    /// </summary>
    public bool win = false;

    /// <summary>
    /// Points of the link path, starting at the first clicked tile; ShowLine draws one segment
    /// between each consecutive pair.
    /// </summary>
    List<Vector3> linePos = new List<Vector3>();

    void Start()
    {
        allTile = new Tile[x, y];
        // Sizes cells so the inner grid fits the game rect: for a 600 by 800 rect with x = 8 and y
        // = 10, 600/6 - 5 = 95 and 800/8 - 5 = 95, so width is 95. The prefab is resized before
        // CreatTile clones it so every tile gets that size.
        width = (int)(game.GetComponent<RectTransform>().rect.width / (x - 2)) - 5;
        int h = (int)(game.GetComponent<RectTransform>().rect.height / (y - 2)) - 5;
        width = Mathf.Min(width, h);

        tilePrefab.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, width);
        tilePrefab.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        CreatTile();
        print(game.GetComponent<RectTransform>().rect.width);
        // Templates are hidden only after cloning; each clone was activated on its own in
        // CreatTile.
        tilePrefab.SetActive(false);

        game.gameObject.SetActive(false);
        stepType = StepType.one;

        tileBg.SetActive(false);
        tilePrefab.SetActive(false);

        HideLine();
    }

    void Update()
    {
        // The timer only runs between Restart and the end of the game, and stops while paused.
        if (!startGame || gameOver || gamePause) return;

        if (!gameOver)
        {
            gameTime -= Time.deltaTime;
            progress.fillAmount = gameTime / totalTime;
            // Below 30 seconds the clock loop starts once; warningSound keeps it from restarting
            // each frame.
            if (!warningSound && gameTime < 30f)
            {
                warningSound = true;
                AppBoot.instance.sound.PlaySound("SE_clock_bgm");
            }
            if (warningSound && gameTime <= 10f)
            {
                // oldGameTime accumulates frame time and plays a tick each time it passes one
                // second; it starts at 1 so the first tick sounds on the first frame under ten
                // seconds.
                if (oldGameTime >= 1)
                {
                    oldGameTime -= 1;
                    AppBoot.instance.sound.PlaySound("SE_clock");
                }
                oldGameTime += Time.deltaTime;
            }
            // Running out of time ends the game with win still false, so GameOver shows the fail
            // panel.
            if (gameTime <= 0f)
            {
                gameTime = 0f;
                gameOver = true;
                GameOver();
                AppBoot.instance.sound.PlaySound("SE_game_defeat");
            }
        }
        texGameTime.text = this.gameTime.ToString("f3");
    }

    /// <summary>
    /// Timer sound state, reset by Restart.
    /// </summary>
    bool warningSound = false;
    float oldGameTime = 1f;

    /// <summary>
    /// Resets timer, selection and sound state, shows the board and deals a new set of tiles before
    /// the hint scan restarts.
    /// </summary>
    public void Restart()
    {
        actoSpawn = false;
        gameOver = false;
        startGame = true;
        win = false;
        tileA = null;
        warningSound = false;
        oldGameTime = 1f;

        gameTime = totalTime;
        objStart.SetActive(false);
        objGameOver.SetActive(false);
        game.gameObject.SetActive(true);
        HideLine();
        Spawn();

        // Check is started by name so that Compare, and a restart, can stop and restart it with
        // StopCoroutine("Check").
        StopCoroutine("Check");
        StartCoroutine("Check");
    }

    public void HideLine()
    {
        for (int i = 0; i < line.Length; i++)
        {
            line[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Chooses the win or fail view from win and hides the board.
    /// </summary>
    public void GameOver()
    {
        objGameOver.SetActive(true);
        objFail.SetActive(!win);
        objWin.SetActive(win);
        game.gameObject.SetActive(false);
    }

    /// <summary>
    /// 生成方块
    /// </summary>
    public void Spawn()
    {
        tilesTex = new List<int>();
        // Number of pairs is half the inner cells: x = 8, y = 10 gives 80 - 32 = 48 cells and n =
        // 24, so tilesTex gets 48 entries.
        float n = (x * y - (2 * x + 2 * y - 4)) * 0.5f;
        List<int> texs = new List<int>();
        List<int> tex2 = new List<int>();
        // tex2 starts with all 16 texture ids and loses each id the random draw produces, so it
        // holds the ids that draw has not yet given.
        for (int i = 1; i <= 16; i++)
        {
            tex2.Add(i);
        }
        for (int i = 0; i < n; i++)
        {
            int tex = Random.Range(1, 17);
            tex2.Remove(tex);
            // In the second half of the pairs, while fewer than 8 distinct textures are in use,
            // the draw is replaced by an id from tex2 so that more distinct textures appear.
            if (i > n / 2f && texs.Count < 8)
            {
                tex = tex2[Random.Range(0, tex2.Count)];
            }
            if (!texs.Contains(tex))
            {
                texs.Add(tex);
            }
            // Each texture is added twice so every tile has a partner.
            tilesTex.Add(tex);
            tilesTex.Add(tex);
        }
        print(texs.Count);

        tileNum = 0;
        for (int i = 1; i < x - 1; i++)
        {
            for (int j = 1; j < y - 1; j++)
            {
                // Taking a random entry and removing it shuffles the bag across the inner cells;
                // tileNum ends equal to the inner cell count.
                int rand = Random.Range(0, tilesTex.Count);
                allTile[i, j].type = true;
                allTile[i, j].Init(tilesTex[rand]);
                allTile[i, j].SetTileTexture(0);
                tilesTex.RemoveAt(rand);
                allTile[i, j].transform.localScale = Vector3.one;
                tileNum++;
            }
        }
    }

    private void CreatTile()
    {
        for (int j = 0; j < y; j++)
        {
            for (int i = 0; i < x; i++)
            {
                // Border cells get a tile component but no background, zero scale and type false,
                // so they are invisible empty cells that link paths can pass through.
                if (i == 0 || j == 0 || i == x - 1 || j == y - 1)
                {
                    GameObject _tile = Instantiate(tilePrefab);
                    _tile.transform.SetParent(game);
                    // Positions are centred on the game rect: with x = 8, column 0 sits at -3.5
                    // width and column 7 at +3.5 width.
                    _tile.GetComponent<RectTransform>().anchoredPosition = new Vector3((i - (x - 1) / 2f) * width, (j - (y - 1) / 2f) * width, 0);
                    _tile.SetActive(true);
                    Tile tile = _tile.AddComponent<Tile>();
                    tile.x = i;
                    tile.y = j;
                    tile.transform.localScale = Vector3.zero;
                    tile.pos = new Vector3((i - (x - 1) / 2f) * width, (j - (y - 1) / 2f) * width, 0);
                    // A border cell's path point is pulled 50 units toward the board, so lines
                    // drawn around the edge run closer to the tiles than the cell centre would.
                    if (i == 0) tile.pos += Vector3.right * 50;
                    if (j == 0) tile.pos += Vector3.up * 50;
                    if (i == x - 1) tile.pos -= Vector3.right * 50;
                    if (j == y - 1) tile.pos -= Vector3.up * 50;
                    tile.type = false;
                    allTile[i, j] = tile;
                }
                else
                {
                    // Inner cells get a background under the tile; Spawn later sets their type to
                    // true.
                    GameObject _tileBg = Instantiate(tileBg);
                    _tileBg.transform.SetParent(game);
                    _tileBg.GetComponent<RectTransform>().anchoredPosition = new Vector3((i - (x - 1) / 2f) * width, (j - (y - 1) / 2f) * width, 0);
                    _tileBg.SetActive(true);
                    _tileBg.transform.localScale = Vector3.one;

                    GameObject _tile = Instantiate(tilePrefab);
                    _tile.transform.SetParent(game);
                    _tile.GetComponent<RectTransform>().anchoredPosition = new Vector3((i - (x - 1) / 2f) * width, (j - (y - 1) / 2f) * width, 0);
                    _tile.SetActive(true);
                    Tile tile = _tile.AddComponent<Tile>();
                    tile.x = i;
                    tile.y = j;
                    tile.transform.localScale = Vector3.one;
                    tile.pos = new Vector3((i - (x - 1) / 2f) * width, (j - (y - 1) / 2f) * width, 0);
                    allTile[i, j] = tile;
                }
                allTile[i, j].name = i + "+" + j;
            }
        }
    }

    public void SelectTile(GameObject selectTile)
    {
        AppBoot.instance.sound.PlaySound("SE_game_click");
        Tile selectT = selectTile.GetComponent<Tile>();
        // Clicks are ignored during tile moving and on empty cells.
        if (actoSpawn || !selectT.type) return;
        if (tileA == null)
        {
            tileA = selectT;
            tileA.SetTileTexture(1);
            // Selecting one of the hinted tiles clears both hints.
            if (tileA == prompt1 || tileA == prompt2)
            {
                prompt1.SetPrompt(false);
                prompt2.SetPrompt(false);
            }
        }
        else
        {
            tileB = selectT;
            tileB.SetTileTexture(1);
            if (tileB != null)
            {
                Compare(tileA, tileB);
            }
        }
    }

    bool Compare(Tile tile1, Tile tile2)
    {
        destroy = false;
        stepType = StepType.one;
        // linePos is rebuilt from the first tile on every comparison; the hint search also appends
        // to it, so it is cleared here.
        linePos.Clear();
        linePos.Add(tile1.pos);
        // Clicking the selected tile again: tileA stays that tile here, every later check fails
        // for a tile paired with itself, and the failure branch below then leaves nothing
        // selected.
        if (tile1.x == tile2.x && tile1.y == tile2.y)
        {
            //自己消除
            tileA.SetTileTexture(0);
            tileA = tileB;
            tileB = null;
        }
        else if (tile1.x == tile2.x && tile1.y != tile2.y)
        {
            destroy = CheckY(tile1, tile2);
            if (destroy)
            {
                linePos.Add(tile2.pos);
            }
        }
        else if (tile1.x != tile2.x && tile1.y == tile2.y)
        {
            destroy = CheckX(tile1, tile2);
            if (destroy)
            {
                linePos.Add(tile2.pos);
            }
        }

        // Falls back to one corner, then two; stepType is set first because CheckTwoStep uses it
        // to decide which points to record.
        if (!destroy)
        {
            stepType = StepType.two;
            destroy = CheckTwoStep(tile1, tile2);

            if (!destroy)
            {
                stepType = StepType.three;
                destroy = CheckThreeStep(tile1, tile2);
            }
        }

        // ShowLine is started by name so a running one is stopped first; otherwise its delayed
        // HideLine would hide the new path early.
        if (destroy)
        {
            tile1.Del();
            tile2.Del();
            tileA = null;
            tileB = null;
            StopCoroutine("ShowLine");
            StartCoroutine("ShowLine");
            AppBoot.instance.sound.PlaySound("SE_game_remove");

            tileNum -= 2;

            if (prompt1 != null && prompt2 != null)
            {
                prompt1.SetPrompt(false);
                prompt2.SetPrompt(false);
                prompt1 = prompt2 = null;
            }

            // No tiles left means a win; otherwise Check is restarted, which also cancels a
            // pending ten-second hint wait.
            if (tileNum < 1)
            {
                gameOver = true;
                win = true;
                GameOver();
            }
            else
            {
                StopCoroutine("Check");
                StartCoroutine("Check");
            }
        }
        else
        {
            // On failure the second click becomes the new selection and the first tile loses its
            // highlight.
            tileA.SetTileTexture(0);
            tileA = tileB;
            tileB = null;
            linePos.Clear();
        }
        return destroy;
    }

    IEnumerator ShowLine()
    {
        // Each segment is anchored at a path point, stretched to the distance to the next point
        // and turned along it. All segments are placed before the first yield, so later appends to
        // linePos by the hint search do not move them.
        for (int i = 0; i < linePos.Count - 1; i++)
        {
            line[i].anchoredPosition = linePos[i];
            line[i].SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Vector3.Distance(linePos[i], linePos[i + 1]));
            line[i].right = linePos[i + 1] - linePos[i];
            line[i].gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(0.2f);
        HideLine();
    }


    IEnumerator Check()
    {
        // Every removal restarts this coroutine, so the scan runs 0.5 seconds after the latest
        // removal.
        yield return new WaitForSeconds(0.5f);

        if (!gameOver)
        {
            List<Tile> emptyTile = new List<Tile>();
            List<Tile> fullTile = new List<Tile>();
            // The lists are only used when no pair links; then they cover every inner cell, split
            // into empty and occupied.
            if (!CheckGame(ref emptyTile, ref fullTile))
            {
                if (tileA != null) tileA.SetTileTexture(0);
                tileA = null;
                // Occupied tiles move one at a time, 0.1 seconds apart, to random empty cells: the
                // empty cell takes the tile's texture and shows it, the old cell takes the empty
                // cell's id and is hidden. With 4 tiles and 44 empty cells all 4 move, and the
                // loop stops when fullTile runs out.
                while (emptyTile.Count > 0 && fullTile.Count > 0 && !gameOver)
                {
                    actoSpawn = true;
                    int rEmpty = Random.Range(0, emptyTile.Count);
                    int id = emptyTile[rEmpty].idTex;
                    int rFull = Random.Range(0, fullTile.Count);
                    emptyTile[rEmpty].Init(fullTile[rFull].idTex);
                    emptyTile[rEmpty].SetTileTexture(0);
                    emptyTile[rEmpty].type = true;
                    emptyTile[rEmpty].transform.localScale = Vector3.one;

                    fullTile[rFull].Init(id);
                    fullTile[rFull].type = false;
                    fullTile[rFull].transform.localScale = Vector3.zero;

                    emptyTile.RemoveAt(rEmpty);
                    fullTile.RemoveAt(rFull);
                    yield return new WaitForSeconds(0.1f);
                }
                actoSpawn = false;
                // Scans again, because the new layout may still have no pair.
                StartCoroutine("Check");
            }
            else
            {
                // A pair exists: after ten more seconds without a restart, its two tiles glow as a
                // hint.
                yield return new WaitForSeconds(10f);
                if (!gameOver)
                {
                    if (prompt1 != null && prompt2 != null)
                    {
                        prompt1.SetPrompt(true);
                        prompt2.SetPrompt(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 相同纵坐标，检测x方向
    /// </summary>
    bool CheckX(Tile a, Tile b)
    {
        // Checks the cells strictly between a and b on row a.y; the end cells are not checked, so
        // adjacent matching tiles pass, and an empty corner cell can be an endpoint once its idTex
        // matches.
        bool destroy = true;
        if (a.idTex == b.idTex)
        {
            int min = Mathf.Min(a.x, b.x);
            int max = Mathf.Max(a.x, b.x);
            for (int j = min + 1; j < max; j++)
            {
                if (allTile[j, a.y].type == true)
                {
                    destroy = false;
                    break;
                }
            }
            if (destroy)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 相同横坐标检测y方向
    /// </summary>
    bool CheckY(Tile a, Tile b)
    {
        // Same as CheckX along column a.x: from a.y = 2 to b.y = 5, cells 3 and 4 must be empty.
        bool destroy = true;
        if (a.idTex == b.idTex)
        {
            int min = Mathf.Min(a.y, b.y);
            int max = Mathf.Max(a.y, b.y);
            for (int i = min + 1; i < max; i++)
            {
                if (allTile[a.x, i].type == true)
                {
                    destroy = false;
                    break;
                }
            }
            if (destroy)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 2步消除
    /// </summary>
    bool CheckTwoStep(Tile a, Tile b)
    {
        // Tries the two cells that close a one-corner path, (a.x, b.y) and then (b.x, a.y). A
        // corner must be empty; it is given a's texture id so CheckY and CheckX, which compare
        // ids, accept it as an endpoint.
        if (a.x != b.x && a.y != b.y && a.idTex == b.idTex)
        {
            if (allTile[a.x, b.y].type == false)
            {
                allTile[a.x, b.y].idTex = a.idTex;
                if (CheckY(allTile[a.x, b.y], a) && CheckX(allTile[a.x, b.y], b))
                {
                    // In a one-corner check the path is a, corner, b; in a two-corner check a is
                    // the first corner, so it is recorded too.
                    if (stepType == StepType.two)
                    {
                        linePos.Add(allTile[a.x, b.y].pos);
                        linePos.Add(b.pos);
                    }
                    else if (stepType == StepType.three)
                    {
                        linePos.Add(a.pos);
                        linePos.Add(allTile[a.x, b.y].pos);
                        linePos.Add(b.pos);
                    }
                    return true;
                }
            }
            if (allTile[b.x, a.y].type == false)
            {
                allTile[b.x, a.y].idTex = a.idTex;
                if (CheckY(allTile[b.x, a.y], b) && CheckX(allTile[b.x, a.y], a))
                {
                    if (stepType == StepType.two)
                    {
                        linePos.Add(allTile[b.x, a.y].pos);
                        linePos.Add(b.pos);
                    }
                    else if (stepType == StepType.three)
                    {
                        linePos.Add(a.pos);
                        linePos.Add(allTile[b.x, a.y].pos);
                        linePos.Add(b.pos);
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 3步消除
    /// </summary>
    bool CheckThreeStep(Tile a, Tile b)
    {
        // Walks from a in each of the four directions over consecutive empty cells, border ring
        // included, and tries each as the first corner of a one-corner path to b. A walk stops at
        // the first occupied cell: with a at (2,3), (3,3) empty and (4,3) occupied, only (3,3) is
        // tried to the right.
        if (a.idTex == b.idTex)
        {
            //横向遍历
            for (int i = a.x + 1; i < x; i++)
            {
                if (allTile[i, a.y].type == false)
                {
                    allTile[i, a.y].idTex = a.idTex;
                    if (CheckTwoStep(allTile[i, a.y], b))
                    {
                        return true;
                    }
                }
                else
                {
                    break;
                }
            }

            for (int i = a.x - 1; i >= 0; i--)
            {
                if (allTile[i, a.y].type == false)
                {
                    allTile[i, a.y].idTex = a.idTex;
                    if (CheckTwoStep(allTile[i, a.y], b))
                    {
                        return true;
                    }
                }
                else
                {
                    break;
                }
            }

            //纵向遍历
            for (int i = a.y + 1; i < y; i++)
            {
                if (allTile[a.x, i].type == false)
                {
                    allTile[a.x, i].idTex = a.idTex;
                    if (CheckTwoStep(allTile[a.x, i], b))
                    {
                        return true;
                    }
                }
                else
                {
                    break;
                }
            }

            for (int i = a.y - 1; i >= 0; i--)
            {
                if (allTile[a.x, i].type == false)
                {
                    allTile[a.x, i].idTex = a.idTex;
                    if (CheckTwoStep(allTile[a.x, i], b))
                    {
                        return true;
                    }
                }
                else
                {
                    break;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Scans inner cells for an occupied tile that has any partner; the first found becomes prompt1
    /// and the scan stops with the lists partial.
    /// </summary>
    bool CheckGame(ref List<Tile> emptyTile, ref List<Tile> fullTile)
    {
        for (int i = 1; i < x - 1; i++)
        {
            for (int j = 1; j < y - 1; j++)
            {
                if (allTile[i, j].type == true)
                {
                    if (CheckGame(allTile[i, j]))
                    {
                        prompt1 = allTile[i, j];
                        return true;
                    }
                    else
                    {
                        fullTile.Add(allTile[i, j]);
                    }
                }
                else
                {
                    emptyTile.Add(allTile[i, j]);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Pairs a with the first occupied inner cell that links to it and stores that cell as prompt2.
    /// </summary>
    bool CheckGame(Tile a)
    {
        for (int i = 1; i < x - 1; i++)
        {
            for (int j = 1; j < y - 1; j++)
            {
                if (allTile[i, j].type == true)
                {
                    if (CheckGame(a, allTile[i, j]))
                    {
                        prompt2 = allTile[i, j];
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Runs the same path tests as Compare without removing, highlighting or drawing; it still
    /// changes destroy, stepType and empty cells' idTex, and may append to linePos.
    /// </summary>
    bool CheckGame(Tile tile1, Tile tile2)
    {
        destroy = false;
        if (tile1.x == tile2.x && tile1.y == tile2.y)
        {
            //自己消除
        }
        else if (tile1.x == tile2.x && tile1.y != tile2.y)
        {
            destroy = CheckY(tile1, tile2);
        }
        else if (tile1.x != tile2.x && tile1.y == tile2.y)
        {
            destroy = CheckX(tile1, tile2);
        }

        if (!destroy)
        {
            stepType = StepType.two;
            destroy = CheckTwoStep(tile1, tile2);

            if (!destroy)
            {
                stepType = StepType.three;
                destroy = CheckThreeStep(tile1, tile2);
            }
        }
        return destroy;
    }
}
