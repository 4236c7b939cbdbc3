/*
 * Checks the zlib Adler32 three ways: the known checksum of "Wikipedia", the same value when the
 * sum over the first four bytes is carried into the rest, and a byte-by-byte modulo 65521
 * reference over 20000 0xFF bytes.
 */
using System.Text;
using ComponentAce.Compression.Libs.zlib;
using Xunit;

public class ChecksumTests
{
    [Fact]
    public void Adler32OfKnownTextAndResume()
    {
        Adler32 adler = new Adler32();
        byte[] data = Encoding.ASCII.GetBytes("Wikipedia");
        Assert.Equal(0x11E60398L, adler.adler32(1L, data, 0, data.Length));
        long first = adler.adler32(1L, data, 0, 4);
        Assert.Equal(0x11E60398L, adler.adler32(first, data, 4, data.Length - 4));
        byte[] big = new byte[20000];
        for (int i = 0; i < big.Length; i++) big[i] = 0xFF;
        long s1 = 1, s2 = 0;
        foreach (byte b in big) { s1 = (s1 + b) % 65521; s2 = (s2 + s1) % 65521; }
        Assert.Equal((s2 << 16) | s1, adler.adler32(1L, big, 0, big.Length));
    }
}
