/*
 * Packs a login request with the game's ByteArray and reads the bytes back by hand in big-endian
 * order. It checks the frame layout, the CRC-64 check field, and a long string read back whole.
 */
using System;
using System.Text;
using BookMsg;
using Xunit;

namespace BookGame.Tests
{
    public class WireTests
    {
        /// <summary>
        /// The first byte is the most significant, so bytes 00 00 07 D3 give 2003.
        /// </summary>
        static uint U32(byte[] b, int p) { return (uint)(b[p] << 24 | b[p + 1] << 16 | b[p + 2] << 8 | b[p + 3]); }
        static ushort U16(byte[] b, int p) { return (ushort)(b[p] << 8 | b[p + 1]); }

        [Fact]
        public void RequestPacksToTheFrameLayout()
        {
            ReqNewLogin req = new ReqNewLogin();
            req.action = 1;
            req.code = "s001";
            req.pwd = "ab";
            req.schoolID = 7;
            ByteArray ba = new ByteArray();
            req.packData(ba);
            byte[] b = ba.getBytes();

            // The first four bytes hold the length of everything after them.
            Assert.Equal((uint)b.Length - 4, U32(b, 0));
            Assert.Equal(2003u, U32(b, 4));
            // From byte 16: action, then code as a 16-bit length and its bytes, then pwd the same
            // way, then schoolID at byte 27.
            Assert.Equal(1, b[16]);
            Assert.Equal(4, U16(b, 17));
            Assert.Equal("s001", Encoding.UTF8.GetString(b, 19, 4));
            Assert.Equal(2, U16(b, 23));
            Assert.Equal(7u, U32(b, 27));

            // check_data is the CRC-64 of the frame taken while the slot held the seed
            byte[] seeded = (byte[])b.Clone();
            ByteArray seed = new ByteArray();
            seed.write(84787443331725349ul);
            // Bytes 8 to 15 are the check slot, which is read back below from offset 8.
            Array.Copy(seed.getBytes(), 0, seeded, 8, 8);
            ulong check = 0;
            new ByteArray(b, 8).read(ref check);
            Assert.Equal(System.IO.Hashing.Crc64.HashToUInt64(seeded), check);

            // A string of up to 65535 bytes reads back whole.
            ByteArray text = new ByteArray();
            // 20000 of this character take 60000 UTF-8 bytes, which is under the 65535 limit.
            text.write(new string('读', 20000));
            string read = null;
            new ByteArray(text.getBytes()).read(ref read);
            Assert.Equal(20000, read.Length);
        }
    }
}
