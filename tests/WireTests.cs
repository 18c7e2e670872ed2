using System;
using System.Text;
using BookMsg;
using Xunit;

namespace BookGame.Tests
{
    public class WireTests
    {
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

            Assert.Equal((uint)b.Length - 4, U32(b, 0));
            Assert.Equal(2003u, U32(b, 4));
            Assert.Equal(1, b[16]);
            Assert.Equal(4, U16(b, 17));
            Assert.Equal("s001", Encoding.UTF8.GetString(b, 19, 4));
            Assert.Equal(2, U16(b, 23));
            Assert.Equal(7u, U32(b, 27));

            // check_data is the CRC-64 of the frame taken while the slot held the seed
            byte[] seeded = (byte[])b.Clone();
            ByteArray seed = new ByteArray();
            seed.write(84787443331725349ul);
            Array.Copy(seed.getBytes(), 0, seeded, 8, 8);
            ulong check = 0;
            new ByteArray(b, 8).read(ref check);
            Assert.Equal(System.IO.Hashing.Crc64.HashToUInt64(seeded), check);
        }

        [Fact]
        public void ReplyReadsEveryFieldTypeAndList()
        {
            ByteArray ba = new ByteArray();
            ba.write(0u); ba.write(22221u); ba.write(0ul);
            ba.write((byte)1); ba.write((byte)3); ba.write((byte)2);
            ba.write(40u); ba.write(500u); ba.write(12u);
            ba.write((ushort)2);
            ba.write((ushort)1); ba.write("小明"); ba.write((ushort)3);
            ba.write((ushort)2); ba.write("小红"); ba.write((ushort)2);
            ba.write((ushort)5); ba.write("我"); ba.write((ushort)1);

            RecAnswerEnd rec = new RecAnswerEnd(ba.getBytes());

            Assert.Equal(22221u, rec.protocol_id);
            Assert.Equal(1, rec.state);
            Assert.Equal(3, rec.chapterStar);
            Assert.Equal(40u, rec.awardGold);
            Assert.Equal(12u, rec.star);
            Assert.Equal(2, rec.listRank.Count);
            Assert.Equal("小红", rec.listRank[1].name);
            Assert.Equal(5, rec.myRank.rank);
            Assert.Equal("我", rec.myRank.name);
        }
    }
}
