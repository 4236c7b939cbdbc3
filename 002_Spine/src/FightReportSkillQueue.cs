/*
 * Report tagged "skillQueue" with skill ids, mp and mpSpeed; the list is kept by reference, so
 * later edits to it show here.
 */
using SLua;
using System.Collections.Generic;
using UnityEngine;

[CustomLuaClass]
public class FightReportSkillQueue : FightReport
{
    public List<string> list;
    public float mp;
    public float mpSpeed;

    public FightReportSkillQueue(string playerId, List<string> list,float mp,float mpSpeed)
        : base(playerId, "skillQueue")
    {
        this.list = list;
        this.mp = mp;
        this.mpSpeed = mpSpeed;
    }
}
