/*
 * Registers a DDE server under the service name and maps DDE traffic onto the tag list held by the
 * base class. The nested _Server receives each NDde callback and forwards it to this class. It
 * accepts only conversations for the configured topic and counts open conversations to set the
 * connection state. A poke changes a tag. A request or advise returns the tag's current value as
 * CF_TEXT. A value update from the Braritor server calls Advise, so clients advising that item get
 * the new data. Initialize must run before Start, Stop or any value update, because they all use
 * _DdeServer.
 */
using System;
using System.Data;
using System.Threading;
using Braritor.IO.Base;
using NDde.Server;

namespace Braritor.IO.Dde
{
    /// <summary>
    /// DDE 서버 모드: service_name 으로 DDE 서버를 등록하고 topic_name 의 대화만 받습니다
    /// 포크 → 태그 변경, 요청 → 태그 값, 태그 Update → DDE 클라이언트에 권고(advise)
    /// </summary>
    public class DdeServerMode : _DdeModeBase
    {
        #region 필드

        private _Server _DdeServer;

        /// <summary>
        /// Number of open DDE conversations. It is changed with Interlocked because connect and
        /// disconnect callbacks may arrive from NDde while another change is in progress.
        /// </summary>
        private int _ConversationCount;

        #endregion

        #region 프로퍼티

        protected override string _ModeName => "DDE Server Mode";

        #endregion

        #region 생성자

        public DdeServerMode(DataRow row)
            : base(row)
        {
        }

        #endregion

        #region 메서드

        public override void Initialize()
        {
            // The server exists only after Initialize, so Start, Stop and _OnValueUpdated
            // dereference a null field if it has not run.
            this._DdeServer = new _Server(this, this._ServiceName);
        }

        /// <summary>
        /// DDE 서버 등록
        /// </summary>
        public override void Start()
        {
            this._DdeServer.Register();

            Logger.Trace.Message(string.Format("{0} - Registered", this.Information));
        }

        /// <summary>
        /// DDE 서버 해제 (모든 대화 끊김)
        /// </summary>
        public override void Stop()
        {
            if (this._DdeServer.IsRegistered)
            {
                // Guarded so that Stop before Start, or a second Stop, does nothing.
                this._DdeServer.Unregister();
            }
        }

        public override void Dispose()
        {
            this._DdeServer?.Dispose();
        }

        /// <summary>
        /// Braritor 서버가 보낸 값을 DDE 클라이언트에 권고(advise)
        /// </summary>
        protected override void _OnValueUpdated(_IOTagItemBase tag, string value)
        {
            if (this._DdeServer.IsRegistered)
            {
                // This only signals that the item changed. NDde then calls OnAdvise, which reads
                // the data through _GetData from tag.Value.
                this._DdeServer.Advise(this._TopicName, tag.Name);
            }
        }

        /// <summary>
        /// The comparison ignores case, so a client asking for "PRICES" is accepted when the topic
        /// is "Prices". Returning false refuses the conversation.
        /// </summary>
        private bool _OnBeforeConnect(string topic) => string.Equals(topic, this._TopicName, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Connect passes +1 and disconnect passes -1. For example, two clients give 2; when one
        /// leaves the count is 1 and the state stays connected; when the last leaves it is 0 and
        /// the state becomes disconnected. _SetConnected reports only actual changes.
        /// </summary>
        private void _OnConnection(int count) => this._SetConnected(Interlocked.Add(ref this._ConversationCount, count) > 0);

        /// <summary>
        /// 태그 이름의 포크 → 태그 변경 (UseEcho: DDE 클라이언트에 다시 알림)
        /// </summary>
        private PokeResult _OnPoke(string item, byte[] data)
        {
            var tag = this._GetTag(item);
            if (tag == null)
            {
                // An unknown item name tells the client the poke was not processed, and the tag
                // list is left as it is.
                return PokeResult.NotProcessed;
            }

            this._OnReading(item, data);
            // The bytes are decoded with trailing null terminators trimmed before the tag is
            // changed.
            tag.Change(_ToText(data));

            if (this.UseEcho)
            {
                // With UseEcho set, the poked item is advised back, so clients advising it receive
                // the value just written.
                this._DdeServer.Advise(this._TopicName, item);
            }

            return PokeResult.Processed;
        }

        /// <summary>
        /// 태그 값 (태그가 없으면 null)
        /// </summary>
        private byte[] _GetData(string item)
        {
            var tag = this._GetTag(item);
            if (tag == null)
            {
                return null;
            }

            // The value is encoded as null-terminated CF_TEXT. A null value becomes just "\0".
            // Every request and advise that finds its tag raises a Writing notification.
            var data = _ToData(tag.Value);
            this._OnWriting(item, data);
            return data;
        }

        #endregion

        #region 내부 클래스

        /// <summary>
        /// NDde 서버: 호출을 DdeServerMode 로 넘깁니다
        /// </summary>
        private class _Server : DdeServer
        {
            private readonly DdeServerMode _Owner;

            public _Server(DdeServerMode owner, string service)
                : base(service)
            {
                this._Owner = owner;
            }

            protected override bool OnBeforeConnect(string topic) => this._Owner._OnBeforeConnect(topic);

            protected override void OnAfterConnect(DdeConversation conversation) => this._Owner._OnConnection(1);

            protected override void OnDisconnect(DdeConversation conversation) => this._Owner._OnConnection(-1);

            protected override PokeResult OnPoke(DdeConversation conversation, string item, byte[] data, int format) => this._Owner._OnPoke(item, data);

            protected override RequestResult OnRequest(DdeConversation conversation, string item, int format)
            {
                var data = this._Owner._GetData(item);

                // A null from _GetData means no such tag, so the request is refused rather than
                // answered with empty data.
                return data == null ? RequestResult.NotProcessed : new RequestResult(data);
            }

            /// <summary>
            /// Advise loops are accepted only for names matching an existing tag, ignoring case.
            /// </summary>
            protected override bool OnStartAdvise(DdeConversation conversation, string item, int format) => this._Owner._GetTag(item) != null;

            /// <summary>
            /// The data is read from the tag at the moment of each advise, so clients get the
            /// latest value.
            /// </summary>
            protected override byte[] OnAdvise(string topic, string item, int format) => this._Owner._GetData(item);
        }

        #endregion
    }
}
