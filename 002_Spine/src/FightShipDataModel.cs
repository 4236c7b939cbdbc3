/*
 * Builds five weapon models keyed 0 to 4 in the constructor. SetData then gives each one the
 * ship's RatesOfFire as its fireCd, so all slots share one cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 船的数据，只控制两个船的UI更改
/// </summary>
public class FightShipDataModel
{
    public Dictionary<int, FightShipWeaponModel> dicWeapon;

    public FightShipDataModel()
    {
        dicWeapon = new Dictionary<int, FightShipWeaponModel>();
        for (int i = 0; i < 5; i++)
        {
            dicWeapon.Add(i, new FightShipWeaponModel(i));
        }
    }

    public void SetData(FightShipData shipData)
    {
        foreach (KeyValuePair<int, FightShipWeaponModel> kv in dicWeapon)
        {
            FightShipWeaponModel data = kv.Value;
            data.fireCd = shipData.RatesOfFire;
        }
    }
}
