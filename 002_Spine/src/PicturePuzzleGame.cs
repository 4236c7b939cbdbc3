/*
 * Runs a timed 4 by 4 toggle puzzle in which each cell shows one of two sprites depending on a 0
 * or 1 in stage. Clicking a cell flips it and its up, down, left and right neighbors, and the
 * puzzle is won when all 16 cells match. CreatTile builds the cells once, Restart resets the 30
 * second timer and scrambles the board with Spawn, and Update counts down and shows the fail panel
 * when time runs out. stage holds the state and allPicture shows it; both are indexed [x, y].
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PicturePuzzleGame : MonoBehaviour
{
    public GameObject picturePrefab;
    public Transform game;
    public Sprite[] img1;
    public Sprite[] img2;

    public GameObject objGameOver;
    public GameObject objFail;
    public GameObject objWin;

    public Text texGameTime;

    private float time;
    private float gameTime;

    public bool gameOver;

    public PuzzlePicture[,] allPicture = new PuzzlePicture[4, 4];

    public int[,] stage = new int[4, 4];

    void Start ()
    {
        CreatTile();
        Restart();
    }
    void Update()
    {
        if (!gameOver)
        {
            gameTime -= Time.deltaTime;
            if (gameTime <= 0)
            {
                gameTime   = 0;
                gameOver    = true;
                objFail.SetActive(true);
                objWin.SetActive(false);
            }
            texGameTime.text = gameTime.ToString("f3");
        }
        else
        {
            // Runs every frame after the game ends, keeping the panel shown and the timer at 0.
            objGameOver.SetActive(true);
            gameTime = 0;
            texGameTime.text = gameTime.ToString();
        }
    }
    public void Restart()
    {
        gameTime = 30f;
        objGameOver.SetActive(false);
        gameOver = false;

        Spawn();
    }
    public void Spawn()
    {
        List<int> indexList = new List<int>();
        // Only indices 0 to 14 are candidates, so the scramble never presses the cell at x 3, y 3.
        for (int i = 0; i < 15; i++)
        {
            indexList.Add(i);
        }
        // Integer Random.Range excludes 5, so there are 3 or 4 distinct presses.
        int count = Random.Range(3, 5);
        for (int i = 0; i < count; i++)
        {
            int index = indexList[Random.Range(0, indexList.Count)];
            int x_index = (index % 4);
            int y_index = (index / 4);

            indexList.Remove(index);
            // Applies the same cross flip as a click on top of the current stage; from a solved
            // board, pressing these cells again restores it, since each flip undoes itself and the
            // order of presses does not matter.
            stage[x_index, y_index] = 1 - stage[x_index, y_index];
            if (x_index < 3)
            {
                stage[x_index+1, y_index] = 1 - stage[x_index + 1, y_index];
            }
            if (x_index > 0)
            {
                stage[x_index-1, y_index] = 1 - stage[x_index - 1, y_index];
            }

            if (y_index < 3)
            {
                stage[x_index, y_index + 1] = 1 - stage[x_index, y_index + 1];
            }
            if (y_index > 0)
            {
               stage[x_index, y_index - 1] = 1 - stage[x_index, y_index - 1];
            }
        }

        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                allPicture[i, j].SetStage(stage[i, j]);
            }
        }
    }

    public void SelectPicture(GameObject selectTile)
    {
        PuzzlePicture tile = selectTile.GetComponent<PuzzlePicture>();
        int x = tile.x;
        int y = tile.y;

        stage[x, y] = 1 - stage[x, y];
        allPicture[x, y].SetStage(stage[x, y]);

        // Neighbors outside 0 to 3 are skipped, so a corner click flips 3 cells, an edge click 4
        // and an inner click 5.
        if (x < 3)
        {
            stage[x + 1, y] = 1 - stage[x + 1, y];
            allPicture[x+1, y].SetStage(stage[x+1, y]);
        }
        if (x > 0)
        {
            stage[x - 1, y] = 1 - stage[x - 1, y];
            allPicture[x - 1, y].SetStage(stage[x - 1, y]);
        }

        if (y < 3)
        {
            stage[x, y + 1] = 1 - stage[x, y + 1];
            allPicture[x, y + 1].SetStage(stage[x, y + 1]);
        }
        if (y > 0)
        {
            stage[x, y-1] = 1 - stage[x, y - 1];
            allPicture[x, y-1].SetStage(stage[x, y - 1]);
        }

        CheckGame();
    }
    void CheckGame()
    {
        int count = 0;
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                count += stage[i, j];
            }
        }
        // 0 means every cell is in state 0 and 16 means every cell is in state 1; either counts as
        // a win.
        if (count ==0||count==16)
        {
            print("game over ");
            gameOver = true;

            objFail.SetActive(false);
            objWin.SetActive(true);
        }


    }
    void CreatTile()
    {
        int index = 0;
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                GameObject tile = GameObject.Instantiate(picturePrefab);
                tile.transform.SetParent(game);

                PuzzlePicture pic = tile.GetComponent<PuzzlePicture>();
                pic.img1.sprite = img1[index];
                pic.img2.sprite = img2[index];
                pic.index = index;
                // Row-major fill, index = i*4 + j with j as x and i as y, matching Spawn's index %
                // 4 and index / 4; img1 and img2 need 16 sprites each in this order.
                pic.x = j;
                pic.y = i;

                allPicture[j,i] =pic;
                index++;
            }
        }
        // Hides the template so only the copies remain visible.
        picturePrefab.SetActive(false);
    }
}
