/*
 * Round-trips frames through Packet for each security type: one instance writes with CreateMessage
 * and another decodes with GetReceivedData. The packets are static and shared, and each test
 * reconfigures _Writer and _Reader through _Set, so settings from one test stay in place until the
 * next test resets them. _Exchanged is a receiver that has completed the asymmetric key exchange
 * with the session key SESSION.
 */
using System.Linq;
using System.Text;
using Braritor.Interface;
using Braritor.Interface.Data;
using Xunit;

namespace Braritor.Tests.Interface
{
    public class PacketTests
    {
        private const string KEY = "Key12345";
        private const string SESSION = "Session123456789";

        // Packet 마다 RSA 키를 만드는 데 ~1초: 이 클래스의 테스트는 차례로 돌므로 나눠 쓴다
        private static readonly Packet _Writer = new Packet();
        private static readonly Packet _Reader = new Packet();
        /// <summary>
        /// Static initializers run in text order, so _Writer already exists when _KeyExchanged uses
        /// it.
        /// </summary>
        private static readonly Packet _Exchanged = _KeyExchanged();

        private static Packet _KeyExchanged()
        {
            var packet = new Packet();
            packet.SetSecurityType(InterfaceSecurityTypes.AsymmetricKey);
            // _Writer encrypts the session key with this packet's public key, and the key is
            // handed over in that encrypted form. The exchanged-key rows decode frames written
            // with SESSION, which shows the packet recovered it.
            packet.SetSymmetricKey(_Writer.Encrypting(Encoding.UTF8.GetBytes(SESSION), packet.GetAsymmetricPublicKey()));
            return packet;
        }

        private static Packet _Set(Packet packet, InterfaceSecurityTypes type, string key)
        {
            packet.SetSecurityType(type);
            packet.SetAuthenticationKey(key);
            return packet;
        }

        [Theory]
        [InlineData(InterfaceSecurityTypes.None, false)]
        [InlineData(InterfaceSecurityTypes.Simple, false)]
        [InlineData(InterfaceSecurityTypes.SymmetricKey, false)]
        [InlineData(InterfaceSecurityTypes.AsymmetricKey, false)]
        [InlineData(InterfaceSecurityTypes.AsymmetricKey, true)]
        public void TwoFramesInOneRead_BothDecode(InterfaceSecurityTypes type, bool keyExchanged)
        {
            var writer = _Set(_Writer, type, KEY);
            var reader = keyExchanged ? _Exchanged : _Set(_Reader, type, KEY);
            var session = keyExchanged ? SESSION : null;

            // Two frames joined in one buffer must come back as two messages in order. Code
            // 0x01020304 must read back as 16909060, so all four code bytes survive.
            var bytes = writer.CreateMessage(227, 2, 7, InterfaceFormatTypes.Bytes, new byte[] { 1, 2, 3 }, keyExchanged, session)
                .Concat(writer.CreateMessage(229, 5, 0x01020304, InterfaceFormatTypes.UInt8, new byte[] { 9 }, keyExchanged, session)).ToArray();

            var messages = reader.GetReceivedData(bytes);

            Assert.Equal(new[] { "227:2:7:Bytes:1,2,3", "229:5:16909060:UInt8:9" },
                messages.Select(m => string.Format("{0}:{1}:{2}:{3}:{4}", m.System, m.Command, m.Code, m.FormatType, string.Join(",", m.Data))));
        }

        [Theory]
        [InlineData(InterfaceSecurityTypes.None, false)]
        [InlineData(InterfaceSecurityTypes.Simple, false)]
        [InlineData(InterfaceSecurityTypes.SymmetricKey, false)]
        [InlineData(InterfaceSecurityTypes.AsymmetricKey, true)]
        public void FrameSplitAcrossTwoReads_DecodesWhenWhole(InterfaceSecurityTypes type, bool keyExchanged)
        {
            var writer = _Set(_Writer, type, KEY);
            var reader = keyExchanged ? _Exchanged : _Set(_Reader, type, KEY);
            var session = keyExchanged ? SESSION : null;
            var first = writer.CreateMessage(227, 2, 7, InterfaceFormatTypes.Bytes, new byte[] { 1, 2, 3 }, keyExchanged, session);
            var second = writer.CreateMessage(229, 5, 8, InterfaceFormatTypes.Bytes, new byte[] { 4, 5, 6 }, keyExchanged, session);

            // The first read gets the whole first frame plus 12 bytes of the second and must yield
            // only the first message. The second read supplies the rest, so Packet must keep the
            // partial tail between calls. "|" marks the read boundary in the compared list.
            var read1 = reader.GetReceivedData(first.Concat(second.Take(12)).ToArray());
            var read2 = reader.GetReceivedData(second.Skip(12).ToArray());

            Assert.Equal(new[] { "227:2:7:1,2,3", "|", "229:5:8:4,5,6" }, read1.Select(_Text).Append("|").Concat(read2.Select(_Text)));
        }

        private static string _Text(Message m)
        {
            // Null Data prints as empty, so a message without data still formats.
            return string.Format("{0}:{1}:{2}:{3}", m.System, m.Command, m.Code, string.Join(",", m.Data ?? new byte[0]));
        }

        [Fact]
        public void SymmetricFrameReadWithAnotherKey_GivesNotTheMessage()
        {
            // Without the last two arguments, the frame is written with no key exchange and no
            // session.
            var frame = _Set(_Writer, InterfaceSecurityTypes.SymmetricKey, KEY).CreateMessage(1, 3, 7, InterfaceFormatTypes.UInt8, new byte[] { 1 });

            var messages = _Set(_Reader, InterfaceSecurityTypes.SymmetricKey, "Other123").GetReceivedData(frame);

            // 다른 키의 복호는 패딩 검사에서 거의 늘 실패하나, 드물게 (~1/128) 쓰레기 메시지가 나올 수 있다
            Assert.DoesNotContain(messages, m => m.System == 1 && m.Command == 3 && m.Code == 7);
        }

        [Fact]
        public void SyncItems_GetBytes_IndexOrNameThenFormatLengthData()
        {
            // An index item is a 4-byte little-endian index, a format byte, a 2-byte little-endian
            // length and the data; null data gives length 0 and no data bytes. A name item swaps
            // the index for a length byte and the name bytes, so "ab" gives 2, 0x61, 0x62.
            Assert.Equal(new byte[] { 7, 0, 0, 0, 0x02, 2, 0, 0x34, 0x12 }, new IndexSyncItem(7, InterfaceFormatTypes.UInt16, new byte[] { 0x34, 0x12 }).GetBytes());
            Assert.Equal(new byte[] { 7, 0, 0, 0, 0x22, 0, 0 }, new IndexSyncItem(7, InterfaceFormatTypes.Bytes, null).GetBytes());
            Assert.Equal(new byte[] { 2, 0x61, 0x62, 0x20, 1, 0, 1 }, new NameSyncItem("ab", InterfaceFormatTypes.Boolean, new byte[] { 1 }).GetBytes());
            Assert.Equal(new byte[] { 2, 0x61, 0x62, 0x22, 0, 0 }, new NameSyncItem("ab", InterfaceFormatTypes.Bytes, null).GetBytes());
        }
    }
}
