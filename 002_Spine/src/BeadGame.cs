/*
 * Runs a bead-ordering puzzle: six beads get shuffled colors, fixed ids 0–5 and a shuffled slot in
 * a row under trans1, and a riddle text describes them by color. SelectTile moves a clicked bead
 * between that row (downBead) and a stack under trans2 (gameBead). The player wins when all six
 * are stacked in id order. Start must build the beads with CreatBead before Restart, which each
 * new round reuses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BeadGame : MonoBehaviour
{
    public GameObject beadPrefab;
    // 放珠子的地方
    public Transform trans1;
    // 放地上的珠子
    public Transform trans2;
    // 谜语信息
    public Text info;

    // 随机生成的颜色名，谜语的描述用
    private string[] colorName = new string[] { "红色", "黄色", "绿色", "蓝色", "黑色", "白色" };
    // 排序信息，正向
    private string[] problemInfo1 = new string[] { "{0}在{1}上面，", "{2}在{3}下面，", "{4}好像是第三颗，", "{1}在{5}上面，", "{2}跟{0}之间忘记是隔了一颗还是两颗，" };
    //排序信息，反向
    private string[] problemInfo2 = new string[] { "{1}在{0}下面，", "{3}在{2}上面，", "{4}好像是第三颗，", "{5}在{1}下面，", "{0}跟{2}之间忘记是隔了一颗还是两颗，" };

    // 颜色值
    private Color[] color = new Color[] { Color.red, Color.yellow, Color.green, Color.blue, Color.black, Color.white };


    // 随机生成的珠子
    public Bead[] bead = new Bead[6];

    // 珠子列表
    private List<Bead> gameBead;
    /// <summary>
    /// downBead is the row under trans1 in left-to-right order. gameBead is the stack under trans2
    /// in click order, which the win check compares to ids.
    /// </summary>
    private List<Bead> downBead;

    // 游戏结束，赢、输
    public GameObject objGameOver;
    public GameObject objFail;
    public GameObject objWin;

    // Use this for initialization
    void Start()
    {
        CreatBead();
        Restart();
    }

    /// <summary>
    /// 游戏开始，重置数据
    /// </summary>
    public void Restart()
    {
        objGameOver.SetActive(false);
        // 初始化数据
        gameBead = new List<Bead>();
        downBead = new List<Bead>();
        List<int> randomList = new List<int>();
        // 设置随机颜色
        for (int i = 0; i < 6; i++)
        {
            // Pool of the six color indices; each is drawn once below, so the beads get a random
            // permutation of colors.
            randomList.Add(i);
        }
        // 随机设置珠子的索引和颜色
        for (int i = 0; i < 6; i++)
        {
            bead[i].index = randomList[Random.Range(0, randomList.Count)];
            bead[i].SetColor(color[bead[i].index]);
            randomList.Remove(bead[i].index);
            gameBead.Add(bead[i]);
            // Parented to trans2 only briefly; the next loop moves all six into the row under
            // trans1.
            bead[i].transform.SetParent(trans2);
            // 设置id，在判断游戏赢输的时候用
            bead[i].id = i;
            bead[i].up = false;
        }

        // 随机摆放珠子
        for (int i = 0; i < 6; i++)
        {
            // Draws from gameBead without repeats, so slot i gets a random bead; x = i*84-210
            // spans -210 to 210 for i 0..5. gameBead ends empty, so the stack starts empty.
            int index = Random.Range(0, gameBead.Count);
            gameBead[index].transform.SetParent(trans1);
            gameBead[index].GetComponent<RectTransform>().anchoredPosition = new Vector3(i * 84 -  210  , 0, 0);

            downBead.Add(gameBead[index]);
            gameBead.RemoveAt(index);
        }

        // 索引添加数据
        for (int i = 0; i < 5; i++)
        {
            // randomList is empty here because all six indices were removed above, so this refills
            // it with exactly the clue indices 0..4; all five clues are used, in random order.
            randomList.Add(i);
        }
        // 生成谜题信息
        string str = "我只记得\"";
        for (int i = 0; i < 5; i++)
        {
            int index = randomList[Random.Range(0, randomList.Count)];
            // Range(0,100) yields 0..99, so the first wording is chosen for 51..99 (49 in 100) and
            // the second otherwise.
            if (Random.Range(0, 100) > 50)
            {
                str += problemInfo1[index];
            }
            else
            {
                str += problemInfo2[index];
            }
            randomList.Remove(index);
        }

        str += "\"要是帮我将珠子按照正确顺序串起来，请你吃麻辣烫";
        // Placeholders map to beads by id: {0}=bead[2], {1}=bead[1], {2}=bead[4], {3}=bead[5],
        // {4}=bead[3], {5}=bead[0], so the riddle names colors of beads by the ids the win check
        // uses.
        info.text = string.Format(str, colorName[bead[2].index], colorName[bead[1].index], colorName[bead[4].index], colorName[bead[5].index], colorName[bead[3].index], colorName[bead[0].index]);
    }

    /// <summary>
    /// 选中某个珠子
    /// </summary>
    public void SelectTile(GameObject selectBead)
    {
        Bead bead = selectBead.GetComponent<Bead>();
        // 在上面点的
        if (bead.up)
        {
            // up is true for stacked beads; clicking one appends it to the end of the row and the
            // remaining stack closes up.
            gameBead.Remove(bead);
            bead.transform.SetParent(trans1);
            downBead.Add(bead);
            // 重新设置下面珠子的位置
            for (int i = 0; i < downBead.Count; i++)
            {
                // Centers the row with integer division, e.g. n=3 gives 84*2/2 = 84, so x = -84,
                // 0, 84.
                downBead[i].GetComponent<RectTransform>().anchoredPosition = new Vector3(i * 84 - 84 * (downBead.Count - 1) / 2, 0, 0);
            }
            // 重新设置上面珠子的位置
            for (int i = 0; i < gameBead.Count; i++)
            {
                // Stack grows upward from y=-250 in 85-unit steps, in click order.
                gameBead[i].GetComponent<RectTransform>().anchoredPosition = new Vector3(0, i * 85 - 250, 0);
            }
        }
        else
        {
            bead.transform.SetParent(trans2);
            gameBead.Add(bead);
            downBead.Remove(bead);
            // Runs only when all six are stacked; stack position i must hold id i. A wrong full
            // stack changes nothing.
            if (gameBead.Count == 6)
            {
                int misplaced = 0;
                for (int i = 0; i < 6; i++)
                {
                    // 检测珠子顺序是否正确
                    if (gameBead[i].id != i)
                    {
                        misplaced = 1;
                        break;
                    }
                }
                if (misplaced == 0)
                {
                    objGameOver.SetActive(true);
                }
            }
            // 重新设置下面珠子的位置
            for (int i = 0; i < downBead.Count; i++)
            {
                downBead[i].GetComponent<RectTransform>().anchoredPosition = new Vector3(i * 84 - 84 * (downBead.Count - 1) / 2, 0, 0);
            }
            // 重新设置上面珠子的位置
            for (int i = 0; i < gameBead.Count; i++)
            {
                gameBead[i].GetComponent<RectTransform>().anchoredPosition = new Vector3(0, i * 85 - 250, 0);
            }
        }
        // Flipped last so both branches act on the state from before the click.
        bead.up = !bead.up;
    }



    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 创建珠子
    /// </summary>
    private void CreatBead()
    {
        for (int i = 0; i < 6; i++)
        {
            // Clones are made while the prefab is still active, so they start active; the prefab
            // is hidden only after the loop.
            GameObject go = GameObject.Instantiate(beadPrefab);
            go.transform.SetParent(trans2);
            // Init caches the Image that SetColor writes to, so the prefab must carry an Image.
            Bead bead = go.AddComponent<Bead>();
            bead.Init();
            this.bead[i] = bead;
        }
        beadPrefab.SetActive(false);
    }
}
