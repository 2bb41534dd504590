/*
 * Pins down the conversion helpers: XElement and XAttribute readers that fall back to defaults,
 * Base64 text and byte forms, BytesTime, big-endian and hex conversion in Little2Big, solar and
 * lunar date conversion, QueryString parsing and the Time value.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using Braritor.Util;
using Xunit;

namespace Braritor.Tests.Util
{
    public class ConvertTests
    {
        [Fact]
        public void ElementParsor_ReadsValues()
        {
            var guid = Guid.NewGuid();
            var e = XElement.Parse($"<e g='{guid}' i='-7' u='7' l='18446744073709551615' d='1.5' b='True'><s>text</s></e>");

            Assert.Equal("text", e.Element("s").String());
            Assert.Equal(guid, e.Attribute("g").Guid());
            Assert.Equal(-7, e.Attribute("i").Int32());
            Assert.Equal(7u, e.Attribute("u").UInt32());
            Assert.Equal(ulong.MaxValue, e.Attribute("l").UInt64());
            Assert.Equal(1.5, e.Attribute("d").Double());
            Assert.True(e.Attribute("b").Boolean());
        }

        /// <summary>
        /// The first row has no attributes, so every Attribute call returns null and the extension
        /// readers must accept a null receiver. In the second row every attribute is present but
        /// unparsable for its type, for example "1.5" for Int32 and "-1" for UInt32. b='1' must
        /// read as false, and an empty s must read as Guid.Empty.
        /// </summary>
        [Theory]
        [InlineData("<e/>")]
        [InlineData("<e g='x' i='1.5' u='-1' l='x' d='x' b='1' s=''/>")]
        public void ElementParsor_MissingOrBad_GivesDefaults(string xml)
        {
            var e = XElement.Parse(xml);

            Assert.Equal(Guid.Empty, e.Attribute("g").Guid());
            Assert.Equal(Guid.Empty, e.Attribute("s").Guid());
            Assert.Equal(0, e.Attribute("i").Int32());
            Assert.Equal(0u, e.Attribute("u").UInt32());
            Assert.Equal(0ul, e.Attribute("l").UInt64());
            Assert.Equal(0.0, e.Attribute("d").Double());
            Assert.False(e.Attribute("b").Boolean());
            Assert.Null(e.Element("x").String());
        }

        [Fact]
        public void ElementParsor_Double_ReadsXmlFormOnCommaCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // de-DE writes the number as 1,5, so passing here shows that Double reads the
            // invariant XML form. CurrentCulture is restored in finally because otherwise it stays
            // changed for the rest of the thread.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5, XElement.Parse("<e d='1.5'/>").Attribute("d").Double());
                Assert.Equal(-0.25, new XElement("e", -0.25).Double());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Base64_BothWays()
        {
            Assert.Equal("YWJj", Base64.Encoding("abc"));
            // Encoding2Bytes returns the Base64 text itself as UTF-8 bytes, not the decoded input.
            Assert.Equal(Encoding.UTF8.GetBytes("YWJj"), Base64.Encoding2Bytes("abc"));
            Assert.Equal("한글 abc", Base64.Decoding(Base64.Encoding("한글 abc")));
            Assert.Equal("한글", Base64.Decoding(Base64.Encoding2Bytes("한글")));
            Assert.Equal(new byte[] {0, 255, 7}, Base64.Decoding2Bytes(Base64.Encoding(new byte[] {0, 255, 7})));
        }

        /// <summary>
        /// The year is two little-endian bytes (0xE8, 0x07 = 0x07E8 = 2024), then month and day,
        /// then optional hour, minute and second; missing parts read as zero. offset skips leading
        /// bytes, such as the two 9s in the last rows.
        /// </summary>
        [Theory]
        [InlineData(0, new byte[] {0xE8, 0x07, 5, 18}, "2024-05-18 00:00:00")]
        [InlineData(0, new byte[] {0xE8, 0x07, 5, 18, 13, 4, 59}, "2024-05-18 13:04:59")]
        [InlineData(2, new byte[] {9, 9, 0xE8, 0x07, 5, 18}, "2024-05-18 00:00:00")]
        [InlineData(2, new byte[] {9, 9, 0xE8, 0x07, 5, 18, 13}, "2024-05-18 13:00:00")]
        public void BytesTime_FromBytes(int offset, byte[] bytes, string expected)
        {
            var time = new BytesTime(offset, bytes);

            Assert.Equal(expected, time.ToString());
            Assert.Equal(DateTime.Parse(expected), time.GetDateTime);
        }

        [Fact]
        public void Little2Big_OrdersAndAscii()
        {
            // Outputs are big-endian: -2 gives FF FF FF FE, and Unsigned24 keeps the low three
            // bytes. Unsigned16 parses its text, so "513" = 0x0201 gives {2, 1}, and unparsable
            // text gives two zero bytes.
            Assert.Equal(new byte[] {0x12, 0x34}, Little2Big.Signed16((short)0x1234));
            Assert.Equal(new byte[] {0xFF, 0xFF, 0xFF, 0xFE}, Little2Big.Signed32(-2));
            Assert.Equal(new byte[] {0, 0, 0, 0, 0, 0, 1, 2}, Little2Big.Signed64(0x102));
            Assert.Equal(new byte[] {0x12, 0x34, 0x56}, Little2Big.Unsigned24(0x123456u));
            Assert.Equal(new byte[] {0x3F, 0x80, 0, 0}, Little2Big.Single(1f));
            Assert.Equal(new byte[] {0x3F, 0xF0, 0, 0, 0, 0, 0, 0}, Little2Big.Double(1.0));
            Assert.Equal(new byte[] {2, 1}, Little2Big.Unsigned16("513"));
            Assert.Equal(new byte[2], Little2Big.Unsigned16("x"));

            // ToAscii writes upper-case hex with leading zeros. ToByte needs exactly two hex
            // digits and gives 0 otherwise. ToBytes accepts lower case but returns nothing for an
            // odd number of digits.
            Assert.Equal("1A2B", Encoding.ASCII.GetString(Little2Big.ToAscii((short)0x1A2B)));
            Assert.Equal("0A", Encoding.ASCII.GetString(Little2Big.ToAscii((byte)10)));
            Assert.Equal(0x1A, Little2Big.ToByte(Encoding.ASCII.GetBytes("1A")));
            Assert.Equal(0, Little2Big.ToByte(Encoding.ASCII.GetBytes("1A2")));
            Assert.Equal(new byte[] {0x1A, 0xFF}, Little2Big.ToBytes(Encoding.ASCII.GetBytes("1aFF")));
            Assert.Empty(Little2Big.ToBytes(Encoding.ASCII.GetBytes("1A2")));
        }

        /// <summary>
        /// The leap flag separates two lunar months that share a number, as rows 2 and 3 show for
        /// month 2 of 2023, so the round trip back to solar must be given it.
        /// </summary>
        [Theory]
        [InlineData("2024-02-10", "2024-01-01", false)]
        [InlineData("2023-03-21", "2023-02-30", false)]
        [InlineData("2023-03-22", "2023-02-01", true)]
        [InlineData("2023-04-20", "2023-03-01", false)]
        public void LunisolarDate_SolarToLunarAndBack(string solar, string lunar, bool leap)
        {
            var date = LunisolarDate.FromSolarDate(solar);

            Assert.Equal(lunar, date.LunarDate);
            Assert.Equal(leap, date.IsLeapMonth);
            Assert.Equal(DateTime.Parse(solar), LunisolarDate.FromLunarDate(lunar, leap).SolarDate);
        }

        [Fact]
        public void QueryString_ReadsKeys()
        {
            var device = Guid.NewGuid();
            var user = Guid.NewGuid();
            // The query mixes spaces around "usercode = ", %20 and %2F escapes, an unparsable type
            // and a key with no value.
            var query = $"devicecode={device}& usercode = {user}&type=x&begindate=2024-01-02%2003:04:05&date=2024%2F01%2F02&flag";

            var qs = new QueryString(QueryString.ToBytes(query));

            Assert.Equal(device, qs.DeviceCode);
            Assert.Equal(user, qs.UserCode);
            // Absent keys give defaults: ReferCode is Guid.Empty and Span is 3600 unless given,
            // while type=x reads as 0. A key without '=' returns its own name as its value, and an
            // absent key returns an empty string.
            Assert.Equal(Guid.Empty, qs.ReferCode);
            Assert.Equal(0, qs.Type);
            Assert.Equal(3600, qs.Span);
            Assert.Equal(60, new QueryString("span=60").Span);
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), qs.Begin);
            Assert.Equal("20240102", qs.BeginDate);
            Assert.Equal("2024/01/02", qs.Date);
            Assert.True(qs.HasKey("flag"));
            Assert.Equal("flag", qs.Get("flag"));
            Assert.Equal(string.Empty, qs.Get("none"));
        }

        [Fact]
        public void QueryString_RepeatedKeyOrEmptySegments_LastWins()
        {
            // Empty segments between && are skipped, and the later type=2 overrides type=1.
            var qs = new QueryString("type=1&&type=2&&span=60");

            Assert.Equal(2, qs.Type);
            Assert.Equal(60, qs.Span);
        }

        [Fact]
        public void Time_ParseCompareAddMinutes()
        {
            var time = Time.Parse("10:35:20");

            Assert.Equal(new Time(10, 35, 20), time);
            // Only the full hh:mm:ss form parses; "10:35" and null both give Time.New.
            Assert.Equal(Time.New, Time.Parse("10:35"));
            Assert.Equal(Time.New, Time.Parse(null));
            Assert.True(time < Time.Parse("10:35:21") && time <= new Time(10, 35, 20));
            Assert.True(Time.Parse("11:00:00") > time && time >= new Time(10, 35, 20, 9));
            // AddMinutes carries into the hour: 10:35:20 plus 45 minutes is 11:20:20, and minus 45
            // is 09:50:20.
            Assert.Equal("11:20:20", time.AddMinutes(45).ToString());
            Assert.Equal("09:50:20", time.AddMinutes(-45).ToString());
        }
    }
}
