/*
 * Holds one cell of a 4 by 4 merge board: num is the exponent shown, targetNum the exponent
 * pending after a move, and a targetNum of 0 means empty. Init must run before SetStage, which
 * uses the child image and text Init finds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Number : MonoBehaviour, IBeginDragHandler
{
    public bool isEmpty
    {
        get { return targetNum == 0; }
    }
    public int num;
    public int targetNum;
    public bool merge = false;
    public int dis;

    public Image imgNum;
    public Text texNum;
    public RectTransform rectTransform;
    public int x;
    public int y;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Init()
    {
        rectTransform = transform.GetComponent<RectTransform>();
        imgNum = transform.Find("imgNum").GetComponent<Image>();
        texNum = transform.Find("texNum").GetComponent<Text>();
    }

    public void SetStage()
    {
        merge = false;
        num = targetNum;
        // num 3 loads the sprite ending in 03 and shows 2^3 = 8; num 0 hides the cell by scaling
        // it to zero.
        imgNum.sprite = LoadTools.LoadAtlasSprite("AtlasMilitaryRank", "Pirate_rank_0" + num.ToString().PadLeft(2, '0'));
        texNum.text = Mathf.Pow(2, num).ToString();
        dis = 0;
        if (num > 0)
        {
            transform.localScale = Vector3.one;
        }
        else
        {
            transform.localScale = Vector3.zero;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        print(eventData.delta);
    }
}
