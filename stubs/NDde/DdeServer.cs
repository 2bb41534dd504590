// Stand-in for NDde.Server (Windows DDE, DDEML), which is not served here:
// an in-process DDE: servers registered by service name, conversations by topic,
// poke / request / advise carried to the DdeClient of the same process (synchronously; timeouts are not used).
using System;
using System.Collections.Generic;
using System.Linq;
using NDde.Client;

namespace NDde.Server
{
    /// <summary>
    /// DDE 서버 (대체 구현)
    /// </summary>
    public abstract class DdeServer : IDisposable
    {
        #region 필드

        internal static readonly object _LOCK = new object();
        private static readonly List<DdeServer> _Servers = new List<DdeServer>();
        private readonly List<DdeConversation> _Conversations = new List<DdeConversation>();

        #endregion

        #region 프로퍼티

        /// <summary>
        /// 서비스 이름
        /// </summary>
        public string Service { get; private set; }

        /// <summary>
        /// 서비스 등록 여부
        /// </summary>
        public bool IsRegistered { get; private set; }

        #endregion

        #region 생성자

        public DdeServer(string service)
        {
            this.Service = service;
        }

        #endregion

        #region 메서드

        /// <summary>
        /// 서비스 이름 등록
        /// </summary>
        public virtual void Register()
        {
            lock (_LOCK)
            {
                if (this.IsRegistered)
                    throw new InvalidOperationException("The server is already registered.");

                _Servers.Add(this);
                this.IsRegistered = true;
            }
        }

        /// <summary>
        /// 서비스 이름 해제 (모든 대화를 끊습니다)
        /// </summary>
        public virtual void Unregister()
        {
            DdeConversation[] conversations;
            lock (_LOCK)
            {
                if (!this.IsRegistered)
                    throw new InvalidOperationException("The server is not registered.");

                _Servers.Remove(this);
                this.IsRegistered = false;
                conversations = this._Conversations.ToArray();
                this._Conversations.Clear();
            }

            foreach (var conversation in conversations)
            {
                conversation._Client._OnServerDisconnected();
                this.OnDisconnect(conversation);
            }
        }

        /// <summary>
        /// topic 의 item 을 권고(advise) 중인 클라이언트에 알립니다
        /// </summary>
        public void Advise(string topic, string item)
        {
            (DdeConversation Conversation, (int Format, bool Hot) Advise)[] links;
            lock (_LOCK)
            {
                if (!this.IsRegistered)
                    throw new InvalidOperationException("The server is not registered.");

                links = this._Conversations.Where(c => _Equals(c._Topic, topic) && c._Advises.ContainsKey(item)).Select(c => (c, c._Advises[item])).ToArray();
            }

            // In DDEML, advise notifications reach the client through its message loop. Here,
            // OnAdvise and the client's Advise handlers run on the calling thread before Advise
            // returns. A hot link gets the bytes from OnAdvise, and a cold one gets null.
            foreach (var link in links)
            {
                var data = link.Advise.Hot ? this.OnAdvise(topic, item, link.Advise.Format) : null;
                link.Conversation._Client._OnAdvise(item, data);
            }
        }

        public virtual void Dispose()
        {
            if (this.IsRegistered)
                this.Unregister();
        }

        /// <summary>
        /// 클라이언트가 topic 으로 연결하기 전 (false: 거절)
        /// </summary>
        protected virtual bool OnBeforeConnect(string topic) => true;

        protected virtual void OnAfterConnect(DdeConversation conversation) { }

        protected virtual void OnDisconnect(DdeConversation conversation) { }

        protected virtual bool OnStartAdvise(DdeConversation conversation, string item, int format) => true;

        protected virtual PokeResult OnPoke(DdeConversation conversation, string item, byte[] data, int format) => PokeResult.NotProcessed;

        protected virtual RequestResult OnRequest(DdeConversation conversation, string item, int format) => RequestResult.NotProcessed;

        protected virtual byte[] OnAdvise(string topic, string item, int format) => null;

        private static bool _Equals(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// service 로 등록된 서버 중 topic 을 받는 첫 서버와 대화를 엽니다 (없으면 null)
        /// </summary>
        internal static DdeConversation _Connect(string service, string topic, DdeClient client)
        {
            DdeServer[] servers;
            lock (_LOCK)
            {
                servers = _Servers.Where(s => _Equals(s.Service, service)).ToArray();
            }

            foreach (var server in servers)
            {
                if (server.OnBeforeConnect(topic))
                {
                    var conversation = new DdeConversation(server, topic, client);
                    lock (_LOCK)
                    {
                        server._Conversations.Add(conversation);
                    }
                    server.OnAfterConnect(conversation);
                    return conversation;
                }
            }

            return null;
        }

        internal void _Disconnect(DdeConversation conversation)
        {
            lock (_LOCK)
            {
                if (!this._Conversations.Remove(conversation))
                    return;
            }

            this.OnDisconnect(conversation);
        }

        internal PokeResult _Poke(DdeConversation conversation, string item, byte[] data, int format) => this.OnPoke(conversation, item, data, format);

        internal RequestResult _Request(DdeConversation conversation, string item, int format) => this.OnRequest(conversation, item, format);

        internal bool _StartAdvise(DdeConversation conversation, string item, int format, bool hot)
        {
            if (!this.OnStartAdvise(conversation, item, format))
                return false;

            lock (_LOCK)
            {
                conversation._Advises[item] = (format, hot);
            }
            return true;
        }

        #endregion
    }

    /// <summary>
    /// 서버와 클라이언트의 대화 (대체 구현)
    /// </summary>
    public sealed class DdeConversation
    {
        internal readonly DdeServer _Server;
        internal readonly string _Topic;
        internal readonly DdeClient _Client;
        internal readonly Dictionary<string, (int Format, bool Hot)> _Advises = new Dictionary<string, (int Format, bool Hot)>(StringComparer.OrdinalIgnoreCase);

        internal DdeConversation(DdeServer server, string topic, DdeClient client)
        {
            this._Server = server;
            this._Topic = topic;
            this._Client = client;
        }
    }

    /// <summary>
    /// 포크 처리 결과 (대체 구현)
    /// </summary>
    public enum PokeResult
    {
        Processed,
        NotProcessed
    }

    /// <summary>
    /// 요청 처리 결과 (대체 구현)
    /// </summary>
    public struct RequestResult
    {
        public static readonly RequestResult NotProcessed = new RequestResult();

        internal byte[] _Data;

        internal bool _IsProcessed;

        public RequestResult(byte[] data)
        {
            this._Data = data;
            this._IsProcessed = true;
        }
    }
}
