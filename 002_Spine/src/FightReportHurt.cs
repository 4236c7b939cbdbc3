/*
 * Report tagged "hurt" with damage, an hp value, a crit flag and the int attackId supplied by the
 * caller.
 */
using SLua;

[CustomLuaClass]
public class FightReportHurt : FightReport
{
    public int hurt;
    public int hp;
    public int attackId;
    public bool isCrit;

    public FightReportHurt(string playerId, int attackId, int hurt, int hp, bool isCrit)
        : base(playerId, "hurt")
    {
        this.attackId = attackId;
        this.hurt = hurt;
        this.isCrit = isCrit;
        this.hp = hp;
    }
}
