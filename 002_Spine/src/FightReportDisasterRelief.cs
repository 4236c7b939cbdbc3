/*
 * Report tagged "disasterRelief" naming the disaster and position relieved for one player.
 */
using SLua;
[CustomLuaClass]
public class FightReportDisasterRelief : FightReport
{
    public string disaster;
    public int pos;

    public FightReportDisasterRelief(string playerId, string disaster,int pos)
        : base(playerId, "disasterRelief")
    {
        this.disaster = disaster;
        this.pos = pos;
    }
}
