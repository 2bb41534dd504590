/*
 * Runs a TCP client module that authenticates with a host, keeps lists of registered tags and
 * module descriptions, and turns incoming protocol messages into events. Received bytes reach
 * _ReceivedOverride, which asks the shared Packet to parse them. It drops messages whose system
 * number is neither this module's nor the broadcast address, and routes the rest by command to the
 * alive, sync, update or extend-data handlers. Outgoing messages are built by the same Packet from
 * the module's system number, security type and key, then passed to Send. On connect
 * RequestAuthentication starts the handshake, which the Ok and Ack branches of _OnAlived complete.
 * Tags must be registered with SetTag before updates for them arrive, or an ErrorCode event
 * reports the unknown index or name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Net.Sockets;
using Braritor.Interface.Data;

namespace Braritor.Interface
{
    /// <summary>
    /// 클라이언트 모듈이며 호스트에 연결되는 TCP 클라언트
    /// 클라이언트이므로 데이타의 송수신 가능
    /// 
    /// 정의된 태그 목록이 있으므로 시스템간의 원활한 데이타 송수신 가능
    /// </summary>
    public sealed class Module : _ClientBase
    {
        /// <summary>
        /// System number that _CheckedSystemNo accepts in addition to the module's own, so messages
        /// carrying it are handled as if addressed to this module.
        /// </summary>
        public const byte ADR_BROADCAST = 251;
        /// <summary>
        /// Single Packet shared by parsing, message building, keys and the system number. It is
        /// created in _SetInitialize before any setter runs, because the setters and the read-only
        /// properties all go through it.
        /// </summary>
        internal Packet _Packet;
        /// <summary>
        /// Tags registered through SetTag; looked up by index for Update messages and by name for
        /// UpdateEx messages and the Change overloads.
        /// </summary>
        internal List<TagItem> _RefTags;
        /// <summary>
        /// Module descriptions registered through SetModule; each one is serialized into the reply
        /// to an InterfaceCommands.Module request.
        /// </summary>
        internal List<ModuleItem> _RefModules;

        /// <summary>
        /// Raised for Sync messages with the sender's system number, the code cast to SyncCodes
        /// without a range check, and the raw payload.
        /// </summary>
        public event Action<byte, SyncCodes, byte[]> DataSync;
        /// <summary>
        /// 지정한 시스템 넘버의 데이타
        /// </summary>
        public event Action<byte, byte, uint, InterfaceFormatTypes, byte[]> ExtendData;
        /// <summary>
        /// 인증 성공
        /// </summary>
        public event Action<byte> AuthenticationAck;
        /// <summary>
        /// 인증 실패
        /// </summary>
        public event Action<AliveResultTypes> AuthenticationNock;
        /// <summary>
        /// 인덱스로 전송된 데이타
        /// </summary>
        public event Action<uint, InterfaceFormatTypes, object> ReceivedValueForIndex;
        /// <summary>
        /// 이름으로 데이타 전송된 데이타
        /// </summary>
        public event Action<string, InterfaceFormatTypes, object> ReceivedValue;
        /// <summary>
        /// Raised for unregistered tags, a zero value length, unsupported formats, failed
        /// authentication and other errors while handling updates.
        /// </summary>
        public event Action<ErrorCodes, string> ErrorCode;

        private TagItem this[uint index]
        {
            get
            {
                // SingleOrDefault returns null when no tag has this index and throws
                // InvalidOperationException when more than one does. SetTag checks only names, so
                // duplicate indexes can be registered; in _OnValueUpdate that throw is reported as
                // ErrorCodes.Error.
                return this._RefTags.SingleOrDefault(r => index.Equals(r.Index));
            }
        }

        private TagItem this[string name]
        {
            get
            {
                // Case-sensitive ordinal comparison; null when absent. SetTag keeps names unique,
                // so at most one tag can match.
                return this._RefTags.SingleOrDefault(r => name.Equals(r.Name));
            }
        }

        /// <summary>
        /// 시스템 넘버
        /// </summary>
        public byte SystemNumber
        {
            // Falls back to 255 only when there is no Packet. Every constructor creates one, so
            // this normally returns the last number SetSystemNumber accepted.
            get { return _Packet?.SystemNumber ?? 255; }
        }
        /// <summary>
        /// 인증 방식
        /// </summary>
        public InterfaceSecurityTypes SecurityType
        {
            get { return _Packet?.SecurityType ?? InterfaceSecurityTypes.None; }
        }
        /// <summary>
        /// 고유 식별 번호 or 키(대칭키)
        /// </summary>
        public string UID
        {
            // Whatever key Packet holds after SetAuthenticationKey; for keyed security types an
            // empty value makes _BeginStarting refuse to start.
            get { return _Packet?.UID; }
        }
        /// <summary>
        /// 모듈 이름
        /// </summary>
        public string ModuleName { get; private set; }
        /// <summary>
        /// 모듈 타입
        /// </summary>
        public string ModuleType { get; private set; }
        /// <summary>
        /// 모듈 설명
        /// </summary>
        public string ModuleInformation { get; private set; }
        #region CONSTRUCTOR
        /// <summary>
        /// Defaults to the name "Test Module", system number 1 and Simple security.
        /// </summary>
        public Module()
            : base("Test Module")
        {
            // _SetInitialize has to run before the setters in every constructor, because
            // SetSystemNumber and SetSecurityType write into _Packet.
            this._SetInitialize();
            this.SetSystemNumber(1);
            this.SetSecurityType(InterfaceSecurityTypes.Simple);
        }
        public Module(string moduleName, byte systemNumber)
            : base(moduleName)
        {
            this._SetInitialize();
            this.SetSystemNumber(systemNumber);
            this.SetSecurityType(InterfaceSecurityTypes.Simple);
        }
        /// <summary>
        /// The security type chosen here decides whether SetAuthenticationKey must also be called
        /// before the module is started.
        /// </summary>
        public Module(string moduleName, byte systemNumber, InterfaceSecurityTypes securityType)
            : base(moduleName)
        {
            this._SetInitialize();
            this.SetSystemNumber(systemNumber);
            this.SetSecurityType(securityType);
        }
        /// <summary>
        /// The ip and port go to the base client; the remaining setup matches the other
        /// constructors.
        /// </summary>
        public Module(string moduleName, byte systemNumber, string ip, int port)
            : base(moduleName, ip, port)
        {
            this._SetInitialize();
            this.SetSystemNumber(systemNumber);
            this.SetSecurityType(InterfaceSecurityTypes.Simple);
        }
        public Module(string moduleName, byte systemNumber, string ip, int port, InterfaceSecurityTypes securityType)
            : base(moduleName, ip, port)
        {
            this._SetInitialize();
            this.SetSystemNumber(systemNumber);
            this.SetSecurityType(securityType);
        }
        #endregion

        private void _SetInitialize()
        {
            this._Packet = new Packet();
            // 1024 and 64 are only initial capacities; the lists grow past them.
            this._RefTags = new List<TagItem>(1024);
            this._RefModules = new List<ModuleItem>(64);
        }
        /// <summary>
        /// 시스텝 번호 체크
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool _CheckedSystemNo(byte value)
        {
            // Accepts a message when its system byte is 251 or this module's number. With system
            // number 12, messages for 12 and 251 pass and a message for 13 is dropped.
            return ADR_BROADCAST.Equals(value) || SystemNumber.Equals(value);
        }
        private void _OnValueUpdated(TagItem item, uint index, InterfaceFormatTypes formatType, byte[] data)
        {
            // An unregistered index raises NotExistIndex with the index as text. Otherwise Convert
            // decodes the payload by format, and a NotSupportedException it throws is caught in
            // _OnValueUpdate.
            if (item == null)
            {
                this.ErrorCode?.Invoke(ErrorCodes.NotExistIndex, string.Format("Index: {0}", index));
                return;
            }
            this.ReceivedValueForIndex?.Invoke(item.Index, formatType, this.Convert(formatType, data));
        }
        private void _OnValueUpdated(TagItem item, string name, InterfaceFormatTypes formatType, byte[] data)
        {
            // Same as the index variant, but an unknown name raises NotExistName and the value is
            // reported under the registered name.
            if (item == null)
            {
                this.ErrorCode?.Invoke(ErrorCodes.NotExistName, name);
                return;
            }
            this.ReceivedValue?.Invoke(item.Name, formatType, this.Convert(formatType, data));
        }
        private void _OnAlived(Message message)
        {
            // Dispatches Alive messages by code. An exception in any branch is logged through
            // _OnErrorMessage instead of reaching the receive loop, so later messages in the batch
            // are still handled.
            try
            {
                switch ((AliveCodes)message.Code)
                {
                    case AliveCodes.Ping:
                        // keep alive
                        this._OnProcessMessage("{0}, alive check.", this._TitleName);
                        // The Pong reply echoes the sender's system number followed by three zero
                        // bytes.
                        this.Send(this.CreateBytesMessage(InterfaceCommands.Alive, (uint)AliveCodes.Pong, new byte[] { message.System, 0, 0, 0 }));
                        break;
                    case AliveCodes.Ack:
                        // authentication is ok.
                        this._OnProcessMessage("{0}, - Authentication ok - ", this._TitleName);
                        switch (this.SecurityType)
                        {
                            case InterfaceSecurityTypes.AsymmetricKey:
                                // For the asymmetric type the Ack payload carries a key, which is
                                // stored with SetSymmetricKey before AuthenticationAck fires. An
                                // empty payload raises an error and no ack event. All other types
                                // raise the ack directly.
                                if (message.Length > 0)
                                {
                                    this._Packet.SetSymmetricKey(message.Data);
                                    this.AuthenticationAck?.Invoke(message.System);
                                }
                                else
                                {
                                    this.ErrorCode?.Invoke(ErrorCodes.Error, "Key is null or empty");
                                }
                                break;
                            default:
                                this.AuthenticationAck?.Invoke(message.System);
                                break;
                        }
                        break;
                    case AliveCodes.Ok:
                        this._OnProcessMessage("{0}, - Registration ok - ", this._TitleName);
                        switch (this.SecurityType)
                        {
                            // Only the asymmetric type answers Ok. It sends Authentication2 with
                            // the UID as UTF-8, a one-byte UTF-8 length of the module name, then
                            // the name, all encrypted by Packet together with the Ok payload. UID
                            // "ABCDEFGH" and name "M1" give 8 + 1 + 2 = 11 plaintext bytes.
                            case InterfaceSecurityTypes.AsymmetricKey:
                                var items = new List<byte>();
                                items.AddRange(Encoding.UTF8.GetBytes(this.UID));
                                items.Add((byte)Encoding.UTF8.GetByteCount(this.ModuleName));
                                items.AddRange(Encoding.UTF8.GetBytes(this.ModuleName));
                                this.Send(this.CreateBytesMessage(InterfaceCommands.Alive, (uint)AliveCodes.Authentication2, this._Packet.Encrypting(items.ToArray(), message.Data)));
                                break;
                        }
                        break;
                    case AliveCodes.Nock:
                        // With no payload the reason defaults to Error; otherwise the first byte
                        // is read as an AliveResultTypes value. Both AuthenticationNock and
                        // ErrorCode then fire.
                        var reason = AliveResultTypes.Error;

                        if (message.Length > 0)
                            reason = (AliveResultTypes)message.Data[0];

                        this.AuthenticationNock?.Invoke(reason);
                        this.ErrorCode?.Invoke(ErrorCodes.Error, string.Format("Authentication fail: {0}", reason));
                        break;
                }
            }
            catch (Exception ex)
            {
                this._OnErrorMessage("Error on {0}, Received alive packet - {1}", this._TitleName, ex.Message);
            }
        }
        /// <summary>
        /// 시스템에서 전달된 데이타 동기화 명령
        /// </summary>
        /// <param name="item"></param>
        private void _OnDataSync(Message item)
        {
            try
            {
                switch ((InterfaceCommands)item.Command)
                {
                    case InterfaceCommands.Sync:
                        this.DataSync?.Invoke(item.System, (SyncCodes)item.Code, item.Data);
                        break;
                }
            }
            catch (Exception ex)
            {
                this._OnErrorMessage("Error on {0}, received data sync - {1}", this._TitleName, ex.Message);
            }
        }
        /// <summary>
        /// 시스템에 연결된 태그 목록 업데이트 명령
        /// </summary>
        /// <param name="item"></param>
        private void _OnValueUpdate(Message item)
        {
            try
            {
                // Running read position into item.Data, used only by the UpdateEx layout.
                var index = 0;

                switch ((InterfaceCommands)item.Command)
                {
                    // Command
                    case InterfaceCommands.Update:
                        // 인덱스 번호
                        this._OnValueUpdated(this[item.Code], item.Code, item.FormatType, item.Data);
                        break;
                    case InterfaceCommands.UpdateEx:
                        {
                            // 1 byte, 태그 명수, 태그 명링 바이트 배열 길이
                            var length = item.Data[index++];
                            var title = Encoding.UTF8.GetString(item.Data, index, length);
                            index += length;
                            var formatType = (InterfaceFormatTypes)item.Data[index];
                            index += 1;
                            // BitConverter reads the length in the machine's byte order.
                            var len = BitConverter.ToUInt16(item.Data, index);
                            index += 2;

                            // A zero value length raises MessageLength and no value event fires.
                            if (len > 0)
                            {
                                // Take stops at the end of the array, so a payload shorter than
                                // len yields a shorter slice, and Convert may then throw into the
                                // catches below.
                                var data = item.Data.Skip(index).Take(len).ToArray();

                                index += len;

                                this._OnValueUpdated(this[title], title, formatType, data);
                            }
                            else
                            {
                                this.ErrorCode?.Invoke(ErrorCodes.MessageLength, "Less then data length");
                            }
                        }
                        break;
                }
            }
            catch (NotSupportedException ex)
            {
                // NotSupportedException comes from Convert for a format with no case. Payloads too
                // short for their readers throw other exceptions and are reported as
                // ErrorCodes.Error.
                this.ErrorCode?.Invoke(ErrorCodes.NotSupportedFormat, ex.Message);
            }
            catch (Exception ex)
            {
                this.ErrorCode?.Invoke(ErrorCodes.Error, ex.Message);
            }
        }
        private byte[] CreateBytesMessage(InterfaceCommands command, uint code, byte[] data)
        {
            // Builds protocol-level messages (Alive, Sync, Information) through Packet, unlike the
            // public Send overloads, which use CreateMessage with an explicit system and format.
            return this._Packet.CreateBytesMessage(command, code, data);
        }
        /// <summary>
        /// 프로토콜 규약 외 지정 이벤트
        /// </summary>
        /// <param name="message"></param>
        private void _OnExtendData(Message message)
        {
            try
            {
                // Response for module informations
                if (message.Command.Equals((byte)InterfaceCommands.Module))
                {
                    // A Module request is answered here instead of being raised as ExtendData. The
                    // reply uses command Information, echoes the request's Code, and carries the
                    // request's Data followed by the UTF-16 JSON description.
                    var modules = new StringBuilder();

                    // foreach all modules
                    foreach (var item in this._RefModules)
                    {
                        // Each ModuleItem appends its JSON and a comma. The trailing comma is cut
                        // off by ToString(0, Length - 1), and an empty list gives an empty array.
                        modules.Append(item.ToJson()).Append(",");
                    }

                    // Written with single quotes that are switched to double quotes at the end.
                    // Name "A", ModuleType "12", no information and no modules give
                    // {"name":"A","type":"12","information":"","module":[]}.
                    var json = (
                        @"{'name':'" + JsonEncodedText.Encode(this.ModuleName ?? string.Empty) +
                        @"','type':'" + this.ModuleType +
                        @"','information':'" + JsonEncodedText.Encode(this.ModuleInformation ?? string.Empty) +
                        @"','module':[" + (modules.Length > 0 ? modules.ToString(0, modules.Length - 1) : string.Empty) +
                        "]}"
                    ).Replace("'", "\"");

                    this.Send(this.CreateBytesMessage(
                        InterfaceCommands.Information,
                        message.Code,
                        message.Data.Concat(Encoding.Unicode.GetBytes(json)).ToArray()
                    ));
                }
                else
                {
                    // Every other command, including Change, ChangeEx and unknown ones, goes
                    // unchanged to ExtendData subscribers.
                    this.ExtendData?.Invoke(message.System, message.Command, message.Code, message.FormatType, message.Data);
                }
            }
            catch (Exception ex)
            {
                this._OnErrorMessage("Error on {0}, received extend data - {1}", this._TitleName, ex.Message);
            }
        }
        /// <summary>
        /// 변환 처리
        /// </summary>
        /// <param name="formatType"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        internal object Convert(InterfaceFormatTypes formatType, byte[] data)
        {
            // Numbers are read from offset 0 with BitConverter in the machine's byte order.
            // Boolean and Bit are true when the first byte is nonzero. String and Json are decoded
            // as UTF-16 (Encoding.Unicode), and Bytes returns the same array. Trailing bytes are
            // ignored; too few bytes make the reader throw.
            switch (formatType)
            {
                case InterfaceFormatTypes.UInt8:
                    return data[0];
                case InterfaceFormatTypes.UInt16:
                    return BitConverter.ToUInt16(data, 0);
                case InterfaceFormatTypes.UInt32:
                    return BitConverter.ToUInt32(data, 0);
                case InterfaceFormatTypes.UInt64:
                    return BitConverter.ToUInt64(data, 0);
                case InterfaceFormatTypes.Int8:
                    return (sbyte)data[0];
                case InterfaceFormatTypes.Int16:
                    return BitConverter.ToInt16(data, 0);
                case InterfaceFormatTypes.Int32:
                    return BitConverter.ToInt32(data, 0);
                case InterfaceFormatTypes.Int64:
                    return BitConverter.ToInt64(data, 0);
                case InterfaceFormatTypes.Float:
                    return BitConverter.ToSingle(data, 0);
                case InterfaceFormatTypes.Double:
                    return BitConverter.ToDouble(data, 0);
                case InterfaceFormatTypes.Boolean:
                    return (data[0] > 0);
                case InterfaceFormatTypes.String:
                    return Encoding.Unicode.GetString(data);
                case InterfaceFormatTypes.Bytes:
                    return data;
                case InterfaceFormatTypes.Bit:
                    return (data[0] > 0);
                case InterfaceFormatTypes.Json:
                    return Encoding.Unicode.GetString(data);
            }

            // Any format without a case ends here; _OnValueUpdate turns this into
            // ErrorCodes.NotSupportedFormat.
            throw new NotSupportedException(@"Format: " + formatType);
        }

        // =====================================================================================================================

        /// <summary>
        /// 고유번호 지정
        /// 시스템에는 1-byte의 번호로 시스템을 구분하는 고유번호를 할당
        /// </summary>
        /// <param name="systemNumber"></param>
        public void SetSystemNumber(byte systemNumber)
        {
            // Accepted numbers are 1 through 175, plus 227 and 229. Zero, 176 to 226, 228 and 230
            // to 255 (including the broadcast 251) throw ArgumentOutOfRangeException, and Packet
            // keeps its previous number.
            if (0 < systemNumber && systemNumber < 176)
            {
                this._Packet.SetSystemNumber(systemNumber);
                // Raised after Packet holds the new number, so reading SystemNumber inside the
                // change handling returns it.
                this._OnPropertyChanged("SystemNumber", this.SystemNumber);
            }
            else
            {
                switch (systemNumber)
                {
                    case 227: // Upper machine
                    case 229: // Lower machine
                        this._Packet.SetSystemNumber(systemNumber);
                        this._OnPropertyChanged("SystemNumber", this.SystemNumber);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("System number");
                }
            }
        }
        /// <summary>
        /// 통신 인증 방식 설정
        /// </summary>
        /// <param name="securityType">인증 방식</param>
        public void SetSecurityType(InterfaceSecurityTypes securityType)
        {
            // Only records the type. Switching to SymmetricKey or AsymmetricKey also requires
            // SetAuthenticationKey before starting, because _BeginStarting rejects an empty UID.
            this._Packet.SetSecurityType(securityType);
            this._OnPropertyChanged("SecurityType", securityType);
        }
        /// <summary>
        /// 통신 인증 키를 설정 (8 bytes만 지원)
        /// </summary>
        /// <param name="key">ID or Key</param>
        public void SetAuthenticationKey(string key)
        {
            // For None and Simple the key is ignored, so SetSecurityType must come first for a key
            // to be stored. Keyed types need exactly 8 characters (string length, not bytes):
            // "abc" throws the short-length exception, a 9-character key the over-length one, and
            // null or empty throws NullReferenceException.
            switch (this.SecurityType)
            {
                case InterfaceSecurityTypes.None:
                case InterfaceSecurityTypes.Simple:
                    break;
                case InterfaceSecurityTypes.SymmetricKey:
                case InterfaceSecurityTypes.AsymmetricKey:
                    // 보안 방식의 모듈이며 UID(KEY)가 없는 경우 통신 불가
                    if (string.IsNullOrEmpty(key))
                    {
                        throw new NullReferenceException("Key");
                    }
                    if (key.Length < 8)
                    {
                        throw new Exception(string.Format("Less then length(len: {0})", key.Length));
                    }
                    if (key.Length > 8)
                    {
                        throw new Exception(string.Format("Over length(len: {0})", key.Length));
                    }

                    this._Packet.SetAuthenticationKey(key);
                    this._OnPropertyChanged("UID", UID);
                    break;
            }
        }

        /// <summary>
        /// 인덱스를 이용하여 시스템과 데이타 동기화 처리
        /// </summary>
        /// <param name="items"></param>
        public void SynchronizeOnIndex(IEnumerable<SyncItem> items)
        {
            // Sends Sync/TagData messages in batches of 128, each payload being the concatenated
            // GetBytes of its items. 300 items give batches of 128, 128 and 44 at offsets 0, 128
            // and 256, and the loop stops at 384. An empty sequence sends nothing. items is
            // enumerated again by Skip, Count and the loop condition on each pass.
            var offset = 0;
            var size = 128;

            // Do not, check the end of the offset
            do
            {
                var values = items.Skip(offset).Take(size);

                if (values != null && values.Count() > 0)
                {
                    this.Send(
                        this.CreateBytesMessage(
                            InterfaceCommands.Sync,
                            (uint)SyncCodes.TagData,
                            values.SelectMany(d => d.GetBytes()).ToArray()
                        )
                    );
                }

                offset += size;
            } while (offset < items?.Count());
        }

        /// <summary>
        /// 이름을 참조하여 시스템과 데이타 동기화 처리
        /// </summary>
        /// <param name="items"></param>
        public void SynchronizeOnName(IEnumerable<SyncItem> items)
        {
            // Same batching as SynchronizeOnIndex, but sent with SyncCodes.TagDataEx so the host
            // matches items by name.
            var offset = 0;
            var size = 128;

            // Do not, check the end of the offset
            do
            {
                var values = items.Skip(offset).Take(size);

                if (values != null && values.Count() > 0)
                {
                    this.Send(
                        this.CreateBytesMessage(
                            InterfaceCommands.Sync,
                            (uint)SyncCodes.TagDataEx,
                            values.SelectMany(d => d.GetBytes()).ToArray()
                        )
                    );
                }

                offset += size;
            } while (offset < items?.Count());
        }

        /// <summary>
        /// 인증 요청
        /// </summary>
        public void RequestAuthentication()
        {
            // Asymmetric modules register by sending Packet's public key with Registration and
            // continue in _OnAlived's Ok branch. Every other type sends Authentication with a
            // one-byte UTF-8 length and then the name: "M1" becomes 2, 'M', '1'.
            switch (this.SecurityType)
            {
                case InterfaceSecurityTypes.AsymmetricKey:
                    this.Send(this.CreateBytesMessage(InterfaceCommands.Alive, (uint)AliveCodes.Registration, this._Packet.GetAsymmetricPublicKey()));
                    break;
                default:
                    // 명수 + 모듈 이름
                    var data = new List<byte>();

                    data.Add((byte)Encoding.UTF8.GetByteCount(this.ModuleName));
                    data.AddRange(Encoding.UTF8.GetBytes(this.ModuleName));

                    this.Send(this.CreateBytesMessage(InterfaceCommands.Alive, (uint)AliveCodes.Authentication, data.ToArray()));
                    break;
            }
        }

        /// <summary>
        /// 태그에 대한 데이타를 타입이 맞는지 체크하여 변경
        /// Boolean: Digital
        /// </summary>
        /// <param name="name">태그 이름</param>
        /// <param name="value">데이타</param>
        /// <returns></returns>
        public ErrorCodes Change(string name, bool value)
        {
            // Only Digital tags accept a bool, sent by name in Boolean format as the one byte from
            // BitConverter.GetBytes. Success means the message was handed to Send, not that the
            // host applied it; an unregistered name sends nothing.
            var item = this._RefTags.SingleOrDefault(r => name.Equals(r.Name));

            if (item == null)
                return ErrorCodes.NotExistName;

            switch (item.ItemType)
            {
                case InterfaceTagTypes.Digital:
                    this.Send(this._Packet?.CreateChangeMessage(name, InterfaceFormatTypes.Boolean, BitConverter.GetBytes(value)));
                    break;
                default:
                    return ErrorCodes.NotSupportedFormat;
            }

            return ErrorCodes.Success;
        }

        /// <summary>
        /// 태그에 대한 데이타를 타입이 맞는지 체크하여 변경
        /// Double: Digital, Analog
        /// </summary>
        /// <param name="name">태그 이름</param>
        /// <param name="value">데이타</param>
        /// <returns></returns>
        public ErrorCodes Change(string name, double value)
        {
            // Digital and Analog tags accept a double, sent as its 8 BitConverter bytes in Double
            // format.
            var item = this._RefTags.SingleOrDefault(r => name.Equals(r.Name));

            if (item == null)
                return ErrorCodes.NotExistName;

            switch (item.ItemType)
            {
                case InterfaceTagTypes.Digital:
                case InterfaceTagTypes.Analog:
                    this.Send(this._Packet?.CreateChangeMessage(name, InterfaceFormatTypes.Double, BitConverter.GetBytes(value)));
                    break;
                default:
                    return ErrorCodes.NotSupportedFormat;
            }

            return ErrorCodes.Success;
        }

        /// <summary>
        /// 태그에 대한 데이타를 타입이 맞는지 체크하여 변경
        /// Analog는 지원되지 않음
        /// </summary>
        /// <param name="name">태그 이름</param>
        /// <param name="value">데이타</param>
        /// <returns></returns>
        public ErrorCodes Change(string name, string value)
        {
            // Text-like tag types (String, Post, String1, Composite) accept a string, sent as
            // UTF-16 bytes in String format.
            var item = this._RefTags.SingleOrDefault(r => name.Equals(r.Name));

            if (item == null)
                return ErrorCodes.NotExistName;

            switch (item.ItemType)
            {
                case InterfaceTagTypes.String:
                case InterfaceTagTypes.Post:
                case InterfaceTagTypes.String1:
                case InterfaceTagTypes.Composite:
                    this.Send(this._Packet?.CreateChangeMessage(name, InterfaceFormatTypes.String, Encoding.Unicode.GetBytes(value)));
                    break;
                default:
                    return ErrorCodes.NotSupportedFormat;
            }

            return ErrorCodes.Success;
        }

        /// <summary>
        /// 태그에 대한 데이타를 타입이 맞는지 체크하여 변경
        /// </summary>
        /// <param name="name">태그 이름</param>
        /// <param name="value">데이타</param>
        /// <returns></returns>
        public ErrorCodes Change(string name, byte[] value)
        {
            // Same tag types as the string overload, but the bytes are sent as given in Bytes
            // format.
            var item = this._RefTags.SingleOrDefault(r => name.Equals(r.Name));

            if (item == null)
                return ErrorCodes.NotExistName;

            switch (item.ItemType)
            {
                case InterfaceTagTypes.String:
                case InterfaceTagTypes.Post:
                case InterfaceTagTypes.String1:
                case InterfaceTagTypes.Composite:
                    this.Send(this._Packet?.CreateChangeMessage(name, InterfaceFormatTypes.Bytes, value));
                    break;
                default:
                    return ErrorCodes.NotSupportedFormat;
            }

            return ErrorCodes.Success;
        }

        /// <summary>
        /// POST type에 대한 좌표 변경 처리
        /// </summary>
        /// <param name="name">태그 이름</param>
        /// <returns></returns>
        public ErrorCodes Change(string name, double lattitude, double longitude, double altitude)
        {
            // Only Post tags accept coordinates. They are sent as JSON with a key list "k" and a
            // map "i" of type and value, where values are text from double's default conversion:
            // 1.5, 2, 0 gives
            // {"k":["lat","lng","alt"],"i":{"lat":{"t":"Double","v":"1.5"},"lng":{"t":"Double","v":"2"},"alt":{"t":"Double","v":"0"}}}.
            var item = this._RefTags.SingleOrDefault(r => name.Equals(r.Name));

            if (item == null)
                return ErrorCodes.NotExistName;

            switch (item.ItemType)
            {
                case InterfaceTagTypes.Post:
                    var json = (@"{'k':['lat','lng','alt'],'i':{'lat':{'t':'Double','v':'" +
                        lattitude +
                        @"'},'lng':{'t':'Double','v':'" +
                        longitude +
                        @"'},'alt':{'t':'Double','v':'" +
                        altitude +
                        @"'}}}").Replace("'", "\"");

                    // Sent as UTF-16 bytes in Json format, the same encoding Convert uses to
                    // decode Json.
                    this.Send(this._Packet?.CreateChangeMessage(name, InterfaceFormatTypes.Json, Encoding.Unicode.GetBytes(json)));
                    break;
                default:
                    return ErrorCodes.NotSupportedFormat;
            }

            return ErrorCodes.Success;
        }

        /// <summary>
        /// 등록된 태그 목록 제거
        /// </summary>
        public ErrorCodes ClearTags()
        {
            try
            {
                // Removes every registered tag, so later updates for them raise NotExistIndex or
                // NotExistName.
                this._RefTags?.Clear();
                return ErrorCodes.Success;
            }
            catch (Exception ex)
            {
                return ErrorCodes.Error;
            }
        }

        /// <summary>
        /// 지정한 태그 제거
        /// </summary>
        /// <param name="name">태그 이름</param>
        public ErrorCodes ReleaseTag(string name)
        {
            try
            {
                // Removing a name that is not registered still returns Success; an exception from
                // the lookup returns Error.
                var item = this._RefTags.SingleOrDefault(r => name.Equals(r.Name));

                if (item != null)
                {
                    this._RefTags.Remove(item);
                }
                return ErrorCodes.Success;
            }
            catch (Exception ex)
            {
                return ErrorCodes.Error;
            }
        }

        /// <summary>
        /// 태그 목록 설정 추가
        /// </summary>
        /// <param name="index">인덱스 식별 번호</param>
        /// <param name="name">이름</param>
        /// <param name="itemType">태그 타입</param>
        public ErrorCodes SetTag(uint index, string name, string itemType)
        {
            // Only the name is checked for duplicates, not the index. A NotSupportedException from
            // the TagItem constructor maps to NotSupportedFormat, and any other exception to
            // Error.
            if (this._RefTags.SingleOrDefault(r => name.Equals(r.Name)) == null)
            {
                // Register true
                try
                {
                    this._RefTags.Add(new TagItem(index, name, itemType));
                    return ErrorCodes.Success;
                }
                catch (NotSupportedException)
                {
                    return ErrorCodes.NotSupportedFormat;
                }
                catch
                {
                    return ErrorCodes.Error;
                }
            }
            return ErrorCodes.ExistName;
        }

        /// <summary>
        /// 태그 목록 설정 추가
        /// </summary>
        /// <param name="index">인덱스 식별 번호</param>
        /// <param name="name">이름</param>
        /// <param name="itemType">태그 타입</param>
        /// <returns></returns>
        public ErrorCodes SetTag(uint index, string name, InterfaceTagTypes itemType)
        {
            // Same rules as the string-typed overload, with the tag type given as an enum.
            if (this._RefTags.SingleOrDefault(r => name.Equals(r.Name)) == null)
            {
                // Register true
                try
                {
                    this._RefTags.Add(new TagItem(index, name, itemType));
                    return ErrorCodes.Success;
                }
                catch (NotSupportedException)
                {
                    return ErrorCodes.NotSupportedFormat;
                }
                catch
                {
                    return ErrorCodes.Error;
                }
            }
            return ErrorCodes.ExistName;
        }

        /// <summary>
        /// 등록된 모듈 설명 제거
        /// </summary>
        public ErrorCodes ClearModules()
        {
            try
            {
                // Removes every description, so the next module-information reply carries an empty
                // module array.
                this._RefModules?.Clear();
                return ErrorCodes.Success;
            }
            catch (Exception ex)
            {
                return ErrorCodes.Error;
            }
        }

        /// <summary>
        /// 지정한 모듈 설명 제거
        /// </summary>
        /// <param name="name">이름</param>
        public ErrorCodes ReleaseModule(string name)
        {
            try
            {
                // An unknown name still returns Success; an exception from the lookup returns
                // Error.
                var item = this._RefModules.SingleOrDefault(r => name.Equals(r.Name));

                if (item != null)
                {
                    this._RefModules.Remove(item);
                }
                return ErrorCodes.Success;
            }
            catch (Exception ex)
            {
                return ErrorCodes.Error;
            }
        }

        /// <summary>
        /// 모듈 설명 추가
        /// </summary>
        public ErrorCodes SetModule(string name, string information)
        {
            // Names stay unique: a second SetModule with the same name returns ExistName and keeps
            // the first description.
            if (this._RefModules.SingleOrDefault(r => name.Equals(r.Name)) == null)
            {
                // Register true
                try
                {
                    this._RefModules.Add(new ModuleItem(name, information));
                    return ErrorCodes.Success;
                }
                catch (NotSupportedException)
                {
                    return ErrorCodes.NotSupportedFormat;
                }
                catch
                {
                    return ErrorCodes.Error;
                }
            }
            return ErrorCodes.ExistName;
        }

        /// <summary>
        /// 사용자 정의 데이타 전송
        /// </summary>
        public void Send(byte system, byte command, uint code, InterfaceFormatTypes formatType, byte[] data)
        {
            // variable parameters
            this.Send(this._Packet?.CreateMessage(system, command, code, formatType, data));
        }

        /// <summary>
        /// 사용자 정의 데이타 전송
        /// </summary>
        public void Send(byte command, uint code, InterfaceFormatTypes formatType, byte[] data)
        {
            // Addresses the message with this module's own system number.
            this.Send(this.SystemNumber, command, code, formatType, data);
        }

        public Version GetVersion()
        {
            // Reports the version of the assembly that contains Module.
            return typeof(Module).Assembly.GetName().Version;
        }

        protected override void _OnPropertyChangedOverride(string name, object value)
        {
            switch (name)
            {
                case "Name":
                    // ModuleName follows the base Name whenever a "Name" change is reported.
                    this.ModuleName = this.Name;
                    break;
                case "SystemNumber":
                    // ModuleType is the system number as decimal text, for example 12 gives "12",
                    // and it appears as "type" in the module-information JSON.
                    this.ModuleType = string.Format("{0}", this.SystemNumber);
                    break;
            }
        }

        protected override void _InitializeOverride(bool enable, string title, string ip, int port)
        {
        }
        protected override void _DisconnectedOverride()
        {
        }
        protected override void _BeginStarting()
        {
            // Keyed security types refuse to start without a UID by throwing; None and Simple
            // start without one.
            switch (this.SecurityType)
            {
                case InterfaceSecurityTypes.SymmetricKey:
                case InterfaceSecurityTypes.AsymmetricKey:
                    // 보안 방식의 모듈이며 UID(KEY)가 없는 경우 통신 불가
                    if (string.IsNullOrEmpty(this.UID))
                    {
                        throw new Exception("Authentication key is null");
                    }
                    break;
            }
        }

        protected override void _SendOverride(byte[] data)
        {
            // Outgoing bytes are passed to SendSync.
            this.SendSync(data);
        }
        protected override void _ReceivedOverride(byte[] data)
        {
            try
            {
                // Packet returns the messages it parsed from the received bytes, and each is
                // dispatched in order.
                var messages = this._Packet.GetReceivedData(data);

                foreach (var item in messages)
                {
                    // Check the system number
                    if (this._CheckedSystemNo(item.System))
                    {
                        // Only messages addressed to this module or to the broadcast address are
                        // dispatched; others are skipped silently.
                        switch ((InterfaceCommands)item.Command)
                        {
                            case InterfaceCommands.Alive:
                                this._OnAlived(item);
                                break;
                            case InterfaceCommands.Sync:
                                this._OnDataSync(item);
                                break;
                            case InterfaceCommands.Update:
                            case InterfaceCommands.UpdateEx:
                                this._OnValueUpdate(item);
                                break;
                            case InterfaceCommands.Change:
                            case InterfaceCommands.ChangeEx:
                            // Change, ChangeEx and any unrecognised command share the extend-data
                            // path.
                            default:
                                this._OnExtendData(item);
                                break;
                        }
                    }
                }

                // Runs after every parsed message in the batch has been dispatched.
                this._Packet.Clear();
            }
            catch (Exception ex)
            {
                // Exceptions from parsing or dispatch are logged, not rethrown, so the receive
                // path keeps running.
                this._OnErrorMessage("Error on {0}, Received - {1}", this._TitleName, ex.Message);
            }
        }

        /// <summary>
        /// Confirmation of connection
        /// </summary>
        protected override void _ConnectedOverride()
        {
            // Authentication starts as soon as the connection is confirmed, so the security type
            // and key must be set before connecting.
            this.RequestAuthentication();
        }
    }
}
