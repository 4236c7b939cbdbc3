/// <summary>
/// 实体间的消息
/// </summary>
public class Telegram
{
    public message_type msg;
}
