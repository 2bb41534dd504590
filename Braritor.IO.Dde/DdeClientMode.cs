using System;
using System.Data;
using Braritor.IO.Base;
using NDde.Client;

namespace Braritor.IO.Dde
{
    /// <summary>
    /// DDE 클라이언트 모드: service_name / topic_name 의 DDE 서버에 연결하여 태그 이름마다 권고(advise)를 받습니다
    /// 권고 데이타 → 태그 변경, 태그 Update → DDE 서버에 포크
    /// </summary>
    public class DdeClientMode : _DdeModeBase
    {
        #region 필드

        /// <summary>
        /// DDE 트랜잭션 제한 시간 (ms)
        /// </summary>
        private const int _TIMEOUT = 3000;

        private DdeClient _DdeClient;

        #endregion

        #region 프로퍼티

        protected override string _ModeName => "DDE Client Mode";

        #endregion

        #region 생성자

        public DdeClientMode(DataRow row)
            : base(row)
        {
        }

        #endregion

        #region 메서드

        public override void Initialize()
        {
            // This only creates the client; Start connects it. Start and Stop use _DdeClient
            // without a null check, so Initialize must run first.
            this._DdeClient = new DdeClient(this._ServiceName, this._TopicName);
            this._DdeClient.Advise += this._OnAdvise;
            this._DdeClient.Disconnected += this._OnDisconnected;
        }

        /// <summary>
        /// DDE 서버에 연결하고 태그마다 권고(advise) 시작 (서버가 없으면 연결 안됨)
        /// </summary>
        public override void Start()
        {
            // A non-zero result means the connection failed. The mode then stays disconnected and
            // nothing here retries.
            if (this._DdeClient.TryConnect() != 0)
            {
                Logger.Trace.Error(string.Format("{0} - Not connected", this.Information));
                return;
            }

            // The connected flag is set before advising because LoadTagData advises only when
            // IsConnected is true.
            this._SetConnected(true);
            this._StartAdvise();
        }

        /// <summary>
        /// DDE 서버 연결 끊기
        /// </summary>
        public override void Stop()
        {
            if (this._DdeClient.IsConnected)
            {
                this._DdeClient.Disconnect();
            }
        }

        public override void Dispose()
        {
            this._DdeClient?.Dispose();
        }

        /// <summary>
        /// 태그를 읽고 연결되어 있으면 권고(advise) 시작
        /// </summary>
        public override void LoadTagData(string databaseType, string connectionString)
        {
            base.LoadTagData(databaseType, connectionString);

            // Tags reloaded while connected are advised at once; otherwise Start advises them
            // after connecting.
            if (this.IsConnected)
            {
                this._StartAdvise();
            }
        }

        /// <summary>
        /// Braritor 서버가 보낸 값을 DDE 서버에 포크
        /// </summary>
        protected override void _OnValueUpdated(_IOTagItemBase tag, string value)
        {
            // Updates that arrive while disconnected are dropped, not queued. Poke waits up to
            // _TIMEOUT ms, and its exceptions are not caught here.
            if (this.IsConnected)
            {
                this._DdeClient.Poke(tag.Name, value, _TIMEOUT);
                this._OnWriting(tag.Name, _ToData(value));
            }
        }

        private void _StartAdvise()
        {
            foreach (var tag in this._GetTags())
            {
                try
                {
                    // This is a hot CF_TEXT advise, so data comes with each change. A failing item
                    // is logged and the remaining tags still start.
                    this._DdeClient.StartAdvise(tag.Name, _CF_TEXT, true, _TIMEOUT);
                }
                catch (Exception e)
                {
                    Logger.Trace.Error(string.Format("{0} - Start advise({1}) - {2}", this.Information, tag.Name, e.Message));
                }
            }
        }

        /// <summary>
        /// 권고(advise) 데이타 → 태그 변경
        /// </summary>
        private void _OnAdvise(object sender, DdeAdviseEventArgs args)
        {
            // Advise data for items with no matching tag is ignored.
            var tag = this._GetTag(args.Item);
            if (tag != null)
            {
                this._OnReading(args.Item, args.Data);
                tag.Change(args.Text);
            }
        }

        private void _OnDisconnected(object sender, DdeDisconnectedEventArgs args)
        {
            // This only clears the flag; reconnecting needs another Start.
            this._SetConnected(false);
        }

        #endregion
    }
}
