// Stand-in for NDde.Client (Windows DDE, DDEML), which is not served here:
// a client of the in-process DDE of stubs/NDde: connects to a DdeServer of the same process by service and topic;
// text (CF_TEXT = 1) is Encoding.Default, null-terminated; calls are synchronous and timeouts are not used.
using System;
using System.Text;
using NDde.Server;

namespace NDde.Client
{
    /// <summary>
    /// DDE 클라이언트 (대체 구현)
    /// </summary>
    public class DdeClient : IDisposable
    {
        #region 필드

        private const int _CF_TEXT = 1;
        private const int _DMLERR_NO_CONV_ESTABLISHED = 0x400A;
        private readonly string _Service;
        private readonly string _Topic;
        private DdeConversation _Conversation;

        #endregion

        #region 이벤트

        /// <summary>
        /// 서버가 권고(advise) 데이타를 보냄
        /// </summary>
        public event EventHandler<DdeAdviseEventArgs> Advise;

        /// <summary>
        /// 대화가 끊김
        /// </summary>
        public event EventHandler<DdeDisconnectedEventArgs> Disconnected;

        #endregion

        #region 프로퍼티

        /// <summary>
        /// 연결 여부
        /// </summary>
        public bool IsConnected => this._Conversation != null;

        #endregion

        #region 생성자

        public DdeClient(string service, string topic)
        {
            this._Service = service;
            this._Topic = topic;
        }

        #endregion

        #region 메서드

        /// <summary>
        /// 연결 (성공 0, 실패 DDEML 오류 코드)
        /// </summary>
        public int TryConnect()
        {
            this._Conversation = DdeServer._Connect(this._Service, this._Topic, this);

            return this._Conversation == null ? _DMLERR_NO_CONV_ESTABLISHED : 0;
        }

        /// <summary>
        /// 연결 끊기
        /// </summary>
        public void Disconnect()
        {
            this._Close();
        }

        /// <summary>
        /// item 에 문자열 포크
        /// </summary>
        public void Poke(string item, string data, int timeout)
        {
            var conversation = this._GetConversation();
            if (conversation._Server._Poke(conversation, item, Encoding.Default.GetBytes(data + "\0"), _CF_TEXT) != PokeResult.Processed)
                throw new DdeException(string.Format("The client failed to poke \"{0}\".", item));
        }

        /// <summary>
        /// item 의 문자열 요청
        /// </summary>
        public string Request(string item, int timeout)
        {
            var conversation = this._GetConversation();
            var result = conversation._Server._Request(conversation, item, _CF_TEXT);
            if (!result._IsProcessed)
                throw new DdeException(string.Format("The client failed to request \"{0}\".", item));

            return Encoding.Default.GetString(result._Data).TrimEnd('\0');
        }

        /// <summary>
        /// item 의 권고(advise) 시작 (hot: 데이타와 함께 알림)
        /// </summary>
        public void StartAdvise(string item, int format, bool hot, int timeout)
        {
            var conversation = this._GetConversation();
            if (!conversation._Server._StartAdvise(conversation, item, format, hot))
                throw new DdeException(string.Format("The client failed to initiate an advise loop for \"{0}\".", item));
        }

        public void Dispose()
        {
            if (this.IsConnected)
                this._Close();
        }

        private DdeConversation _GetConversation()
        {
            var conversation = this._Conversation;
            if (conversation == null)
                throw new InvalidOperationException("The client is not connected.");

            return conversation;
        }

        private void _Close()
        {
            var conversation = this._GetConversation();
            this._Conversation = null;
            conversation._Server._Disconnect(conversation);
            this.Disconnected?.Invoke(this, new DdeDisconnectedEventArgs());
        }

        internal void _OnServerDisconnected()
        {
            this._Conversation = null;
            this.Disconnected?.Invoke(this, new DdeDisconnectedEventArgs());
        }

        internal void _OnAdvise(string item, byte[] data)
        {
            this.Advise?.Invoke(this, new DdeAdviseEventArgs(item, data));
        }

        #endregion
    }

    /// <summary>
    /// 권고(advise) 데이타 (대체 구현)
    /// </summary>
    public sealed class DdeAdviseEventArgs : EventArgs
    {
        public string Item { get; private set; }

        public byte[] Data { get; private set; }

        public string Text => this.Data == null ? null : Encoding.Default.GetString(this.Data).TrimEnd('\0');

        internal DdeAdviseEventArgs(string item, byte[] data)
        {
            this.Item = item;
            this.Data = data;
        }
    }

    /// <summary>
    /// 연결 끊김 (대체 구현)
    /// </summary>
    public sealed class DdeDisconnectedEventArgs : EventArgs
    {
    }
}
