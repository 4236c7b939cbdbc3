/*
 * Shows a cooldown on an Image. The fill drops from 1 to 0 as Time.time approaches the absolute
 * end time passed to SetTime. The in-time objects stay active until that moment, and the out-time
 * objects take over after it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SLua;

[CustomLuaClass]
public class SkillIconFill : MonoBehaviour
{
    private Image _img;
    private float _time,_duation;

    [SerializeField]
    private List<GameObject> _listInTime,_listOutTime;


    void Start()
    {
        _img = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // For example, SetTime(Time.time + 10, 10) gives a fill of 0.6 four seconds later, and the
        // fill stays at 0 after the end.
        _img.fillAmount = Mathf.Max(0,(_time - Time.time) / _duation);

        if(Time.time > _time)
        {
            CheckList();
        }
    }

    public void SetTime(float time,float duation)
    {
        _time = time;
        _duation = duation;
        // Applies the lists immediately, so a new time shows before the next Update.
        CheckList();
    }

    void CheckList()
    {
        bool isOut = Time.time > _time;

        for(int i= 0;i<_listInTime.Count;i++)
        {
            _listInTime[i].SetActive(!isOut);
        }

        for (int i = 0; i < _listOutTime.Count; i++)
        {
            _listOutTime[i].SetActive(isOut);
        }
    }
}
