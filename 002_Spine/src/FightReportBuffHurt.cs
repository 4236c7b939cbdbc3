/*
 * Report tagged "buffHurt" holding damage from a buff, an hp value and a crit flag for one player.
 */
using SLua;
[CustomLuaClass]
public class FightReportBuffHurt : FightReport
{
    public int hurt;
    public int hp;
    public string buffId;
    public bool isCrit;

    public FightReportBuffHurt(string playerId, string buffId, int hurt, int hp, bool isCrit)
        : base(playerId, "buffHurt")
    {
        this.buffId = buffId;
        this.hurt = hurt;
        this.isCrit = isCrit;
        this.hp = hp;
    }
}
