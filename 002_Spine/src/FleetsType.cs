/// <summary>
/// Monster.monsterType: CampTask marks monsters made by BattleMap.AddCampTaskMonster.
/// </summary>
public enum FleetsType
{
    CampTask = 1
}
