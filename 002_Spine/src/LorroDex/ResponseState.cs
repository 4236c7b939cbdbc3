/*
 * Four response states, numbered 0 to 3 from Begin to Cancel.
 */
namespace LorroDex
{
	public enum ResponseState
	{
		Begin,
		Success,
		Fail,
		Cancel
	}
}
