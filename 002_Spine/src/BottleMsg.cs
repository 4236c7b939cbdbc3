/// <summary>
/// One bottle message: a nickname, the text and an icon string, each empty by default.
/// </summary>
public class BottleMsg
{
    public string nickName = string.Empty;
    public string msg = string.Empty;
    public string userIcon = string.Empty;
}
