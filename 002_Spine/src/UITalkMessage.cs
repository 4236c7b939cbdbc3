/*
 * Shows a timed series of chat-bubble messages. TalkMore queues parallel lists of times, messages
 * and keep durations. Update shows each message once its time has passed since the call, hides the
 * bubble after its keep time, and destroys the object after the last one hides. SetData fills in
 * the name, head icon and text color.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SLua;

[CustomLuaClass]
public class UITalkMessage : MonoBehaviour
{
    [DoNotToLua]
    public Text txt;
    [DoNotToLua]
    public GameObject objTxt;
    [DoNotToLua]
    public Text txtName;
    [DoNotToLua]
    public Image imgHead;

    private float _startTime;
    private float _talkTime;
    private float _keepTime;

    private List<float> _listTime;
    private List<string> _listMsg;
    private List<float> _listKeep;


    void Start()
    {
        _startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // Only the first entry is checked, so entries play in array order, at most one per frame.
        // A later entry with a smaller time waits behind the one before it.
        if (_listTime != null && _listTime.Count > 0)
        {
            float dt = Time.time - _startTime;
            if (dt > _listTime[0])
            {
                _keepTime = _listKeep[0];
                // A message due before the previous one has hidden replaces its text and restarts
                // the keep window.
                Talk(_listMsg[0]);
                objTxt.SetActive(true);
                _listTime.RemoveAt(0);
                _listMsg.RemoveAt(0);
                _listKeep.RemoveAt(0);
            }
        }

        // A zero _talkTime means nothing is showing, and a zero keep time never hides or destroys.
        // Example with times {0, 3} and keep {2, 2}: message one hides at 2 s, and message two
        // shows at 3 s and hides at 5 s, which destroys the object.
        if (_talkTime != 0 && _keepTime != 0 && Time.time > _talkTime + _keepTime)
        {
            objTxt.SetActive(false);
            _talkTime = 0;
            if (_listMsg.Count == 0)
            {
                Destroy(gameObject);
            }
        }
    }

    public void FollowTarget(GameObject target, Vector3 offset)
    {
        var follow = GetComponent<FightUIFollowTarget>();
        if (follow != null)
        {
            follow.Follow(target, offset);
        }
    }

    public void DelayDestroy(float time)
    {
        // DestroySelf is invoked by its name string, so renaming it would break this call.
        Invoke("DestroySelf", time);
    }

    private void DestroySelf()
    {
        GameObject.Destroy(gameObject);
    }

    public void SetData(string playerName, string iconPath, string icon,Color color)
    {
        txtName.text = playerName;
        imgHead.sprite = LoadTools.LoadAtlasSprite(iconPath, icon);
        txt.color = color;
    }

    private void Talk(string msg)
    {
        txt.text = msg;
        _talkTime = Time.time;
    }

    public void TalkMore(float[] times,string[] msgs,float[] keepTime)
    {
        // Message times count from this call, not from Start.
        _startTime = Time.time;
        objTxt.SetActive(false);
        // The three arrays are read and removed together, so they must be the same length.
        _listTime = new List<float>(times);
        _listMsg = new List<string>(msgs);
        _listKeep = new List<float>(keepTime);
    }
}
