/*
 * Report tagged "specialBall" with a special id, a ball value and two fall times.
 */
using SLua;

[CustomLuaClass]
public class FightReportSpecialBall : FightReport
{
    public int specialId;
    public int ball;
    public float fallStartTime;
    public float fallTime;

    public FightReportSpecialBall(string playerId, int specialId,int ball, float fallStartTime, float fallTime)
        : base(playerId, "specialBall")
    {
        this.ball = ball;
        this.specialId = specialId;
        this.fallStartTime = fallStartTime;
        this.fallTime = fallTime;
    }
}
