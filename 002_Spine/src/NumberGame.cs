/*
 * Runs a 4 by 4 sliding-merge game built from Number cells, storing tile values as exponents of
 * two. CreatNum creates the cells and places starting tiles; a drag that begins on dragArea calls
 * OnBeginDrag, which picks a direction from the pointer delta, plans every slide and merge by
 * writing targetNum, and tweens the moving cells. The Merge coroutine then commits targetNum to
 * every cell, snaps the cells back to their grid places and adds one new tile. The drag flag keeps
 * a second move from starting until Merge has run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class NumberGame : MonoBehaviour
{
    public GameObject tilePrefab;
    public GameObject dragArea;
    public Transform game;

    /// <summary>
    /// Indexed [column, row]; column 0 is at the left and row 0 at the bottom.
    /// </summary>
    public Number[,] allNum = new Number[4, 4];
    /// <summary>
    /// Cells free for a new tile; RandomNum removes each cell it fills.
    /// </summary>
    public List<Number> emptyNum;
    /// <summary>
    /// Cell spacing in UI units; it is not computed here, so it must be set before Start runs.
    /// </summary>
    public float width;

    public bool gameOver = false;
    /// <summary>
    /// Range for the number of starting tiles; Random.Range with ints excludes startMax, so 2 and 4
    /// give 2 or 3 tiles.
    /// </summary>
    public int startMin;
    public int startMax;
    bool drag = false;

    void Start()
    {
        CreatNum();

        // Registers a BeginDrag listener on dragArea at runtime; only the start of each drag is
        // read, so one drag makes one move.
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.BeginDrag;
        entry.callback.AddListener(OnBeginDrag);
        EventTrigger trigger = dragArea.AddComponent<EventTrigger>();
        trigger.triggers.Add(entry);
    }

    void Update()
    {

    }

    public void OnBeginDrag(BaseEventData eventData)
    {
        // Ignored while a move's Merge is pending.
        if (drag) return;
        print(((PointerEventData)eventData).delta);
        Vector2 v = ((PointerEventData)eventData).delta;
        int dis = 0;
        // The larger delta component chooses the axis; a tie goes to the vertical branch. Positive
        // x moves toward column 3, positive y toward row 3.
        if (Mathf.Abs(v.x) > Mathf.Abs(v.y))
        {
            if (v.x > 0)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Cells are handled from the one next to the target edge backwards, so cells
                    // ahead have already settled when the ones behind slide onto them.
                    for (int i = 2; i >= 0; i--)
                    {
                        //当前不为空
                        if (!allNum[i, j].isEmpty)
                        {
                            int index = i;
                            //往右能移动的话
                            for (int m = index; m + 1 <= 3; m++)
                            {
                                if (allNum[m + 1, j].isEmpty ||
                                    (allNum[m + 1, j].num == allNum[i, j].num && !allNum[m + 1, j].merge))
                                {
                                    index = m + 1;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            // Example, row exponents 1,1,1,0 dragged right: cell 2 moves into
                            // empty cell 3; cell 1 passes the now empty cell 2 and merges into
                            // cell 3, which becomes 2; cell 0 is stopped by the merge flag and
                            // lands in cell 2. The row ends as 0,0,1,2, that is values 2 and 4.
                            if (index != i)
                            {
                                dis++;
                                // The moving cell's own rect is tweened to the destination; its
                                // sprite stays until Merge, which snaps every rect back.
                                allNum[i, j].rectTransform.DOAnchorPos(allNum[index, j].rectTransform.anchoredPosition, 0.2f);
                                // Into an empty cell, num is also set at once so later cells in
                                // the line compare against it; the destination stays hidden until
                                // SetStage.
                                if (allNum[index, j].isEmpty)
                                {
                                    allNum[i, j].targetNum = 0;
                                    allNum[index, j].num = allNum[index, j].targetNum = allNum[i, j].num;
                                }
                                else
                                {
                                    // A merge raises the exponent by one, doubling the value, and
                                    // marks the cell so it takes no second merge this move.
                                    allNum[i, j].targetNum = 0;
                                    allNum[index, j].targetNum = allNum[i, j].num + 1;
                                    allNum[index, j].merge = true;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < 4; j++)
                {
                    // Mirror of the right case, from column 1 up to 3, sliding toward column 0.
                    for (int i = 1; i <= 3; i++)
                    {
                        //当前不为空
                        if (!allNum[i, j].isEmpty)
                        {
                            int index = i;
                            //往左能移动的话
                            for (int m = index; m - 1 >= 0; m--)
                            {
                                if (allNum[m - 1, j].isEmpty ||
                                    (allNum[m - 1, j].num == allNum[i, j].num && !allNum[m - 1, j].merge))
                                {
                                    index = m - 1;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            if (index != i)
                            {
                                dis++;
                                allNum[i, j].rectTransform.DOAnchorPos(allNum[index, j].rectTransform.anchoredPosition, 0.2f);
                                if (allNum[index, j].isEmpty)
                                {
                                    allNum[i, j].targetNum = 0;
                                    allNum[index, j].num = allNum[index, j].targetNum = allNum[i, j].num;
                                }
                                else
                                {
                                    allNum[i, j].targetNum = 0;
                                    allNum[index, j].targetNum = allNum[i, j].num + 1;
                                    allNum[index, j].merge = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            //y
            if (v.y > 0)
            {
                // Vertical moves run the same steps with the indices swapped: j is the column and
                // i the row.
                for (int j = 0; j < 4; j++)
                {
                    for (int i = 2; i >= 0; i--)
                    {
                        //当前不为空
                        if (!allNum[j, i].isEmpty)
                        {
                            int index = i;
                            //往上能移动的话
                            for (int m = index; m + 1 <= 3; m++)
                            {
                                if (allNum[j, m + 1].isEmpty ||
                                    (allNum[j, m + 1].num == allNum[j, i].num && !allNum[j, m + 1].merge))
                                {
                                    index = m + 1;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            if (index != i)
                            {
                                dis++;
                                allNum[j, i].rectTransform.DOAnchorPos(allNum[j, index].rectTransform.anchoredPosition, 0.2f);
                                if (allNum[j, index].isEmpty)
                                {
                                    allNum[j, i].targetNum = 0;
                                    allNum[j, index].num = allNum[j, index].targetNum = allNum[j, i].num;
                                }
                                else
                                {
                                    allNum[j, i].targetNum = 0;
                                    allNum[j, index].targetNum = allNum[j, i].num + 1;
                                    allNum[j, index].merge = true;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < 4; j++)
                {
                    for (int i = 1; i <= 3; i++)
                    {
                        //当前不为空
                        if (!allNum[j, i].isEmpty)
                        {
                            int index = i;
                            //往下能移动的话
                            for (int m = index; m - 1 >= 0; m--)
                            {
                                if (allNum[j, m - 1].isEmpty ||
                                    (allNum[j, m - 1].num == allNum[j, i].num && !allNum[j, m - 1].merge))
                                {
                                    index = m - 1;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            if (index != i)
                            {
                                dis++;
                                allNum[j, i].rectTransform.DOAnchorPos(allNum[j, index].rectTransform.anchoredPosition, 0.2f);
                                if (allNum[j, index].isEmpty)
                                {
                                    allNum[j, i].targetNum = 0;
                                    allNum[j, index].num = allNum[j, index].targetNum = allNum[j, i].num;
                                }
                                else
                                {
                                    allNum[j, i].targetNum = 0;
                                    allNum[j, index].targetNum = allNum[j, i].num + 1;
                                    allNum[j, index].merge = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        // Only a move that shifted at least one cell locks input and adds a new tile.
        if (dis > 0)
        {
            drag = true;
            StartCoroutine(Merge());
        }
    }

    IEnumerator Merge()
    {
        // Waits for the 0.2 second tweens to finish before committing.
        yield return new WaitForSeconds(0.2f);
        emptyNum = new List<Number>();
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // Clears merge flags, commits targetNum to num and returns each rect to its grid
                // place, rebuilding the free list from cells with num 0.
                allNum[j, i].merge = false;
                allNum[j, i].SetStage();
                allNum[j, i].rectTransform.anchoredPosition = new Vector3((j - 1.5f) * width, (i - 1.5f) * width, 0);
                if (allNum[j, i].num == 0)
                {
                    emptyNum.Add(allNum[j, i]);
                }
            }
        }
        drag = false;
        // One new tile per move, only if a cell is free.
        if (emptyNum.Count > 0)
            RandomNum(1);
    }

    private void CreatNum()
    {
        // All 16 cells start empty and are listed in emptyNum so RandomNum can pick from them.
        emptyNum = new List<Number>();
        for (int j = 0; j < 4; j++)
        {
            for (int i = 0; i < 4; i++)
            {
                GameObject _tile = Instantiate(tilePrefab);
                _tile.transform.SetParent(game);
                _tile.transform.localScale = Vector3.zero;

                Number n = _tile.AddComponent<Number>();
                emptyNum.Add(n);
                allNum[i, j] = n;
                allNum[i, j].name = i + "+" + j;
                allNum[i, j].x = i;
                allNum[i, j].y = j;
                n.Init();
                n.rectTransform.anchoredPosition = new Vector3((i - 1.5f) * width, (j - 1.5f) * width, 0);
                n.SetStage();
            }
        }
        // The template is hidden only after cloning, while the clones keep the state they were
        // created with.
        tilePrefab.SetActive(false);

        int rand = Random.Range(startMin, startMax);
        RandomNum(rand);
    }

    private void RandomNum(int count)
    {
        print(emptyNum.Count);
        for (int i = 0; i < count; i++)
        {
            // Draws 0 to 99: below 95 gives exponent 1 (value 2), 95 to 98 gives exponent 2 (value
            // 4), 99 gives exponent 3 (value 8). count must not exceed emptyNum.Count, since each
            // filled cell is removed.
            int level4 = Random.Range(0, 100);
            int rand = Random.Range(0, emptyNum.Count);
            if (level4 < 95)
            {
                emptyNum[rand].targetNum = 1;
                emptyNum[rand].SetStage();
            }
            else if (level4 < 99)
            {
                emptyNum[rand].targetNum = 2;
                emptyNum[rand].SetStage();
            }
            else
            {
                emptyNum[rand].targetNum = 3;
                emptyNum[rand].SetStage();
            }
            emptyNum.RemoveAt(rand);
        }
    }
}
