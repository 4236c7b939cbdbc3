/*
 * A dig-for-treasure minigame in UI space. Start hides the treasure at a random point on an
 * ellipse, bends its height by the field exponent, and picks one of two Spine NPCs. When Search is
 * called with the pointer over the polygon, the NPC runs there (stage 1) and then digs (stage 2).
 * After every digAnimationCount dig loops a hole appears and the dug point, bent the same way, is
 * compared with the treasure. Within size the NPC wins (stage 3); otherwise a distance hint shows
 * and stage returns to 0.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UITreasure : MonoBehaviour
{
    public SkeletonGraphic skeHole;
    public SkeletonGraphic skePoint;
    public SkeletonGraphic npc1;
    public SkeletonGraphic npc2;
    public PolygonCollider2D polygonCollider2D;
    public Transform bottom;
    public Transform treasurePoint;
    public Transform tipsNode;
    public Transform tips1;
    public Transform tips2; 
    public float radius;
    public float rate;
    public float dis; 
    public float size = 200; 
    public float field = 1;
    public int digAnimationCount = 3; 
    public float speed = 1; 
    public float offest_y;
    public float offest_x = -70;
    public float width = 100;
    private SkeletonGraphic npc;
    private Vector3 oldPos;
    /// <summary>
    /// 0 accepts clicks, 1 running, 2 digging, 3 won.
    /// </summary>
    public int stage;
    public float angle;
    private Vector3 treasureSite;
    private int digAnimationNum;
    private float height;
    private void Start()
    {
        // The int overload gives whole degrees from 0 to 359.
        float radian =  UnityEngine.Random.Range(0, 360) * Mathf.Deg2Rad;
        // Ellipse with half-width radius and half-height radius*rate: radius 200, rate 0.5 and 90°
        // give (0, 100).
        treasureSite = new Vector2(Mathf.Cos(radian) * radius, Mathf.Sin(radian) * radius * rate);
        treasurePoint.GetComponent<RectTransform>().anchoredPosition = treasureSite;
        // Shifts y by Screen.height/2 - 146; a 1080-high screen adds 394.
        treasureSite += Vector3.up * (-146 + Screen.height / 2);
        // With a screen width of 1920 and angle 45, height is 960.
        height = Screen.width * 0.5f / Mathf.Tan(angle * Mathf.Deg2Rad);
        print(treasureSite);
        // y becomes 100*(y/100)^(1/field): field 1 leaves y unchanged, and field 2 turns 400 into
        // 200.
        treasureSite = new Vector3(treasureSite.x, 100 * Mathf.Pow(treasureSite.y * 0.01f ,1/ field));
 
        // The int overload returns 0 or 1, so each NPC is equally likely.
        if (Random.Range(0, 2) == 0)
        {
            npc1.gameObject.SetActive(false);
            npc2.gameObject.SetActive(true);
            npc = npc2;
        }
        else
        {
            npc2.gameObject.SetActive(false);
            npc1.gameObject.SetActive(true);
            npc = npc1; 
        }
        // Subscribed once; each completed loop of any animation on this NPC calls
        // AnimationComplete.
        npc.AnimationState.Complete += AnimationComplete;
    }

    void Update()
    {
         
    }

    public void Search()
    {
        if (stage == 0)
        {
            // The screen pointer is taken into bottom's local space before the polygon test, so
            // only clicks over that area start a run.
            if (polygonCollider2D.OverlapPoint(bottom.InverseTransformPoint(Input.mousePosition))) 
            {
                oldPos = Input.mousePosition;
                skePoint.gameObject.SetActive(true);
                // The marker sits 30 units below the pointer, the same offset CreatHole uses for
                // holes.
                skePoint.GetComponent<RectTransform>().anchoredPosition = oldPos - Vector3.up * 30;
                npc.AnimationState.SetAnimation(0, "run", true);
                float dir = Mathf.Sign(oldPos.x - npc.transform.localPosition.x);
                if (dir == 0)
                {
                    dir = 1;
                }
                // Flips the NPC to face the target.
                npc.transform.localScale = new Vector3(dir, 1, 1);
                // speed is in units per second: 300 units away at speed 150 takes 2 s.
                float duration =Vector3.Distance(npc.transform.localPosition, oldPos) / speed;
                // Moving right (dir 1) with offest_x -70, the NPC stops 70 units to the left of
                // the point; moving left, it stops 70 to the right.
                var tween = npc.transform.DOLocalMove(oldPos+ new Vector3(dir* offest_x, offest_y),duration);
                tween.OnComplete(RunComplete);
                // Until stage returns to 0, further Search calls do nothing.
                stage = 1;
            }
        }
    }

    void RunComplete()
    {
        stage = 2;
        skePoint.gameObject.SetActive(false);
        npc.AnimationState.SetAnimation(0, "dig", true);
    }

    void AnimationComplete(Spine.TrackEntry trackEntry)
    {
        // Only dig loops count; run, stand and win completions are ignored.
        if (trackEntry.animation.name == "dig")
        {
            digAnimationNum++;
            // With 3, every third dig loop is checked and the counter restarts.
            if (digAnimationNum % digAnimationCount == 0)
            {
                digAnimationNum = 0;
                CreatHole();
                // The x value is measured from the screen centre, and y gets the same field bend
                // as the treasure, so both points are compared in the same space.
                Vector3 pos = new Vector3 (oldPos.x - Screen.width * 0.5f, 100 * Mathf.Pow(oldPos.y * 0.01f, 1 / field));
                // dis is kept in the field because CreatTips reads it.
                dis = Vector3.Distance(treasureSite, pos);
                    // With size 200, a dig 150 away wins.
                    if (dis < size)
                {
                    npc.AnimationState.SetAnimation(0, "win", true);
                    stage = 3;
                    tips2.gameObject.SetActive(false);
                }
                else
                {
                    tips2.gameObject.SetActive(true);
                    npc.AnimationState.SetAnimation(0, "stand", true);
                    // The hint sits 290 units above the dug point.
                    tips2.GetComponent<RectTransform>().anchoredPosition = oldPos + Vector3.up * 290;
                    stage = 0;
                    // Called after dis is set, so the hint reflects this dig.
                    CreatTips();
                }
            }
        }
    }

    /// <summary>
    /// Copies the hidden skeHole template under bottom, at the dug point 30 units lower.
    /// </summary>
    void CreatHole()
    {
        var o = Instantiate(skeHole.gameObject);
        o.SetActive(true);
        o.transform.SetParent(bottom);
        o.GetComponent<RectTransform>().anchoredPosition = oldPos - Vector3.up * 30; 
    }

    /// <summary>
    /// Copies the tips1 template under tipsNode 120 units above the dug point, and sets its text
    /// from the distance band.
    /// </summary>
    void CreatTips()
    {
        var o = Instantiate(tips1.gameObject);
        o.SetActive(true);
        o.transform.SetParent(tipsNode);
        o.GetComponent<RectTransform>().anchoredPosition = oldPos + Vector3.up * 120;
        Text t = o.GetComponentInChildren<Text>();
        // With size 200: 1200 gets the first text, 700 the second, and 300 the third; values below
        // size never arrive here because they win.
        if (dis >=  5 * size)
        {
            t.text = "很远";
        }
        else if (dis >= 3 * size)
        {
            t.text = "不远";
        }
        else if (dis >= 1 * size)
        {
            t.text = "很近";
        }
    }

    /// <summary>
    /// When the object is selected in the editor, draws a fan of guide lines on each side of the
    /// centre and a set of horizontal lines spaced by the field exponent.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        for (int i = 0; i <= 10; i++)
        {
            Vector3 start = transform.position + Vector3.right * width * i - Vector3.up * Screen.height / 2;
            float angle_2 = height - Screen.height;
            // The tilt grows linearly with i and reaches angle at i = 10.
            float jiao = this.angle * (width * i / (width * 10)) ;
            Vector3 end = new Vector3(start.x - Screen.height * Mathf.Tan(jiao * Mathf.Deg2Rad), Screen.height);
            Gizmos.DrawLine(start, end);
        }

        for (int i = 0; i <= 10; i++)
        {
            Vector3 start = transform.position + Vector3.right * width * -i - Vector3.up * Screen.height / 2;
            float jiao = this.angle * (width * -i / (width * 10));
            Vector3 end = new Vector3(start.x - Screen.height * Mathf.Tan(jiao * Mathf.Deg2Rad), Screen.height);
            Gizmos.DrawLine(start, end);
        }

        for (int i = 0; i <= 20; i++)
        {
            // Horizontal lines at heights width*i^field across twice the screen width; field 1
            // gives even spacing.
            Vector3 start = transform.position + Vector3.up * width * Mathf.Pow(i, field) - Vector3.right * Screen.width - Vector3.up * Screen.height  / 2 ;
            float angle_2 = height - Screen.height;
           float jiao = this.angle * (width * i / (width * 10)) ;

            Vector3 end = transform.position + Vector3.up * width * Mathf.Pow(i, field) + Vector3.right * Screen.width - Vector3.up * Screen.height / 2;
            Gizmos.DrawLine(start, end);
        }
    }
}
