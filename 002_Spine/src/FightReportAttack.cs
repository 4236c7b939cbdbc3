/*
 * Records one shot as an "attack" report with weapon index, target id, ball and ball type;
 * attackPos defaults to 0, and isHit is not set here and stays false until assigned.
 */
using SLua;

[CustomLuaClass]
public class FightReportAttack : FightReport
{
    public int weaponIndex;
    public bool isHit;
    public string targetId;
    public int attackPos;
    public FightAttributionBall ball;
    public int ballType;

    public FightReportAttack(string playerId, string targetId, int index, FightAttributionBall ball, int ballType, int attackPos = 0)
        : base(playerId, "attack")
    {
        weaponIndex = index;
        this.ball = ball;
        this.targetId = targetId;
        this.ballType = ballType;
        this.attackPos = attackPos;
    }
}
