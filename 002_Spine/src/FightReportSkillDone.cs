/*
 * Report tagged "skillDone"; the constructor takes targetId before playerId, so swapping those
 * arguments misattributes the report.
 */
using SLua;

[CustomLuaClass]
public class FightReportSkillDone : FightReport
{
    public string skillId;
    public string targetId;
    public int level;

    public FightReportSkillDone(string targetId, string playerId, string skillId, int level)
        : base(playerId, "skillDone")
    {
        this.targetId = targetId;
        this.skillId = skillId;
        this.level = level;
    }
}
