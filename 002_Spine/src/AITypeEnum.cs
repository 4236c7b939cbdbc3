/// <summary>
/// An NPC's temper: a Timid NPC flees from the player ship.
/// </summary>
public enum AITypeEnum
{
    Normal,
    Timid
}
