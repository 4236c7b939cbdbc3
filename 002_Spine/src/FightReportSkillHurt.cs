/*
 * Report tagged "skillHurt" holding damage from a skill at a given level, an hp value and a crit
 * flag for one player.
 */
using SLua;

[CustomLuaClass]
public class FightReportSkillHurt : FightReport
{
    public int hurt;
    public int hp;
    public string skillId;
    public int skillLevel;
    public bool isCrit;

    public FightReportSkillHurt(string playerId, string skillId, int skillLevel, int hurt, int hp, bool isCrit)
        : base(playerId, "skillHurt")
    {
        this.skillId = skillId;
        this.skillLevel = skillLevel;
        this.hurt = hurt;
        this.isCrit = isCrit;
        this.hp = hp;
    }
}
