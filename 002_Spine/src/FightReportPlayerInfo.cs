/*
 * Report tagged "playerInfo" snapshotting one player's hp, maximum hp and mp; mp is a float here.
 */
using UnityEngine;
using SLua;

[CustomLuaClass]
public class FightReportPlayerInfo : FightReport
{
    public int hp;
    public int hpMax;
    public float mp;

    public FightReportPlayerInfo(string playerId, int hp, int hpMax, float mp)
        : base(playerId, "playerInfo")
    {
        this.hp = hp;
        this.hpMax = hpMax;
        this.mp = mp;
    }
}
