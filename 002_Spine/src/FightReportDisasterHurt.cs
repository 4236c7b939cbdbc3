/*
 * Report tagged "disasterHurt" holding damage from a disaster type at a position, plus an hp
 * value, for one player.
 */
using SLua;

[CustomLuaClass]
public class FightReportDisasterHurt : FightReport
{
    public string disasterType;
    public int pos;
    public int hurt;
    public int hp;

    public FightReportDisasterHurt(string playerId, string disasterType, int pos,int hurt, int hp)
        : base(playerId, "disasterHurt")
    {
        this.disasterType = disasterType;
        this.pos = pos;
        this.hurt = hurt;
        this.hp = hp;
    }
}
