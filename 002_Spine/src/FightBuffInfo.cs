//该类自动生成，请不要在此处添加代码/默认值，修改Excel
public class FightBuffInfo : IStaticData
{
    public string ID;// ID
    public string selfPerformance;// QTE预设
    public string targetPerformance;// QTE预设
    public int buffType;//BUFF类型
    public int timeType;// 持续时间类型
    public int timeValue;// 时间参数（秒）
    public string effectType;// 属性效果
    public float effectValue;// 效果参数
    public int hurtType;// 持续伤害
    public float hurtProportion;// 持续血量伤害百分比
    public int hurtMaxType;// 持续最大伤害
    public float hurtMaxValue;// 持续最大伤害值
    public int repairType;// 持续回复
    public float repairProportion;// 持续血量回复百分比
    #region 脚部代码

    public string GetKey()
    {
        return ID;
    }

    #endregion
}
