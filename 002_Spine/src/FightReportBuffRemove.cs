/*
 * Report tagged "buffRemove" naming the buff id taken off one player.
 */
using SLua;

[CustomLuaClass]
public class FightReportBuffRemove : FightReport
{
    public string buffId;

    public FightReportBuffRemove(string playerId, string buffId)
        : base(playerId, "buffRemove")
    {
        this.buffId = buffId;
    }
}
