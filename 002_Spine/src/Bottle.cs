/// <summary>
/// Holds data for one bottle: an index, an array of BottleMsg entries and two ID strings, each
/// string empty by default.
/// </summary>
public class Bottle
{
    public int index;
    public BottleMsg[] msg;
    public string bindUserID = string.Empty;
    public string soleID = string.Empty;
}
