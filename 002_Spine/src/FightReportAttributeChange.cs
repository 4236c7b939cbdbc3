/*
 * Report tagged "attrChange" pairing an attribute name with a float value for one player.
 */
using SLua;

[CustomLuaClass]
public class FightReportAttributeChange : FightReport
{
    public string attr;
    public float value;

    public FightReportAttributeChange(string playerId, string attr, float value)
        : base(playerId, "attrChange")
    {
        this.attr = attr;
        this.value = value;
    }
}
