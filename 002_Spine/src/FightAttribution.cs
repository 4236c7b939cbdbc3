/*
 * Holds combat stat records: a sailor entry with its skill ids, and a ship stat struct that can be
 * added and scaled field by field. The struct's + and * operators walk every public field by
 * reflection. They handle int fields as int and every other field as float, so any public field
 * added to the struct must be int or float or the casts throw. Init copies base values from a
 * FightShipData, and fields it does not assign keep whatever the struct held before the call.
 */
using System;
using System.Reflection;
using UnityEngine;
using System.Collections.Generic;
using SLua;
//该类自动生成，请不要在此处添加代码/默认值，修改Excel
[CustomLuaClass]
public class FightAttributionSailor
{
    public string id;
    public int type;
    public string name;
    public string skin;
    public int cabin;
    /// <summary>
    /// Starts as an empty list, not null, so callers can add skill ids without creating it first.
    /// </summary>
    public List<string> skills = new List<string>();
}

/// <summary>
/// A value type: assigning or passing it copies every stat, so changing a copy leaves the original
/// untouched.
/// </summary>
public struct FightAttributionShip
{
    public int hp; // 船当前的血量
    public int mp; // 自身能量值  
    public float mpSpeed; // 恢复能量值 y/s
    public float attack; // 攻击力
    public float armor; // 护甲
    public float dodge; // 闪避率
    public int dodgeMust; //回避必定闪避 
    public float speed;
    public int fireDefense;//消防能力：1-10,减少10-20%火势持续时间
    public int leakingDefense;//堵漏能力：1-10,减少10-20%漏水持续时间
    public int drunkenDefense;//防醉能力;1-10,减少10-20%醉酒持续时间
    public int weaponDefense;//武器维护：1-10,减少10-20%维修时间
    public int sailorDefense;//医疗能力：1-10,减少10-20%船员治疗时间
    public int hit; //船命中
    public int hitMust; //无视回避
    public int crit; //暴击
    public float damageBonus; //伤害加成
    public float damageReduction; //伤害减免
    public int ratesOfFire; //射速
    public int weaponDestry; //武器破坏率
    public int fire;    // 燃火概率
    public int leaking; // 漏水概率
    public int sailor; // 伤客概率
    public int sail; // 促动概率
    public int ballFire;//燃火弹幕
    public int ballLeaking;//漏水弹幕
    public int ballSailor;//伤客弹幕
    public int ballSail;//促动弹幕
    public int fixFireTime;//灭火时间
    public int fixLeakingTime;//堵漏时间
    public int fixDrunkenTime;//醉酒恢复时间
    public int fixSailorTime;//船员恢复时间
    public int fixWeaponTime;//修理炮弹时间
    public int specialBallTime;
    public int fireDamageDefense;//耐火
    public int fireDamageBouns;//爆燃
    public int leakingDamageDefense;//耐水
    public int leakingDamageBouns;//透水
    public int weaponNum;//火炮数量
    //以下效果不暴露给玩家
    public int silence;//沉默(对技能无效果)
    public int shield;//护盾(吸收所有伤害)
    public int immortal;//不死状态

    /// <summary>
    /// Cached types for the reflection in the operators; as private static fields they are not
    /// returned by GetFields(), which lists only public fields.
    /// </summary>
    private static System.Type _type = typeof(FightAttributionShip);
    private static Type _typeInt = typeof(int);

    public static FightAttributionShip operator +(FightAttributionShip a, FightAttributionShip b)
    {
        // Boxed into an object on purpose: FieldInfo.SetValue on an unboxed struct would write to
        // a temporary copy, while writes to the box stick and are unboxed on return.
        object c = new FightAttributionShip();
        FieldInfo[] fields = _type.GetFields();
        foreach (var field in fields)
        {
            if (field.FieldType == _typeInt)
            {
                // Every public field is summed, hp and shield included, so adding two full stat
                // sets doubles them; int sums wrap silently in an unchecked context.
                field.SetValue(c, (int)field.GetValue(a) + (int)field.GetValue(b));
            }
            else
            {
                field.SetValue(c, (float)field.GetValue(a) + (float)field.GetValue(b));
            }
        }
        return (FightAttributionShip)c;
    }

    public static FightAttributionShip operator *(FightAttributionShip a, float b)
    {
        object c = new FightAttributionShip();
        FieldInfo[] fields = _type.GetFields();
        foreach (var field in fields)
        {
            if (field.FieldType == _typeInt)
            {
                // Int fields are scaled as float and truncated toward zero: hp 7 times 0.5 gives
                // 3.5, stored as 3, and -3.5 becomes -3.
                field.SetValue(c, (int)((int)field.GetValue(a) * b));
            }
            else
            {
                field.SetValue(c, (float)field.GetValue(a) * b);
            }
        }
        return (FightAttributionShip)c;
    }

    /// <summary>
    /// Writes into the struct it is called on, so call it on a variable or field, not on a copy
    /// such as a property's return value. dodgeMust, hitMust, sail, ballSail, drunkenDefense,
    /// fixDrunkenTime, silence, shield and immortal are not assigned here.
    /// </summary>
    internal void Init(FightShipData shipData)
    {
        hp = shipData.HP;
        attack = shipData.Attack;
        mp = shipData.MP;
        mpSpeed = shipData.MPRS;
        speed = shipData.Speed;
        armor = shipData.Armor;
        // Dodge is an int in FightShipData and widens to float here.
        dodge = shipData.Dodge;
        fireDefense = shipData.ATF;
        leakingDefense = shipData.ATL;
        sailorDefense = shipData.ACIR;
        ratesOfFire = shipData.RatesOfFire;
        hit = shipData.Hit;
        crit = shipData.Crit;
        weaponDestry = shipData.weaponDestry;
        damageBonus = shipData.DamageBonus;
        damageReduction = shipData.DamageReduction;
        fire = shipData.fire;
        leaking = shipData.leaking;
        sailor = shipData.sailor;
        ballLeaking = shipData.BallLeaking;
        ballSailor = shipData.BallSailor;
        ballFire = shipData.BallFire;
        fixFireTime = shipData.FixFireTime;
        fixLeakingTime = shipData.FixLeakingTime;
        fixSailorTime = shipData.FixSailorTime;
        fixWeaponTime = shipData.FixWeaponTime;
        specialBallTime = shipData.SpecialBallTime;
        fireDamageDefense = shipData.FireDamageDefense;
        fireDamageBouns = shipData.FireDamageBouns;
        leakingDamageBouns = shipData.LeakingDamageBouns;
        leakingDamageDefense = shipData.LeakingDamageDefense;
        weaponNum = shipData.weaponNum;
        weaponDefense = shipData.weaponDefense;
    }
}
