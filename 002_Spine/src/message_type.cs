/// <summary>
/// Message kinds msg_meetEnemy, msg_Pause and msg_Resume, numbered 0 to 2.
/// </summary>
public enum message_type
{
    msg_meetEnemy,
    msg_Pause,
    msg_Resume
}
