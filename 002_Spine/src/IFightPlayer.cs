/// <summary>
/// Input actions a fight player accepts, mostly keyed by an integer position; only WeaponBallClick
/// returns a value, a bool.
/// </summary>
public interface IFightPlayer
{
    void TouchUpDisaster(string type, int pos);
    void TouchDownDisaster(string type, int pos);
    bool WeaponBallClick(int i, int pos);
    void WeaponRepairClick(int pos);
    void DisasterRelief(string type, int pos);
    void UseCard(string skillId);
}
