/// <summary>
/// 实体间的消息
/// </summary>
public class Telegram
{
    public string sender;

    public string receiver;

    public message_type msg;
}
