/// <summary>
/// A state's parameters: its value lies between data1 and data2.
/// </summary>
public struct FightAttributionBuff
{
    public float data1;
    public float data2;
}
