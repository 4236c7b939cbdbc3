/*
 * Report tagged "skillTrigger" naming a trigger id for one player.
 */
using SLua;

[CustomLuaClass]
public class FightReportSkillTrigger : FightReport
{
    public string triggerId;

    public FightReportSkillTrigger(string playerId, string triggerId)
        : base(playerId, "skillTrigger")
    {
        this.triggerId = triggerId;
    }
}
