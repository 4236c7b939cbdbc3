/*
 * Line ending choices, with Native as the default value 0.
 */
namespace SLua
{
	public enum EOL
	{
		Native,
		CRLF,
		CR,
		LF
	}
}
