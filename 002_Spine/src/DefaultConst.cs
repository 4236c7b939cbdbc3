/// <summary>
/// Integer and float constants, each named after the value it holds.
/// </summary>
public static class DefaultConst
{
    public const int mark0 = 0;
    public const int mark1 = 1;
    public const int mark3 = 3;
    public const int mark10 = 10;
    public const float mark2F = 2F;
    public const float mark100F = 100F;
}
