/*
 * Report tagged "buffAdd" naming a buff id for one player.
 */
using SLua;

[CustomLuaClass]
public class FightReportBuffAdd : FightReport
{
    public string buffId;

    public FightReportBuffAdd(string playerId, string buffId)
        : base(playerId, "buffAdd")
    {
        this.buffId = buffId;
    }
}
