/// <summary>
/// A FOREVER freeze is sticky, an unfreeze BY_LOCK cannot release it (PlayerShip.Freeze,
/// SeaNpc.Freeze).
/// </summary>
public enum StopType
{
    FOREVER = 1,
    BY_LOCK = 2
}
