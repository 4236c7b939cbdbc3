/*
 * Report tagged "skillCast" naming the skill id and level a player cast.
 */
using SLua;

[CustomLuaClass]
public class FightReportSkillCast : FightReport
{
    public string skillId;
    public int level;

    public FightReportSkillCast(string playerId, string skillId, int level)
        : base(playerId, "skillCast")
    {
        this.skillId = skillId;
        this.level = level;
    }
}
