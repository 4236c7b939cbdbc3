//该类自动生成，请不要在此处添加代码/默认值，修改Excel
public class FightSkillInfo : IStaticData
{
    public string ID;// ID
    public int type; //技能类型
    public int needMp; // 蓝花费
    public int level; // 技能等级
    public int target;//目标类型 1 自己,2 敌方
    public float singTime;//吟唱时间 
    public int repairBaseType;// 治疗参照基数
    public float repairProportion;// 治疗比例
    public string buffId1;// 技能加BUFFID
    public int buffTarget1; //BUFF1作用目标 1自己 2对方
    public string buffId2; // 技能加BUFFID
    public int buffTarget2;// BUFF2作用目标 1自己 2对方

    public int hurtBaseType1;// 攻击参照基数1
    public float hurtProportion1; // 攻击力1系数
    public int hurtMaxType1; // 攻击力1受谁影响 1自己 2敌方
    public float hurtMaxValue1;// 技能1最大伤害
    public int hurtTarget1;// 攻击力1作用目标 1自己 2对方

    public int hurtBaseType2;// 攻击参照基数2
    public float hurtProportion2;//攻击力2系数
    public int hurtMaxType2;// 攻击力2受谁影响 1自己 2敌方
    public float hurtMaxValue2;// 技能2最大伤害
    public int hurtTarget2;// 攻击力2作用目标 1自己 2对方


    public string PropertyType;// 属性类型
    public float PropertyValue;// 属性值
    public string Projectile; //子弹
    public string SkillHitEffect1;// 技能被击效果1
    public string SkillHitEffect2;//技能被击效果2
    public int addBall;//增加炮弹 0什么都不加

    #region 脚部代码

    public string GetKey()
    {
        return ID + "_" + level;
    }

    #endregion
}
