/*
 * Report tagged "weaponInfo" snapshotting one weapon slot: its index, last fire time, cooldown,
 * ball id, ball count and reload time, mirroring fields of FightShipWeaponModel.
 */
using SLua;

public class FightReportWeaponInfo : FightReport
{
    public int index;
    public float lastFireTime;
    public float fireCd;
    public int ballId;
    public int ballNum;
    public float reloadTime;

    public FightReportWeaponInfo(string playerId, int index, float lastFireTime,float fireCd, int ballId, int ballNum,float reloadTime)
        : base(playerId, "weaponInfo")
    {
        this.index = index;
        this.lastFireTime = lastFireTime;
        this.fireCd = fireCd;
        this.ballId = ballId;
        this.ballNum = ballNum;
        this.reloadTime = reloadTime;
    }
}
