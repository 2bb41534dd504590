// Stand-in for the Braritor server that modules connect to (not rebuilt): written with the project's own Packet, for the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Braritor.Interface;

namespace Braritor.Stubs
{
    /// <summary>
    /// Braritor 서버 (대체 구현)
    /// 127.0.0.1 의 빈 포트에서 모듈 하나씩 받아 인증에 응답하고, 받은 메시지를 모두 보관
    /// </summary>
    public sealed class BraritorServer : IDisposable
    {
        #region 필드

        private readonly object _LOCK = new object();
        private readonly TcpListener _Listener;
        private readonly Packet _Packet;
        private readonly string _Key;
        private readonly string[] _RefusedNames;
        private readonly List<Message> _Messages = new List<Message>();
        private TcpClient _Client;
        private byte[] _ModulePublicKey;
        private string _SessionKey;

        #endregion

        #region 프로퍼티

        /// <summary>
        /// 대기 중인 포트
        /// </summary>
        public int Port { get; private set; }

        #endregion

        #region 생성자

        /// <summary>
        /// 보안 방식, 8자 키(보안 방식만), 거절할 모듈 이름으로 대기 시작
        /// </summary>
        public BraritorServer(InterfaceSecurityTypes securityType, string key, params string[] refusedNames)
        {
            this._Key = key;
            this._RefusedNames = refusedNames;
            this._Packet = new Packet();
            this._Packet.SetSecurityType(securityType);
            this._Packet.SetAuthenticationKey(key);

            this._Listener = new TcpListener(IPAddress.Loopback, 0);
            this._Listener.Start();
            this.Port = ((IPEndPoint)this._Listener.LocalEndpoint).Port;

            new Thread(this._Run) { IsBackground = true }.Start();
        }

        #endregion

        #region 메서드

        /// <summary>
        /// 연결된 모듈에 메시지 전송
        /// </summary>
        public void Send(byte system, byte command, uint code, InterfaceFormatTypes formatType, byte[] data)
        {
            lock (this._LOCK)
            {
                var bytes = this._Packet.CreateMessage(system, command, code, formatType, data, this._SessionKey != null, this._SessionKey);
                this._Client.GetStream().Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// 조건에 맞는 받은 메시지가 count 개가 될 때까지 (최대 5초) 기다려 반환
        /// </summary>
        public List<Message> Wait(Func<Message, bool> match, int count = 1)
        {
            var limit = DateTime.Now.AddSeconds(5);

            lock (this._LOCK)
            {
                var items = this._Messages.Where(match).ToList();

                while (items.Count < count && DateTime.Now < limit)
                {
                    Monitor.Wait(this._LOCK, 100);
                    items = this._Messages.Where(match).ToList();
                }
                return items;
            }
        }

        /// <summary>
        /// 연결된 모듈의 연결을 끊음 (다시 연결을 받음)
        /// </summary>
        public void Disconnect()
        {
            lock (this._LOCK)
            {
                this._Client?.Close();
            }
        }

        public void Dispose()
        {
            this._Listener.Stop();
            this.Disconnect();
        }

        private void _Run()
        {
            var buffer = new byte[64 * 1024];

            try
            {
                while (true)
                {
                    var client = this._Listener.AcceptTcpClient();

                    lock (this._LOCK)
                    {
                        this._Client = client;
                        this._SessionKey = null;
                    }

                    try
                    {
                        int read;
                        while ((read = client.GetStream().Read(buffer, 0, buffer.Length)) > 0)
                        {
                            foreach (var item in this._Packet.GetReceivedData(buffer.Take(read).ToArray(), this._SessionKey != null, this._SessionKey))
                            {
                                this._Received(item);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    client.Close();
                }
            }
            catch (Exception)
            {
                // 대기 종료
            }
        }

        /// <summary>
        /// 받은 메시지 보관, 인증 요청에는 응답
        /// </summary>
        private void _Received(Message item)
        {
            lock (this._LOCK)
            {
                this._Messages.Add(item);
                Monitor.PulseAll(this._LOCK);
            }

            if (item.Command != (byte)InterfaceCommands.Alive)
                return;

            switch ((AliveCodes)item.Code)
            {
                case AliveCodes.Authentication:
                    this._Answer(item.System, Encoding.UTF8.GetString(item.Data, 1, item.Data[0]), this._Key, null);
                    break;
                case AliveCodes.Registration:
                    this._ModulePublicKey = item.Data;
                    this.Send(item.System, (byte)InterfaceCommands.Alive, (uint)AliveCodes.Ok, InterfaceFormatTypes.Bytes, this._Packet.GetAsymmetricPublicKey());
                    break;
                case AliveCodes.Authentication2:
                    // 키(8) + 명수 + 모듈 이름
                    var plain = this._Packet.Descrypting(item.Data);
                    var sessionKey = Guid.NewGuid().ToString("N").Substring(0, 16);

                    this._Answer(item.System, Encoding.UTF8.GetString(plain, 9, plain[8]), Encoding.UTF8.GetString(plain, 0, 8), sessionKey);
                    break;
            }
        }

        /// <summary>
        /// 인증 응답: 거절한 이름은 NoClient, 다른 키는 NoKey 로 Nock, 아니면 Ack (비대칭 방식은 대칭키를 모듈의 공개키로 암호화하여)
        /// </summary>
        private void _Answer(byte system, string name, string key, string sessionKey)
        {
            var reason = (this._RefusedNames.Contains(name)) ? AliveResultTypes.NoClient : (key != this._Key) ? AliveResultTypes.NoKey : AliveResultTypes.None;

            if (reason != AliveResultTypes.None)
            {
                this.Send(system, (byte)InterfaceCommands.Alive, (uint)AliveCodes.Nock, InterfaceFormatTypes.Bytes, new byte[] { (byte)reason });
            }
            else if (sessionKey == null)
            {
                this.Send(system, (byte)InterfaceCommands.Alive, (uint)AliveCodes.Ack, InterfaceFormatTypes.Bytes, null);
            }
            else
            {
                lock (this._LOCK)
                {
                    this.Send(system, (byte)InterfaceCommands.Alive, (uint)AliveCodes.Ack, InterfaceFormatTypes.Bytes, this._Packet.Encrypting(Encoding.UTF8.GetBytes(sessionKey), this._ModulePublicKey));
                    this._SessionKey = sessionKey;
                }
            }
        }

        #endregion
    }
}
