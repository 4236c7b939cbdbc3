using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fight's static tables, keyed by IStaticData.GetKey(), loaded when first used. Each table is
/// the text asset StaticData/(its row class's name): a JSON array with one object per row.
/// </summary>
public static class StaticData
{
    public static Dictionary<string, FightSkillInfo> dicSkillInfo = Load<FightSkillInfo>();
    public static Dictionary<string, FightBuffInfo> dicBuffInfo = Load<FightBuffInfo>();
    public static Dictionary<string, FightTriggerInfo> dicTriggerInfo = Load<FightTriggerInfo>();

    static Dictionary<string, T> Load<T>() where T : IStaticData
    {
        Dictionary<string, T> dic = new Dictionary<string, T>();
        TextAsset text = LoadTools.LoadTextAsset("StaticData", typeof(T).Name);
        foreach (T row in SimpleJson.SimpleJson.DeserializeObject<T[]>(text.text))
        {
            dic[row.GetKey()] = row;
        }
        return dic;
    }
}
