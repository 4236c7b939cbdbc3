/// <summary>
/// NPC的性格: a Timid NPC flees from the player ship.
/// </summary>
public enum AITypeEnum
{
    Normal,
    Timid
}
