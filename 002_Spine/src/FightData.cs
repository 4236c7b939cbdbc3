/*
 * Plain data classes describing the two sides of a battle. FightData pairs the local and opposing
 * FightPlayerData, and each of those bundles user info, ship stats, skill lists and gunners.
 * FightShipData is the source read by FightAttributionShip.Init and FightShipDataModel.SetData.
 */
using UnityEngine;

public class FightData
{
    public FightPlayerData selfBattleData;
    public FightPlayerData enemyBattleData;
}

public class FightPlayerData
{
    public FightPlayerInfo userData;
    public FightShipData shipData;
    public FightSkillData[] skillData;
    public FightSkillData[] seamanSkill;
    public FightSoldierGunnerData[] soldierGunners;
}

public class FightSoldierGunnerData
{
    public string ResName;
    public int star;
    public string dress;
}

public class FightPlayerInfo
{
    public string userID;
    public string nickName;
    public string userIcon;
    public int camp; // 0 自己，1 对方
}

public class FightSkillData
{
    public string skillID;
    public int level;
}

/// <summary>
/// Several fields are not read by FightAttributionShip.Init, among them MoveSpeed, Cargo, OCA, WSA,
/// ASDR, ACBR and the Fix...Num counts.
/// </summary>
public class FightShipData
{
    public string ShipID;
    public int HP;
    public float MPRS;
    public float Attack;
    public float Armor;
    public int MoveSpeed;
    public float Speed;
    public int Cargo;
    public int Hit;
    public int Dodge;
    public int Crit;
    /// <summary>
    /// Copied into every weapon slot's fireCd by FightShipDataModel.SetData and into ratesOfFire by
    /// Init.
    /// </summary>
    public int RatesOfFire;
    public int OCA;
    public int WSA;
    public int ATF;
    public int ATL;
    public int ACIR;
    public int ASDR;
    public int ACBR;
    public int weaponDestry;
    public float DamageBonus;
    public float DamageReduction;
    public int MP;
    public int fire;
    public int leaking;
    public int sailor;
    public int BallLeaking;
    public int BallSailor;
    public int BallFire;
    public int FixFireTime;
    public int FixLeakingTime;
    public int FixSailorTime;
    public int FixWeaponTime;
    public int SpecialBallTime;
    public int FixLeakingNum;
    public int FixSailorNum;
    public int FixFireNum;
    public int FireDamageDefense;
    public int LeakingDamageDefense;
    public int FireDamageBouns;
    public int LeakingDamageBouns;
    public int weaponNum;
    public int weaponDefense;
}
