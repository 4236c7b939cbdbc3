/*
 * Report tagged "die" for one player, carrying two float hp-left values as given by the caller.
 */
using SLua;

[CustomLuaClass]
public class FightReportDie : FightReport
{
    public float hpLeftPre1;
    public float hpLeftPre2;

    public FightReportDie(string playerId,float hpLeftPre1,float hpLeftPre2)
        : base(playerId, "die")
    {
        this.hpLeftPre1 = hpLeftPre1;
        this.hpLeftPre2 = hpLeftPre2;
    }
}
