//该类自动生成，请不要在此处添加代码/默认值，修改Excel
public class FightTriggerInfo : IStaticData
{
    public string ID;// ID
    public string trigger;// 触发描述
    public string action;// 触发效果描述
    public int rate;// 触发概率
    public string valueString;
    public float valueFloat;
    #region 脚部代码

    /// <summary>
    /// Keyed by ID alone, unlike FightSkillInfo, whose key appends "_" and the level.
    /// </summary>
    public string GetKey()
    {
        return ID;
    }

    #endregion
}
