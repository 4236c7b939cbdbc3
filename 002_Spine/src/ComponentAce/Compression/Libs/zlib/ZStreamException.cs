/*
 * An IOException subtype adding nothing beyond an optional message passed to the base.
 */
namespace ComponentAce.Compression.Libs.zlib
{
    public class ZStreamException : System.IO.IOException
    {
        public ZStreamException()
        {
        }

        public ZStreamException(string s) : base(s)
        {
        }
    }
}
