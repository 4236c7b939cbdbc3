/// <summary>
/// Camps an entity can belong to; Navy is its only member.
/// </summary>
public enum CampEnum
{
    Navy
}
