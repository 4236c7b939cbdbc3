/*
 * Shows one weapon slot's cooldown and next-ball icon from its FightShipWeaponModel every frame.
 * The cooldown overlay is hidden while the weapon is broken, out of balls, reloading or drunk, and
 * otherwise fills toward ready. SetBall swaps the ball sprite only when the id changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFightWeapon : MonoBehaviour {

    public Image imgCd;

    public GameObject objCd;

    public Image imgBall;

    public FightShipWeaponModel data;
    /// <summary>
    /// -1 matches no ball id, so the first SetBall call always applies.
    /// </summary>
    private int _curBall = -1;

    public void Awake()
    {
        imgBall.gameObject.SetActive(false);
    }

    void Update () {
        if (Fight3D.instance == null)
        {
            return;
        }
        float time = Fight3D.instance.fc.GetTime();

        if (time < data.brokenEndTime || data.ballNum == 0 || time < data.reloadEndTime || time < data.drunkenEndTime)
        {
            objCd.SetActive(false);
        }
        else
        {
            objCd.SetActive(true);
            float cdEndTime = data.lastFireTime + data.fireCd;
            if (data.isRepairing)
            {
                float offsetTime = Mathf.Min((data.lastFireTime + data.fireCd), data.brokenEndTime) - Mathf.Max(data.brokenStartTime, data.lastFireTime);
                if (offsetTime > 0)
                {
                    cdEndTime += offsetTime / 2f;
                }
            }
            // lastFireTime 10, fireCd 4 and time 11 give 1 - (14 - 11)/4 = 0.25; Image clamps the
            // fill at 1 once ready.
            imgCd.fillAmount = 1-(cdEndTime - time) / data.fireCd;
        }

        if (data.nextBallId !=0)
        {
            SetBall(data.nextBallId);
        }
        else
        {
            SetBall(0);
        }
	}

    public void SetBall(int v)
    {
        if(_curBall == v)
        {
            return;
        }
        if (v == 0)
        {
            imgBall.gameObject.SetActive(false);
        }else
        {
            // Ids 1 to 4 pick a shell sprite; any other nonzero id keeps the previous sprite but
            // still shows it.
            if (v == 1)
            {
                imgBall.sprite = LoadTools.LoadAtlasSprite("AtlasCombat", "Shell02");
            }else if(v == 2)
            {
                imgBall.sprite = LoadTools.LoadAtlasSprite("AtlasCombat", "Shell03");
            }else if (v == 3)
            {
                imgBall.sprite = LoadTools.LoadAtlasSprite("AtlasCombat", "Shell04");
            }
            else if (v == 4)
            {
                imgBall.sprite = LoadTools.LoadAtlasSprite("AtlasCombat", "Shell05");
            }
            imgBall.gameObject.SetActive(true);
        }
        _curBall = v;
    }
}
