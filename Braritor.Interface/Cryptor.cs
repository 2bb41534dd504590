/*
 * Wraps RSA and AES encryption for byte arrays and strings. RsaHelper creates key parameters,
 * turns them into XML key strings or their UTF-8 bytes, and encrypts or decrypts with OAEP padding
 * using such XML keys, with Base64 for the string forms. AesHelper derives a key and IV from two
 * strings, puts 16 random bytes before the plaintext before CBC encryption, and strips them after
 * decryption. Its public Decrypt first tries the zero-padded key derivation and falls back to the
 * space-padded one only if that throws. No fields are kept, so calls share no state.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Braritor.Interface
{
    class _Cryptor
    {
    }

    class RsaHelper
    {
        /// <summary>
        /// Generates a fresh key pair through RSA.Create and returns its parameters; with
        /// incPrivate false only the modulus and exponent are filled, which is enough for the
        /// public-key XML methods but not for GetPrivateKeyToXml.
        /// </summary>
        public static RSAParameters Create(bool incPrivate)
        {
            var rsa = RSA.Create();
            return rsa.ExportParameters(incPrivate);
        }

        /// <summary>
        /// 获取私钥Xml
        /// </summary>
        /// <param name="parameter">密钥参数</param>
        /// <returns>私钥Xml字符串</returns>
        public static String GetPrivateKeyToXml(RSAParameters parameter)
        {
            // Importing the parameters into a new provider is only a way to reach ToXmlString;
            // passing true also writes the private fields, which requires parameters exported with
            // incPrivate true.
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(parameter);
                return rsa.ToXmlString(true);
            }
        }

        /// <summary>
        /// 获取私钥Xml字符串的字节数组
        /// </summary>
        /// <param name="parameter">密钥参数</param>
        /// <returns>私钥Xml字符串的字节数组</returns>
        public static Byte[] GetPrivateKeyToXmlBytes(RSAParameters parameter)
        {
            // Produces the UTF-8 bytes of the same private XML; decoding them as UTF-8 gives back
            // the string that DecryptToBytes and Decrypt take as pri.
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(parameter);
                return Encoding.UTF8.GetBytes(rsa.ToXmlString(true));
            }
        }

        /// <summary>
        /// 获取公钥Xml字符串
        /// </summary>
        /// <param name="parameter">密钥参数</param>
        /// <returns>公钥Xml字符串</returns>
        public static String GetPublicKeyToXml(RSAParameters parameter)
        {
            // Passing false writes only the modulus and exponent, so this works with parameters
            // exported either with or without the private parts.
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(parameter);
                return rsa.ToXmlString(false);
            }
        }

        /// <summary>
        /// 获取公钥Xml字符串的字节数组
        /// </summary>
        /// <param name="parameter">密钥参数</param>
        /// <returns>公钥Xml字符串的字节数组</returns>
        public static Byte[] GetPublicKeyToXmlBytes(RSAParameters parameter)
        {
            // These bytes are the form that the EncryptToBytes overloads taking a Byte[] pub
            // decode back into the XML string.
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(parameter);
                return Encoding.UTF8.GetBytes(rsa.ToXmlString(false));
            }
        }

        /// <summary>
        /// RSA加密 得到加密后的字节数组
        /// </summary>
        /// <param name="data">明文</param>
        /// <param name="pub">公钥</param>
        /// <returns>加密后的字节数组</returns>
        public static Byte[] EncryptToBytes(Byte[] data, String pub)
        {
            // The second argument true selects OAEP padding, so the plaintext may be at most the
            // key's byte length minus 42: with a 2048-bit key that is 214 bytes, and longer data
            // makes Encrypt throw. The output is as long as the modulus, 256 bytes for a 2048-bit
            // key, and differs between calls because OAEP is randomized.
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(pub);
                return rsa.Encrypt(data, true);
            }
        }

        /// <summary>
        /// RSA加密 得到加密后的字节数组
        /// </summary>
        /// <param name="data">明文</param>
        /// <param name="pub">公钥</param>
        /// <param name="keySize">密钥大小</param>
        /// <returns>加密后的字节数组</returns>
        public static Byte[] EncryptToBytes(Byte[] data, String pub, Int32 keySize)
        {
            // The provider is first sized by keySize, but FromXmlString then loads the key from
            // pub, so the ciphertext length follows the imported modulus.
            using (var rsa = new RSACryptoServiceProvider(keySize))
            {
                rsa.FromXmlString(pub);
                return rsa.Encrypt(data, true);
            }
        }

        /// <summary>
        /// RSA加密
        /// </summary>
        /// <param name="data">明文</param>
        /// <param name="pub">公钥</param>
        /// <returns>加密后的字节数组</returns>
        public static Byte[] EncryptToBytes(Byte[] data, Byte[] pub)
        {
            // pub is expected to be the UTF-8 bytes of an XML key, as made by
            // GetPublicKeyToXmlBytes; it is decoded and handed to the string overload.
            return EncryptToBytes(data, Encoding.UTF8.GetString(pub));
        }

        /// <summary>
        /// RSA加密 得到加密后的字节数组
        /// </summary>
        /// <param name="str">明文</param>
        /// <param name="pub">公钥</param>
        /// <returns>加密后的字节数组</returns>
        public static Byte[] EncryptToBytes(String str, Byte[] pub)
        {
            // The string is encoded as UTF-8 first, so its byte count and not its character count
            // counts against the OAEP limit; each Chinese character takes three bytes.
            return EncryptToBytes(Encoding.UTF8.GetBytes(str), Encoding.UTF8.GetString(pub));
        }

        /// <summary>
        /// RSA加密 得到 Base64 字符串
        /// </summary>
        /// <param name="str">明文 UTF8 按字节加密</param>
        /// <param name="pub">公钥</param>
        /// <returns>加密后的 Base64 字符串</returns>
        public static String Encrypt(String str, String pub)
        {
            // Returns Base64 of the ciphertext; Decrypt(string, string) reverses both steps with
            // the matching private key.
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(pub);
                return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(str), true));
            }
        }

        /// <summary>
        /// RSA加密 得到 Base64 字符串
        /// </summary>
        /// <param name="str">明文 UTF8 按字节加密</param>
        /// <param name="pub">公钥</param>
        /// <param name="keySize">密钥大小</param>
        /// <returns>加密后的 Base64 字符串</returns>
        public static String Encrypt(String str, String pub, Int32 keySize)
        {
            // As in the keySize overload of EncryptToBytes, the key loaded from pub decides the
            // ciphertext size.
            using (var rsa = new RSACryptoServiceProvider(keySize))
            {
                rsa.FromXmlString(pub);
                return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(str), true));
            }
        }

        /// <summary>
        /// RSA 解密 得到解密后的字节数组
        /// </summary>
        /// <param name="data">密文</param>
        /// <param name="pri">私钥</param>
        /// <returns>解密后的字节数组</returns>
        public static byte[] DecryptToBytes(byte[] data, string pri)
        {
            // pri must be an XML key that includes the private fields; a public-only XML or a
            // non-matching key makes Decrypt throw a CryptographicException.
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(pri);
                return rsa.Decrypt(data, true);
            }
        }

        /// <summary>
        /// RSA 解密 得到原始字符串
        /// </summary>
        /// <param name="str">解密前的 Base64 字符串</param>
        /// <param name="pri">私钥</param>
        /// <returns>原始字符串 UTF8 按字节加密</returns>
        public static string Decrypt(string str, string pri)
        {
            // The Base64 is decoded first, so malformed input throws FormatException before any
            // decryption; the plaintext bytes are read back as UTF-8, matching Encrypt.
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(pri);
                return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(str), true));
            }
        }

        /// <summary>
        /// RSA 解密 得到原始字符串
        /// </summary>
        /// <param name="data">解密前的二进制数组</param>
        /// <param name="pri">私钥</param>
        /// <returns>原始字符串 UTF8 按字节加密</returns>
        public static string Decrypt(byte[] data, string pri)
        {
            // Takes raw ciphertext such as EncryptToBytes returns and reads the result as UTF-8;
            // bytes that are not valid UTF-8 come back as replacement characters.
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(pri);
                return Encoding.UTF8.GetString(rsa.Decrypt(data, true));
            }
        }
    }

    /// <summary>
    /// Static-only symmetric helper whose private constructor blocks instances. Two string-to-key
    /// derivations exist, and both feed the same CBC routine that hides 16 random bytes in front of
    /// the data.
    /// </summary>
    class AesHelper
    {
        private AesHelper() { }

        #region ++ +static +private +method ++ AesHelper
        //AES 加密 固定IV
        private static byte[] _Encrypting(byte[] data, int keySize, byte[] key, byte[] iv)
        {
            // CBC with PKCS7 and a 128-bit block, so the output length is the next multiple of 16
            // above the 16-byte prefix plus the data: 5 plaintext bytes become 21 and are padded
            // to 32, while exactly 16 bytes become 32 and are padded to 48. The random GUID prefix
            // makes equal inputs encrypt differently even though the IV is fixed for a given key2.
            using (RijndaelManaged aes = new RijndaelManaged())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                // keySize must be a size Rijndael accepts (128, 192 or 256 bits); other values
                // throw when assigned, and Encrypt turns that into an ArgumentException.
                aes.KeySize = keySize;
                aes.BlockSize = 128;
                // The key array must also be 16, 24 or 32 bytes long or the assignment throws.
                aes.Key = key;
                aes.IV = iv;
                //随机 16 字节加入到明文前面
                byte[] temp = Guid.NewGuid().ToByteArray().Concat(data).ToArray();
                //生成加密器
                using (var encryptor = aes.CreateEncryptor())
                {
                    //加密
                    return encryptor.TransformFinalBlock(temp, 0, temp.Length);
                }
            }
        }
        //AES 加密 (用首尾端信息混合key，来加密密文头部 16 位乱数IV)
        private static byte[] _Encrypt1(byte[] data, int keySize, string key1, string key2)
        {
            //密钥长度 除以 8
            int kLen = keySize / 8;
            // Key and IV text are derived by characters: a key1 of up to kLen characters is
            // space-padded to kLen, while a longer key1 keeps only the characters after position
            // kLen; key2 is cut or space-padded to 16 characters.
            int vLen = 16;
            //秘钥
            string spanKey = key1.Length > kLen ? key1.Substring(kLen) : key1.PadRight(kLen);
            //IV
            string spanIV = key2.Length > vLen ? key2.Substring(0, vLen) : key2.PadRight(vLen);
            // A key1 of at most 8 characters skips that text and uses the UTF-16 bytes of key1
            // padded to 8 characters, always 16 bytes; for example key1 "secret" gives the 16
            // bytes of "secret  ". Longer ASCII keys give one byte per character, so 9 to 16
            // characters with keySize 128 also give 16 bytes.
            byte[] keyBytes = key1.Length > 8 ? Encoding.UTF8.GetBytes(spanKey) : Encoding.Unicode.GetBytes(key1.PadRight(8));
            // The IV follows the same rule: a key2 of up to 8 characters gives the 16 UTF-16 bytes
            // of key2 padded to 8, while 9 to 16 ASCII characters are padded to 16 and encoded as
            // UTF-8.
            byte[] ivBytes = key2.Length > 8 ? Encoding.UTF8.GetBytes(spanIV) : Encoding.Unicode.GetBytes(key2.PadRight(8));
            return _Encrypting(data, keySize, keyBytes, ivBytes);
        }
        //AES 加密 (允许用户指定任意秘钥和IV长度，为保证加解密兼容性，IV 自动加密到明文乱数生成)
        private static byte[] _Encrypt2(byte[] data, int keySize, string key1, string key2)
        {
            //秘钥
            int c1 = Encoding.UTF8.GetByteCount(key1);
            // The key is the UTF-8 bytes of key1 copied into a zero-filled array of keySize/8
            // bytes: with keySize 256 and key1 "abc", bytes 0 to 2 hold the text and 3 to 31 stay
            // zero, while a key1 over 32 bytes is cut to its first 32.
            var spanKey = new byte[keySize / 8];
            Array.Copy(Encoding.UTF8.GetBytes(key1), spanKey, c1 > spanKey.Length ? spanKey.Length : c1);
            //IV
            int c2 = Encoding.UTF8.GetByteCount(key2);
            // The IV is built the same way in 16 bytes: a shorter key2 is zero-padded and a longer
            // one cut to its first 16 UTF-8 bytes.
            var spanIV = new byte[16];
            Array.Copy(Encoding.UTF8.GetBytes(key2), spanIV, c2 > spanIV.Length ? spanIV.Length : c2);
            return _Encrypting(data, keySize, spanKey, spanIV);
        }

        //AES 解密
        private static byte[] _Descrypting(byte[] bytes, int keySize, byte[] key, byte[] iv)
        {
            // Must use the same mode, padding and block size as _Encrypting. After
            // TransformFinalBlock removes the PKCS7 padding, Skip(16) drops the random prefix; a
            // 32-byte ciphertext of 5 text bytes decrypts to 21 bytes, and the last 5 are
            // returned. A wrong key or IV usually makes the padding check throw, which Decrypt
            // relies on to try the other derivation.
            using (RijndaelManaged aes = new RijndaelManaged())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.KeySize = keySize;
                aes.BlockSize = 128;
                aes.Key = key;
                aes.IV = iv;
                //解码器
                using (var decryptor = aes.CreateDecryptor())
                {
                    //解码
                    return decryptor.TransformFinalBlock(bytes, 0, bytes.Length).Skip(16).ToArray();
                }
            }
        }
        //AES 解密 (用首尾端信息混合key，来加密密文头部 16 位乱数IV)
        private static byte[] _Decrypt1(byte[] bytes, int keySize, string key1, string key2)
        {
            //密钥长度 除以 8
            int kLen = keySize / 8;
            int vLen = 16;
            //秘钥
            string spanKey = key1.Length > kLen ? key1.Substring(kLen) : key1.PadRight(kLen);
            //IV
            string spanIV = key2.Length > vLen ? key2.Substring(0, vLen) : key2.PadRight(vLen);
            // Repeats the derivation of _Encrypt1 exactly; any change there must be mirrored here,
            // or data encrypted under those rules can no longer be read.
            byte[] keyBytes = key1.Length > 8 ? Encoding.UTF8.GetBytes(spanKey) : Encoding.Unicode.GetBytes(key1.PadRight(8));
            byte[] ivBytes = key2.Length > 8 ? Encoding.UTF8.GetBytes(spanIV) : Encoding.Unicode.GetBytes(key2.PadRight(8));
            return _Descrypting(bytes, keySize, keyBytes, ivBytes);
        }
        //AES 解密 (允许用户指定任意秘钥和IV长度，为保证加解密兼容性，自动从明文乱数中获取IV 还原 由用户你指定的IV)
        private static byte[] _Decrypt2(byte[] bytes, int keySize, string key1, string key2)
        {
            //秘钥
            int c1 = Encoding.UTF8.GetByteCount(key1);
            // Mirrors the zero-filled key and IV arrays of _Encrypt2, which is the derivation
            // Encrypt uses, so output from Encrypt decrypts on the first attempt.
            var spanKey = new byte[keySize / 8];
            Array.Copy(Encoding.UTF8.GetBytes(key1), spanKey, c1 > spanKey.Length ? spanKey.Length : c1);
            //IV
            int c2 = Encoding.UTF8.GetByteCount(key2);
            var spanIV = new byte[16];
            Array.Copy(Encoding.UTF8.GetBytes(key2), spanIV, c2 > spanIV.Length ? spanIV.Length : c2);
            return _Descrypting(bytes, keySize, spanKey, spanIV);
        }

        #endregion

        #region ++ +static +public +method ++ AesHelper ++
        /// <summary>
        /// AES 加密 得到 Base64 字符串
        /// </summary>
        /// <param name="str">明文</param>
        /// <param name="keySize">密钥长度</param>
        /// <param name="key1">密钥1</param>
        /// <param name="key2">密钥2</param>
        /// <returns>加密后的 Base64 字符串</returns>
        public static string EncryptToString(string str, int keySize, string key1, string key2)
        {
            // Encodes the text as UTF-8, encrypts it through Encrypt and Base64-encodes the
            // result; DecryptToString undoes these steps in reverse order.
            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(str), keySize, key1, key2));
        }

        /// <summary>
        /// AES 加密 得到加密后的二进制数组
        /// </summary>
        /// <param name="data">明文</param>
        /// <param name="keySize">密钥长度</param>
        /// <param name="key1">密钥1</param>
        /// <param name="key2">密钥2</param>
        /// <returns>加密后的二进制数组</returns>
        public static byte[] Encrypt(byte[] data, int keySize, string key1, string key2)
        {
            // Encryption always uses the zero-padded derivation of _Encrypt2; any failure, such as
            // an unsupported keySize or a null key string, is rethrown as an ArgumentException
            // that keeps only the original message.
            try
            {
                return _Encrypt2(data, keySize, key1, key2);
            }
            catch (Exception e)
            {
                throw new ArgumentException(e.Message);
            }
        }

        /// <summary>
        /// AES 解密得到加密前的 UTF8 编码字符串
        /// </summary>
        /// <param name="str">加密后的 Base64 字符串</param>
        /// <param name="keySize">密钥长度</param>
        /// <param name="key1">密钥</param>
        /// <param name="key2">密钥2</param>
        /// <returns>解密后的 string</returns>
        public static string DecryptToString(string str, int keySize, string key1, string key2)
        {
            // Invalid Base64 throws FormatException here, before the fallback in Decrypt is
            // reached.
            return Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(str), keySize, key1, key2));
        }

        /// <summary>
        /// AES 解密(根据密钥自动适配解密方式) 得到解密后的二进制数组
        /// </summary>
        /// <param name="bytes">加密后的二进制</param>
        /// <param name="keySize">密钥长度</param>
        /// <param name="key1">密钥1</param> 
        /// <param name="key2">密钥2</param> 
        /// <returns>解密后的二进制数组</returns>
        public static byte[] Decrypt(byte[] bytes, int keySize, string key1, string key2)
        {
            // Only an exception from _Decrypt2 triggers the _Decrypt1 attempt, and an exception
            // from that attempt reaches the caller; any result that _Decrypt2 completes is
            // returned as is.
            try
            {
                //先默认使用自动加密方式解密
                return _Decrypt2(bytes, keySize, key1, key2);
            }
            catch (Exception)
            {
                //变更解密方式解密 （AES补位加密方式） 
                return _Decrypt1(bytes, keySize, key1, key2);
            }
        }
        #endregion
    }
}
