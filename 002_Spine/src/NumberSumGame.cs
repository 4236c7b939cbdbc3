/*
 * Runs a timed pairing game on an x by y grid of number tiles: pairs of empty tiles are filled
 * with two numbers summing to 36, and clicking two tiles that sum to 36 empties them again. Start
 * draws the grid lines and tiles, fills startCount pairs, then starts Check, which keeps adding
 * one pair at an interval that shrinks toward 0.8 seconds. allEmptyNum is the shared pool of empty
 * tiles: RandomNum takes from it and SelectTile returns to it. Play ends when time runs out, when
 * fewer than two tiles are empty, or when every tile is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class NumberSumGame : MonoBehaviour
{
    public int x;
    public int y;
    public int width;
    public Transform game;
    public GameObject horLine;
    public GameObject verLine;
    public GameObject numPrefab;

    public List<TileNum> allEmptyNum = new List<TileNum>();

    TileNum tileA;
    TileNum tileB;

    public bool gameOver;
    public bool startGame;

    public bool actoSpawn;
    public bool gamePause;

    public Text texGameTime;

    public float gameTime;

    public float creatTime = 3f;
    public float totalTime = 120f;

    public int startCount = 10;

    // Use this for initialization
    
    void Start ()
    {
        // The verLine copies are laid out as rows, so they span the full grid width x*width; the
        // horLine copies are columns spanning y*width.
        verLine.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, x*width);
        horLine.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, y * width);

        for (int i = 0; i < x+1; i++)
        {
            GameObject obj = GameObject.Instantiate(horLine);
            obj.transform.SetParent(game);
            // Lines sit on cell edges: with x 4 and width 100, i runs 0 to 4 and the positions are
            // -200, -100, 0, 100, 200.
            obj.GetComponent<RectTransform>().anchoredPosition = new Vector3((i-x/2f) *width, 0);
            obj.SetActive(true);
        }
        for (int i = 0; i < y+1; i++)
        {
            GameObject obj = GameObject.Instantiate(verLine);
            obj.transform.SetParent(game);

            obj.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, (i-y/2f)*width);
            obj.SetActive(true);
        }

        for (int i = 0; i < x; i++)
        {
            for (int j = 0; j < y; j++)
            {
                GameObject tile = GameObject.Instantiate(numPrefab);
                tile.transform.SetParent(game);

                // Tile centers sit half a cell off the lines: with x 4 and width 100 the columns
                // land at -150, -50, 50, 150.
                tile.GetComponent<RectTransform>().anchoredPosition = new Vector3((i - (x-1) / 2f) * width, (j - (y-1) / 2f) * width);
                tile.SetActive(true);

                TileNum num = tile.AddComponent<TileNum>();
                num.x = i;
                num.y = j;
                // Init must run before SetNum, which uses the Text and star that Init finds.
                num.Init();
                num.SetNum(0);
                allEmptyNum.Add(num);
            }
        }
        gameTime = totalTime;

        RandomNum(startCount);
        StartCoroutine(Check());
	}
    void RandomNum(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Needs two empty tiles; otherwise this round places nothing.
            if (allEmptyNum.Count > 1)
            {
                TileNum numA = allEmptyNum[Random.Range(0, allEmptyNum.Count)];
                allEmptyNum.Remove(numA);

                TileNum numB = allEmptyNum[Random.Range(0, allEmptyNum.Count)];
                allEmptyNum.Remove(numB);

                // Integer Random.Range excludes 36, so n is 1 to 35 and its partner 35 to 1;
                // neither is 0, which would mark a tile as empty.
                int n = Random.Range(1, 36);
                numA.SetNum(n);
                numB.SetNum(36 - n);
            }
        }
        if (allEmptyNum.Count == 0 || allEmptyNum.Count == x*y)
        {
            gameOver = true;
        }
    }
    IEnumerator Check()
    {
        // Waits one frame before the first interval.
        yield return 1;
        while (!gameOver)
        {
            creatTime = Mathf.Max(0.8f, creatTime);
            yield return new WaitForSeconds(creatTime);
            if (gameOver) break;
            if (allEmptyNum.Count > 1 && allEmptyNum.Count < x*y)
            {
                RandomNum(1);
            }
            else
            {
                gameOver = true;
            }
            // Shrinks by one frame's delta per spawn, about 0.017 at 60 fps, until the 0.8 floor
            // above.
            creatTime -= Time.deltaTime;
        }
    }
    public void SelectTile(GameObject selectTile)
    {
        if (gameOver)
        {
            return;
        }
        TileNum num = selectTile.GetComponent<TileNum>();
        if (tileA == null)
        {
            tileA = num;
            tileA.Select(true);
        }
        else
        {
            tileB = num;
            if (tileB != null)
            {
                // A match requires two distinct tiles; SetNum(0) also hides both stars, so no
                // Select(false) is needed.
                if (tileB != tileA && tileB.num + tileA.num == 36)
                {
                    tileA.SetNum(0);
                    tileB.SetNum(0);
                    allEmptyNum.Add(tileA);
                    allEmptyNum.Add(tileB);
                    tileA = null;
                    tileB = null;
                }
                else
                {
                    // On a mismatch, or when the same tile is clicked again, the selection moves
                    // to the last tile clicked.
                    tileA.Select(false);
                    tileB.Select(true);
                    tileA = tileB;
                    tileB = null;
                }
            }
        }
    }
	// Update is called once per frame
	void Update () {
        
        if (!gameOver)
        {
            gameTime -= Time.deltaTime;
            if (gameTime < 0)
            {
                gameTime = 0;
                gameOver = true;
            }
        }
        // Shown with three decimals every frame, including after the game ends.
        texGameTime.text = gameTime.ToString("f3");

    }

    public class TileNum : MonoBehaviour
    {
        public int x;
        public int y;
        public int num;
        public Text texNum;
        public Transform star;
        public void Init()
        {
            texNum = gameObject.GetComponentInChildren<Text>();
            star = transform.Find("star");
        }
        public void SetNum(int n)
        {
            // Empty tiles are hidden by scaling to zero rather than being deactivated.
            if (n == 0)
            {
                transform.localScale = Vector3.zero;
                star.gameObject.SetActive(false);

            }
            else
            {
                transform.localScale = Vector3.one;
            }

            num = n;
            texNum.text = n.ToString();
        }
        public void Select(bool stage)
        {
            star.gameObject.SetActive(stage);
        }
    }

}
