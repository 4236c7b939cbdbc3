/// <summary>
/// One shell: the firing ship's attributes, changed by triggers. mustHit, mustCrit and
/// armorPiercing count the effects that make it always hit, always crit or ignore armour.
/// </summary>
public struct FightAttributionBall
{
    public float attack;
    public float damageBonus;
    public float damageHpMax;
    public int crit;
    public int hit;
    public int fire;
    public int leaking;
    public int sailor;
    public int sail;
    public int mustHit;
    public int mustCrit;
    public int armorPiercing;
}
