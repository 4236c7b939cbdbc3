/*
 * Report tagged "disaster" with a disaster name, a position, and start and end times, the same
 * four values UIFightDanger.SetData takes.
 */
using SLua;

[CustomLuaClass]
public class FightReportDisaster : FightReport
{
    public string disaster;
    public int pos;
    public float startTime;
    public float endTime;

    public FightReportDisaster(string playerId, string disaster, int pos, float startTime, float endTime)
        : base(playerId, "disaster")
    {
        this.disaster = disaster;
        this.pos = pos;
        this.startTime = startTime;
        this.endTime = endTime;
    }
}
