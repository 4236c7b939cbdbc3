/*
 * Computes the Adler-32 checksum used by zlib, continuing from an earlier checksum so a stream can
 * be fed in several calls. The low 16 bits of the value hold the running byte sum s1 and the high
 * 16 bits hold s2, the sum of each successive s1.
 */
namespace ComponentAce.Compression.Libs.zlib
{
    internal sealed class Adler32
    {
        // largest prime smaller than 65536
        private const int BASE = 65521;
        // NMAX is the largest n such that 255n(n+1)/2 + (n+1)(BASE-1) <= 2^32-1
        private const int NMAX = 5552;

        public Adler32()
        {
        }

        /// <summary>
        /// Feeds len bytes of buf starting at index into the checksum adler and returns the new
        /// one. For example, adler 1 with bytes {1, 2} gives s1 2 then 4 and s2 2 then 6, so the
        /// result is (6 &lt;&lt; 16) | 4 = 393220.
        /// </summary>
        internal long adler32(long adler, byte[] buf, int index, int len)
        {
            // A null buffer yields 1, the starting checksum, whatever adler was.
            if (buf == null)
                return 1L;

            long s1 = adler & 0xffff;
            long s2 = (adler >> 16) & 0xffff;
            int k;

            while (len > 0)
            {
                // Taking at most NMAX bytes per chunk lets the modulo wait until the chunk ends
                // without s2 outgrowing 32 bits.
                k = len < NMAX ? len : NMAX;
                len -= k;

                while (k >= 16)
                {
                    s1 += buf[index++] & 0xff; s2 += s1;
                    s1 += buf[index++] & 0xff; s2 += s1;
                    s1 += buf[index++] & 0xff; s2 += s1;
                    s1 += buf[index++] & 0xff; s2 += s1;
                    s1 += buf[index++] & 0xff; s2 += s1;
                    s1 += buf[index++] & 0xff; s2 += s1;
                    s1 += buf[index++] & 0xff; s2 += s1;
                    s1 += buf[index++] & 0xff; s2 += s1;
                    s1 += buf[index++] & 0xff; s2 += s1;
                    s1 += buf[index++] & 0xff; s2 += s1;
                    s1 += buf[index++] & 0xff; s2 += s1;
                    s1 += buf[index++] & 0xff; s2 += s1;
                    s1 += buf[index++] & 0xff; s2 += s1;
                    s1 += buf[index++] & 0xff; s2 += s1;
                    s1 += buf[index++] & 0xff; s2 += s1;
                    s1 += buf[index++] & 0xff; s2 += s1;
                    k -= 16;
                }
                // The do-while would run once even for zero, so the remaining 1 to 15 bytes are
                // handled only when some are left.
                if (k != 0)
                {
                    do
                    {
                        s1 += buf[index++] & 0xff; s2 += s1;
                    }
                    while (--k != 0);
                }
                // Reducing after each chunk keeps both sums below BASE for the next chunk.
                s1 %= BASE;
                s2 %= BASE;
            }
            return (s2 << 16) | s1;
        }

    }
}
