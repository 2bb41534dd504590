/*
 * Turns numbers into big-endian byte arrays by reversing the bytes BitConverter returns, which
 * gives big-endian order only when the host is little-endian. The ToAscii overloads build on those
 * arrays and write each byte as two uppercase hex characters, so the text is twice the byte
 * length; ToByte and ToBytes turn that text back into raw bytes, two characters per byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Braritor.Util
{
    public class Little2Big
    {
        public static byte[] Signed16(Int16 value)
        {
            var orig = BitConverter.GetBytes(value);
            return new byte[] { orig[1], orig[0] };
        }

        public static byte[] Signed32(Int32 value)
        {
            var orig = BitConverter.GetBytes(value);
            return new byte[] { orig[3], orig[2], orig[1], orig[0] };
        }
        public static byte[] Signed64(Int64 value)
        {
            var orig = BitConverter.GetBytes(value);
            return new byte[] { orig[7], orig[6], orig[5], orig[4], orig[3], orig[2], orig[1], orig[0] };
        }

        public static byte[] Unsigned16(UInt16 value)
        {
            var orig = BitConverter.GetBytes(value);
            return new byte[] { orig[1], orig[0] };
        }

        /// <summary>
        /// Both casts keep only the low 16 bits in an unchecked context, so 70000 (0x11170) becomes
        /// 4464 and is written as 0x11, 0x70.
        /// </summary>
        public static byte[] Unsigned16(Int32 value) => Unsigned16((UInt16)value);
        public static byte[] Unsigned16(UInt32 value) => Unsigned16((UInt16)value);

        public static byte[] Unsigned16(string value)
        {
            // A null, empty or non-numeric string, or one outside 0 to 65535, yields two zero
            // bytes instead of throwing.
            return (!string.IsNullOrEmpty(value) && UInt16.TryParse(value,out var data)) ? Unsigned16(data) : new byte[2];
        }

        /// <summary>
        /// Drops the highest byte of the value, so 0x12345678 is written as 0x34, 0x56, 0x78 and
        /// only values below 2^24 come through intact.
        /// </summary>
        public static byte[] Unsigned24(UInt32 value)
        {
            var orig = BitConverter.GetBytes(value);
            return new byte[] { orig[2], orig[1], orig[0] };
        }

        public static byte[] Unsigned32(UInt32 value)
        {
            var orig = BitConverter.GetBytes(value);
            return new byte[] { orig[3], orig[2], orig[1], orig[0] };
        }
        public static byte[] Unsigned64(UInt64 value)
        {
            var orig = BitConverter.GetBytes(value);
            return new byte[] { orig[7], orig[6], orig[5], orig[4], orig[3], orig[2], orig[1], orig[0] };
        }

        public static byte[] Single(float value)
        {
            var orig = BitConverter.GetBytes(value);
            return new byte[] { orig[3], orig[2], orig[1], orig[0] };
        }

        public static byte[] Double(double value)
        {
            var orig = BitConverter.GetBytes(value);
            return new byte[] { orig[7], orig[6], orig[5], orig[4], orig[3], orig[2], orig[1], orig[0] };
        }

        public static byte[] ToAscii(Int16 value)
        {
            return ToAscii(Signed16(value));
        }
        public static byte[] ToAscii(Int32 value)
        {
            return ToAscii(Signed32(value));
        }
        public static byte[] ToAscii(Int64 value)
        {
            return ToAscii(Signed64(value));
        }
        public static byte[] ToAscii(byte value)
        {
            // A single byte is formatted directly, so 10 becomes the ASCII bytes of "0A"; the
            // other scalar overloads go through the big-endian helpers first, so Int16 258 becomes
            // "0102".
            return Encoding.ASCII.GetBytes($"{value:X2}");
        }
        public static byte[] ToAscii(UInt16 value)
        {
            return ToAscii(Unsigned16(value));
        }
        public static byte[] ToAscii(UInt32 value)
        {
            return ToAscii(Unsigned32(value));
        }
        public static byte[] ToAscii(UInt64 value)
        {
            return ToAscii(Unsigned64(value));
        }
        public static byte[] ToAscii(float value)
        {
            return ToAscii(Single(value));
        }
        public static byte[] ToAscii(double value)
        {
            return ToAscii(Double(value));
        }

        public static byte[] ToAscii(byte[] value)
        {
            // A null array produces an empty result rather than null.
            StringBuilder builder = new StringBuilder((value != null) ? value.Length : 4);
            if (value != null)
                foreach (var item in value)
                    builder.AppendFormat($"{item:X2}");

            return Encoding.ASCII.GetBytes(builder.ToString());
        }

        public static byte ToByte(params byte[] value)
        {
            // Only an input of exactly two bytes is parsed, as hex text; any other length or null
            // gives 0, while "FF" gives 255.
            return (value != null && value.Length == 2) ? Convert.ToByte(Encoding.ASCII.GetString(value),16) : (byte)0;
        }

        public static byte[] ToBytes(byte[] value)
        {
            List<byte> result = new List<byte>();

            // An odd length or null input returns an empty array instead of parsing the pairs that
            // fit, so "0A1" gives nothing while "0A1B" gives 10, 27.
            if (value != null && (value.Length % 2) == 0)
            {
                for (int ii = 0; ii < value.Length; ii+=2)
                {
                    result.Add(ToByte(value[ii], value[ii + 1]));
                }
            }

            return result.ToArray();
        }
    }
}
