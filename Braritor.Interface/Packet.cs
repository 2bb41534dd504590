/*
 * Frames outgoing messages and splits an incoming byte stream back into Message objects, with the
 * frame layout picked by SecurityType. The three layouts are a plain STX/ETX frame, a frame
 * XOR-masked with 4 random bytes, and an AES-encrypted frame with a variable-width length.
 * Received bytes go through GetReceivedData (optionally preceded by AppendReceivedData) into
 * _CheckedData, which finds the start byte and lets _DataParsor pick a version parser; each parser
 * hands its inner body to _ParseMessage, the reverse of _CreateData. The receive buffer persists
 * across calls, so a partial frame waits for more bytes. Under AsymmetricKey, both sending and
 * receiving use masked frames until SetSymmetricKey unwraps an AES key with this object's RSA key
 * and sets the authentication flag, then switch to AES frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Braritor.Interface
{
    /// <summary>
    /// Every build and parse reads SecurityType at call time, so changing it mid-stream changes
    /// both the start byte searched for and the frame layout sent.
    /// </summary>
    public class Packet
    {
        /// <summary>
        /// Applied only when the buffer holds no start byte: past 20 MB such a buffer is emptied,
        /// while a buffer containing a start byte is never trimmed by this cap.
        /// </summary>
        private const int _MAXIMUM_BUFFER_SIZE = 1024 * 1024 * 20; // 20Mbytes
        /// <summary>
        /// Smallest buffer worth parsing: one STX, four mask bytes and a four-byte length, the
        /// header _DataParsorV2 reads; with fewer bytes the buffer just waits.
        /// </summary>
        private const int _MINIMUM_PACKET_LENGTH = 1 + 4 + 4;

        /// <summary>
        /// Start/end markers per frame version. Receiving searches only for STX values; the parsers
        /// count the ETX slot into the frame size without comparing its value.
        /// </summary>
        private const Byte _STXv1 = 0x02;
        private const Byte _ETXv1 = 0x03;
        private const Byte _STXv2 = 0x01;
        private const Byte _ETXv2 = 0x04;
        private const Byte _STXv3 = 0x81;
        private const Byte _ETXv3 = 0x04;
        private const Byte _STXv4 = 0xc1;
        private const Byte _ETXv4 = 0x04;
        private const Byte _STXv5 = 0xe1;
        private const Byte _ETXv5 = 0x04;
        private const Byte _STXv6 = 0xf1;
        private const Byte _ETXv6 = 0x04;

        /// <summary>
        /// Prefix byte in an AES frame giving the width of the length field that follows; the
        /// sender writes 0xfe, 0xfd or 0xfc, and the parser treats any other value as unreadable.
        /// </summary>
        private const Byte LEN_TYPEOF_64 = 0xff;
        private const Byte LEN_TYPEOF_32 = 0xfe;
        private const Byte LEN_TYPEOF_16 = 0xfd;
        private const Byte LEN_TYPEOF_8 = 0xfc;

        /// <summary>
        /// Unconsumed received bytes, kept between calls so a frame split across several reads is
        /// parsed once complete.
        /// </summary>
        private List<Byte> _ReceivedBuffer;
        internal string AESKey { get; private set; }
        public RSAParameters RSAKey { get; private set; }
        public Byte SystemNumber { get; private set; }
        public InterfaceSecurityTypes SecurityType { get; private set; }
        public String UID { get; private set; }

        /// <summary>
        /// Fallback for the authentication flag on send and receive when callers pass null; false
        /// until SetSymmetricKey succeeds.
        /// </summary>
        private bool _IsAuthentcation;

        public Packet()
        {
            _ReceivedBuffer = new List<Byte>(1024);
            _IsAuthentcation = false;

            // An RSA key exists before any public key is requested; defaults are Simple (masked)
            // framing and system number 0.
            ResetAsymatricKey();
            SetSystemNumber(0);
            SetSecurityType(InterfaceSecurityTypes.Simple);
        }

        #region Private Method
        /// <summary>
        /// Consumes complete frames from the front of the buffer and returns their messages in
        /// order. The size reported by the parser decides each step: a frame longer than the buffer
        /// stops and keeps all bytes, an unreadable frame is dropped by its size, and a parsed
        /// frame is removed before the rest is processed recursively.
        /// </summary>
        private List<Message> _CheckedData(bool authentication, string key)
        {
            List<Message> messages = new List<Message>();
            try
            {
                if (_ReceivedBuffer.Count >= _MINIMUM_PACKET_LENGTH)
                {
                    int size = 1;
                    int stxIndex = -1;
                    // AsymmetricKey searches for the masked start byte before authentication and
                    // the AES start byte after, matching the parser _DataParsor picks.
                    switch (SecurityType)
                    {
                        case InterfaceSecurityTypes.None:
                            stxIndex = _ReceivedBuffer.IndexOf(_STXv1);
                            break;
                        case InterfaceSecurityTypes.Simple:
                            stxIndex = _ReceivedBuffer.IndexOf(_STXv2);
                            break;
                        case InterfaceSecurityTypes.SymmetricKey:
                            stxIndex = _ReceivedBuffer.IndexOf(_STXv3);
                            break;
                        case InterfaceSecurityTypes.AsymmetricKey:
                            stxIndex = (authentication) ? _ReceivedBuffer.IndexOf(_STXv3) : _ReceivedBuffer.IndexOf(_STXv2);
                            break;
                        default:
                            throw new NotSupportedException(string.Format("Communication type: {0}", SecurityType));
                    }

                    if (-1 < stxIndex)
                    {
                        // Bytes ahead of the first start byte are discarded.
                        _ReceivedBuffer.RemoveRange(0, stxIndex);

                        // size comes back as the full frame length the parser expects, or stays -1
                        // when the parser threw before writing it.
                        Message messageObject = _DataParsor(_ReceivedBuffer.ToArray(), authentication, key, out size);

                        if (_ReceivedBuffer.Count < size)
                        {
                            // 프레임이 다 오지 않음: 받은 바이트를 두고 다음 수신을 기다림
                            return messages;
                        }

                        if (null == messageObject)
                        {
                            size = (0 < size) ? size : _ReceivedBuffer.Count; // 읽지 못한 프레임만 버림 (크기를 모르면 버퍼 전체)
                        }
                        else
                        {
                            messages.Add(messageObject);
                        }

                        // Example: with 30 bytes buffered and a frame size of 25, the first 25 go
                        // and 5 remain for the recursive pass; a size of 30 or more clears the
                        // buffer.
                        if (size < _ReceivedBuffer.Count)
                        {
                            _ReceivedBuffer.RemoveRange(0, size);
                        }
                        else
                        {
                            _ReceivedBuffer.Clear();
                        }

                        if (_ReceivedBuffer.Count > 0)
                        {
                            // Each pass removes at least one frame's worth of bytes; once fewer
                            // than nine remain, the recursive call returns nothing and leaves them
                            // for the next receive.
                            messages.AddRange(_CheckedData(
                                authentication,
                                key
                                ));
                        }
                    }
                    else if (_MAXIMUM_BUFFER_SIZE < _ReceivedBuffer.Count)
                    {
                        // With no start byte present, bytes are otherwise kept, so a start byte
                        // arriving later can still be found.
                        _ReceivedBuffer.Clear();
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure empties the buffer so the next call starts fresh; the original
                // exception survives only as message text.
                _ReceivedBuffer?.Clear();
                throw new Exception("data checked error - " + exception.Message);
            }

            return messages;
        }

        /// <summary>
        /// Picks the version parser by SecurityType and the authentication flag. An exception
        /// becomes a null message, and size keeps whatever the callee last wrote, or -1.
        /// </summary>
        private Message _DataParsor(byte[] bytes, bool authentication, string key, out int size)
        {
            size = -1;

            try
            {
                switch (SecurityType)
                {
                    case InterfaceSecurityTypes.None:
                        return _DataParsorV1(bytes, out size);
                    case InterfaceSecurityTypes.Simple:
                        return _DataParsorV2(bytes, out size);
                    case InterfaceSecurityTypes.SymmetricKey:
                        return _DataParsorV3(bytes, key, out size);
                    case InterfaceSecurityTypes.AsymmetricKey:
                        return (authentication) ? _DataParsorV3(bytes, key, out size) : _DataParsorV2(bytes, out size);
                    default:
                        throw new NotSupportedException(string.Format("Communication type: {0}", SecurityType));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The body follows STX directly, so the frame size is the header walk in _ParseMessage
        /// plus the two marker bytes. If parsing fails, size becomes the buffer length plus one,
        /// and the caller treats the frame as incomplete and waits.
        /// </summary>
        private Message _DataParsorV1(byte[] bytes, out int size)
        {
            Message message = _ParseMessage(bytes.Skip(1).ToArray(), out size); // toss [STX]
            size += 2; // [STX], [ETX]
            return message;
        }

        /// <summary>
        /// Masked frame: STX, 4 mask bytes, Int32 length, masked body, 2-byte crc, ETX. Example: a
        /// 13-byte body gives size 1+4+4+13+2+1 = 25.
        /// </summary>
        private Message _DataParsorV2(byte[] bytes, out int size)
        {
            int index = 1; // toss [STX]
            byte[] rdm = bytes.Skip(index).Take(4).ToArray();
            index += 4;

            int len = BitConverter.ToInt32(bytes, index); // length
            index += 4;
            if (0 < len)
            {
                byte[] enc = bytes.Skip(index).Take(len).ToArray();

                // Only bytes actually present are unmasked. In an incomplete frame the tail of buf
                // stays zero; the caller then drops that result because the buffer is still
                // shorter than size.
                int rdmLen = enc.Length;
                int k = 0;
                byte[] buf = new Byte[len];

                for (k = 0; k < rdmLen; k++)
                {
                    // The mask repeats every 4 bytes: body byte k is XORed with mask byte k mod 4
                    // (byte 6 with mask byte 2), undoing _CreateMessageV2.
                    buf[k] = (byte)(enc[k] ^ rdm[k % 4]);
                }

                index += len;
                index += 2; // crc
                index += 1; // [ETX]
                size = index;

                return _ParseMessage(buf, out _);
            }

            // A zero or negative length counts as unreadable; size covers the whole buffer, so the
            // caller drops everything held.
            size = (null != bytes) ? bytes.Length : 0;
            return null;
        }

        /// <summary>
        /// AES frame: STX, length-type byte, 1-, 2- or 4-byte length, ciphertext, 4-byte crc, ETX.
        /// </summary>
        private Message _DataParsorV3(byte[] bytes, string key, out int size)
        {
            int index = 1; // toss [STX]
            Byte lengthType = bytes[index];
            index += 1;

            int length = -1;
            int lengthOfLength = 0;
            switch (lengthType)
            {
                case LEN_TYPEOF_32:
                    length = BitConverter.ToInt32(bytes, index); // length
                    lengthOfLength = 4;
                    break;
                case LEN_TYPEOF_16:
                    // Read unsigned so 2-byte lengths above 0x7fff, written through a short cast
                    // by the sender, come back positive.
                    length = BitConverter.ToUInt16(bytes, index); // length
                    lengthOfLength = 2;
                    break;
                case LEN_TYPEOF_8:
                    length = bytes[index]; // length
                    lengthOfLength = 1;
                    break;
                // Unknown types, 0xff included, leave length at -1, so the frame falls through to
                // the unreadable path below.
                default:
                    break;
            }
            // Example: type 0xfd with length 300 gives index 1+1+2 = 4 and size 4+300+4+1 = 309.
            index += lengthOfLength;
            size = index + length + 4 + 1; // 프레임 크기 (crc, [ETX]): 복호에 실패해도 이 크기로 다 받았는지 판단
            try
            {
                if (0 < length)
                {
                    // Must mirror the encrypt call in _CreateMessageV3 (128 and the key string
                    // passed twice). If decryption throws, null is returned while size keeps the
                    // frame length computed above.
                    byte[] dec = AesHelper.Decrypt(bytes.Skip(index).Take(length).ToArray(), 128, key, key);
                    index += length;
                    index += 4; // crc
                    index += 1; // [ETX]
                    size = index;

                    return _ParseMessage(dec, out _);
                }
            }
            catch (Exception)
            {
                return null;
            }

            size = (null != bytes) ? bytes.Length : 0;
            return null;
        }

        /// <summary>
        /// Reads the body layout written by _CreateData: system, command, UInt32 code, format byte,
        /// UInt16 length, then that many bytes. Example: a 16-byte payload gives size 9+16 = 25. A
        /// payload shorter than its declared length is cut to what exists, while size still counts
        /// the declared length.
        /// </summary>
        private Message _ParseMessage(byte[] data, out int size)
        {
            try
            {
                int index = 0;
                Byte system = data[index++];
                Byte command = data[index++];
                UInt32 code = BitConverter.ToUInt32(data, index);
                index += 4;
                InterfaceFormatTypes formatType = (InterfaceFormatTypes)data[index];
                index++;
                UInt16 bufferSize = BitConverter.ToUInt16(data, index);
                index += 2;
                byte[] buffer = null;
                // A zero length leaves buffer null rather than an empty array.
                if (0 < bufferSize)
                {
                    buffer = data.Skip(index).Take(bufferSize).ToArray();
                }
                index += bufferSize;
                size = index;
                return new Message(system, command, code, formatType, buffer);
            }
            catch (Exception)
            {
                // On failure the whole input is reported as consumed.
                size = (null != data) ? data.Length : 0;
                return null;
            }
        }
        #endregion

#region Public Method
        public void SetSystemNumber(byte systemNumber)
        {
            SystemNumber = systemNumber;
        }

        /// <summary>
        /// Only the property changes; the next search, parse and built frame follow it, and bytes
        /// already buffered are read with the new start byte.
        /// </summary>
        public void SetSecurityType(InterfaceSecurityTypes communicationType)
        {
            SecurityType = communicationType;
            switch (SecurityType)
            {
                case InterfaceSecurityTypes.None:
                    break;
                case InterfaceSecurityTypes.Simple:
                    break;
                case InterfaceSecurityTypes.SymmetricKey:
                    break;
                case InterfaceSecurityTypes.AsymmetricKey:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// UID is always recorded; AESKey is replaced only under SymmetricKey, where the key is
        /// used directly. Under AsymmetricKey the AES key comes through SetSymmetricKey instead.
        /// </summary>
        public void SetAuthenticationKey(string key)
        {
            UID = key;

            switch (SecurityType)
            {
                case InterfaceSecurityTypes.None:
                    break;
                case InterfaceSecurityTypes.Simple:
                    break;
                case InterfaceSecurityTypes.SymmetricKey:
                    AESKey = key;
                    break;
                case InterfaceSecurityTypes.AsymmetricKey:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The data must be encrypted for the public key from GetAsymmetricPublicKey, since this
        /// object's private key decrypts it. The flag is set only after decryption returns, and
        /// from then on AsymmetricKey defaults to AES frames for sending and receiving.
        /// </summary>
        public void SetSymmetricKey(byte[] data)
        {
            AESKey = RsaHelper.Decrypt(data, RsaHelper.GetPrivateKeyToXml(RSAKey));
            _IsAuthentcation = true;
        }

        /// <summary>
        /// SetSymmetricKey, Descrypting and GetAsymmetricPublicKey all read the RSAKey set here.
        /// </summary>
        public void ResetAsymatricKey()
        {
            RSAKey = RsaHelper.Create(true);
        }

        public byte[] GetAsymmetricPublicKey()
        {
            return RsaHelper.GetPublicKeyToXmlBytes(RSAKey);
        }

        internal string GetAsymmetricPrivateKey()
        {
            return RsaHelper.GetPrivateKeyToXml(RSAKey);
        }

        /// <summary>
        /// Encrypts with the caller-supplied key bytes, not with this object's RSAKey.
        /// </summary>
        public byte[] Encrypting(byte[] source, byte[] key)
        {
            return RsaHelper.EncryptToBytes(source, key);
        }

        public byte[] Descrypting(byte[] source)
        {
            return RsaHelper.DecryptToBytes(source, GetAsymmetricPrivateKey());
        }

        /// <summary>
        /// Buffers bytes without parsing; they are examined along with the next GetReceivedData
        /// call. Null is ignored and any failure is swallowed.
        /// </summary>
        public void AppendReceivedData(byte[] data)
        {
            try
            {
                if (null != data)
                {
                    _ReceivedBuffer.AddRange(data);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Appends the bytes, then parses. A null authentication falls back to the flag set by
        /// SetSymmetricKey, and a null or empty key falls back to AESKey. Every exception, the
        /// null-bytes check included, is rethrown as a plain Exception with extra text, so callers
        /// cannot catch by type.
        /// </summary>
        public List<Message> GetReceivedData(byte[] bytes, bool? authentication = null, string key = null)
        {
            try
            {
                if (null == bytes)
                {
                    throw new ArgumentNullException();
                }

                _ReceivedBuffer.AddRange(bytes);

                return _CheckedData(
                    (authentication ?? _IsAuthentcation),
                    (string.IsNullOrEmpty(key)) ? AESKey : key
                );
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message + Environment.NewLine + " on recevied packet from NS");
            }
        }

        public void Clear()
        {
        }
#endregion
#region Static Method
        /// <summary>
        /// Frames one message under the current SecurityType with the same choices _DataParsor
        /// makes, so a peer with matching settings and key can read it; an unknown type returns
        /// null.
        /// </summary>
        public byte[] CreateMessage(Byte system, Byte command, uint code, InterfaceFormatTypes formatType, byte[] data, bool? authentication = null, string key = null)
        {
            switch (SecurityType)
            {
                case InterfaceSecurityTypes.None:
                    return _CreateMessageV1(system, command, code, formatType, data);
                case InterfaceSecurityTypes.Simple:
                    return _CreateMessageV2(system, command, code, formatType, data);
                case InterfaceSecurityTypes.SymmetricKey:
                    return _CreateMessageV3(
                        (string.IsNullOrEmpty(key) ? AESKey : key),
                        system, command, code, formatType, data);
                case InterfaceSecurityTypes.AsymmetricKey:
                    // Before SetSymmetricKey, or when false is passed, the masked frame is sent.
                    if (false == (authentication ?? _IsAuthentcation))
                    {
                        return _CreateMessageV2(system, command, code, formatType, data);
                    }
                    return _CreateMessageV3(
                        (string.IsNullOrEmpty(key) ? AESKey : key),
                        system, command, code, formatType, data);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Uses this instance's SystemNumber with the default authentication flag and key.
        /// </summary>
        public byte[] CreateMessage(Byte command, uint code, InterfaceFormatTypes formatType, byte[] data)
        {
            return CreateMessage(SystemNumber, command, code, formatType, data);
        }

        public byte[] CreateBytesMessage(InterfaceCommands command, uint code, byte[] data)
        {
            return CreateMessage((Byte)command, code, InterfaceFormatTypes.Bytes, data);
        }

        internal byte[] CreateChangeMessage(uint index, InterfaceFormatTypes formatType, byte[] data)
        {
            return CreateMessage((Byte)InterfaceCommands.Change, index, formatType, data);
        }

        /// <summary>
        /// Builds a ChangeEx payload addressed by name: name byte count, UTF-8 name, format byte,
        /// UInt16 data length, data, sent with code 0 in Bytes format. Example: name "ab" with 3
        /// data bytes gives 1+2+1+2+3 = 9 bytes.
        /// </summary>
        internal byte[] CreateChangeMessage(string name, InterfaceFormatTypes formatType, byte[] data)
        {
            List<Byte> bytes = new List<byte>();
            bytes.Add((Byte)System.Text.Encoding.UTF8.GetByteCount(name));
            bytes.AddRange(System.Text.Encoding.UTF8.GetBytes(name));
            bytes.Add((Byte)formatType);
            bytes.AddRange(BitConverter.GetBytes((UInt16)((null == data) ? 0 : data.Length)));
            if (0 < data?.Length)
            {
                bytes.AddRange(data);
            }
            return CreateMessage((Byte)InterfaceCommands.ChangeEx, 0, InterfaceFormatTypes.Bytes, bytes.ToArray());
        }

        /// <summary>
        /// STX, body, ETX with no length field; the receiver relies on the length inside the body.
        /// </summary>
        private static byte[] _CreateMessageV1(Byte system, Byte command, UInt32 code, InterfaceFormatTypes formatType, byte[] bytes)
        {
            byte[] data = _CreateData(system, command, code, formatType, bytes);

            List<Byte> message = new List<Byte>();
            message.Add(_STXv1);
            message.AddRange(data);
            message.Add(_ETXv1);

            return message.ToArray();
        }

        private static byte[] _CreateMessageV2(Byte system, Byte command, UInt32 code, InterfaceFormatTypes formatType, byte[] bytes)
        {
            // The mask is the first four bytes of a fresh GUID, so each frame carries its own
            // mask, sent unmasked ahead of the body.
            byte[] rdm = System.Guid.NewGuid().ToByteArray().Take(4).ToArray();
            byte[] data = _CreateData(system, command, code, formatType, bytes);

            // crc is written as 0; the receiver steps over these 2 bytes without reading them.
            UInt16 crc = 0;
            int rdmLen = data.Length;
            int k = 0;
            byte[] buf = new Byte[rdmLen];

            for (k = 0; k < rdmLen; k++)
            {
                buf[k] = (byte)(data[k] ^ rdm[k % 4]);
            }

            List<Byte> message = new List<byte>(10);
            message.Add(_STXv2);
            message.AddRange(rdm);
            // Written in BitConverter's byte order, matching the BitConverter read in
            // _DataParsorV2.
            message.AddRange(BitConverter.GetBytes(buf.Length));
            message.AddRange(buf);
            message.AddRange(BitConverter.GetBytes(crc));
            message.Add(_ETXv2);

            return message.ToArray();
        }

        private static byte[] _CreateMessageV3(string key, Byte system, Byte command, UInt32 code, InterfaceFormatTypes formatType, byte[] bytes)
        {
            byte[] data = _CreateData(system, command, code, formatType, bytes);

            UInt32 crc = 0;

            byte[] enc = AesHelper.Encrypt(
                data,
                128,
                key,
                key
                );

            List<Byte> message = new List<byte>(10);
            message.Add(_STXv3);
            // Length width follows ciphertext size: above 0xffa0 takes 4 bytes, above 0xf0 takes
            // 2, otherwise 1. Example: 256 bytes gives 0xfd plus 2 bytes; 240 bytes gives 0xfc
            // plus one byte.
            if (0xffa0 < enc.Length)
            {
                message.Add(LEN_TYPEOF_32);
                message.AddRange(BitConverter.GetBytes(enc.Length));
            }
            else if (0xf0 < enc.Length)
            {
                message.Add(LEN_TYPEOF_16);
                // The short cast keeps the 16-bit pattern, which the parser reads back as UInt16.
                message.AddRange(BitConverter.GetBytes((short)(enc.Length)));
            }
            else
            {
                message.Add(LEN_TYPEOF_8);
                message.Add((Byte)(enc.Length));
            }
            message.AddRange(enc);
            message.AddRange(BitConverter.GetBytes(crc));
            message.Add(_ETXv3);

            return message.ToArray();
        }

        /// <summary>
        /// Body layout shared by all versions: system, command, UInt32 code, format byte, UInt16
        /// length, data; 9 bytes plus the data.
        /// </summary>
        private static byte[] _CreateData(Byte system, Byte command, UInt32 code, InterfaceFormatTypes formatType, byte[] data)
        {
            List<byte> message = new List<byte>(10);

            message.Add(system);
            message.Add(command);
            message.AddRange(BitConverter.GetBytes(code));
            message.Add((Byte)formatType);
            // Null data, or data of 0xff00 bytes or more, writes a zero length and no payload, so
            // the receiver's Message has a null buffer.
            if ((null != data) && (data.Length < 0xff00))
            {
                message.AddRange(BitConverter.GetBytes((UInt16)((null == data) ? 0 : data.Length)));
                if (0 < data?.Length)
                {
                    message.AddRange(data);
                }
            }
            else
            {
                message.AddRange(new byte[2]);
            }

            return message.ToArray();
        }
#endregion
    }
}
