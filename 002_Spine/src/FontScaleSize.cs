/// <summary>
/// The global font factor that FontScale applies to each text it is on.
/// </summary>
public static class FontScaleSize
{
    public static float size = 1f;
}
