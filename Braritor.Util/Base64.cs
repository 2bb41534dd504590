/*
 * Converts text and bytes to Base64 and back using Convert and UTF-8. String inputs are UTF-8
 * encoded before encoding, and decoded bytes are read as UTF-8 text.
 */
using System;
using System.Text;

namespace Braritor.Util
{
    public class Base64
    {
        public static byte[] Encoding2Bytes(string data)
        {
            return System.Text.Encoding.UTF8.GetBytes(Encoding(data));
        }

        public static string Encoding(string data)
        {
            return Encoding(System.Text.Encoding.UTF8.GetBytes(data));
        }

        public static string Encoding(byte[] data)
        {
            return Convert.ToBase64String(data);
        }

        public static byte[] Decoding2Bytes(string data)
        {
            return Convert.FromBase64String(data);
        }

        public static string Decoding(string data)
        {
            return System.Text.Encoding.UTF8.GetString(Decoding2Bytes(data));
        }

        /// <summary>
        /// Treats the bytes as UTF-8 Base64 text, which is the shape Encoding2Bytes produces, and
        /// decodes that back to the original string.
        /// </summary>
        public static string Decoding(byte[] data)
        {
            return Decoding(System.Text.Encoding.UTF8.GetString(data, 0, data.Length));
        }
    }
}
