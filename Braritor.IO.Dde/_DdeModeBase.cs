using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Braritor.IO.Base;
using Braritor.IO.Base.Database;

namespace Braritor.IO.Dde
{
    /// <summary>
    /// DDE 입출력 항목의 기반 (서버 모드, 클라이언트 모드 공통)
    /// tbl_io_driver 행의 서비스/토픽과 태그 목록, 연결 상태, 송수신 알림
    /// </summary>
    public abstract class _DdeModeBase : IIOItem
    {
        #region 필드

        /// <summary>
        /// DDE 문자열 형식 (CF_TEXT)
        /// </summary>
        protected const int _CF_TEXT = 1;

        /// <summary>
        /// Guards Tags. The list is swapped as a whole under this lock, and readers take it under
        /// the same lock.
        /// </summary>
        private readonly object _TAGS_LOCK = new object();

        #endregion

        #region 프로퍼티

        /// <summary>
        /// Item 코드번호 (tbl_io_driver.unique_id)
        /// </summary>
        public Guid Code { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// 모드, 서비스, 토픽
        /// </summary>
        public string Information => string.Format("{0} (Service: {1}, Topic: {2})", this._ModeName, this._ServiceName, this._TopicName);

        public bool IsConnected { get; private set; }

        public List<_IOTagItemBase> Tags { get; private set; } = new List<_IOTagItemBase>();

        /// <summary>
        /// 서버 모드: 포크된 값을 DDE 클라이언트에 다시 알립니다
        /// </summary>
        public bool UseEcho { get; set; }

        public Action<IIOItem, DateTime, string, byte[]> Reading { get; set; }

        public Action<IIOItem, DateTime, string, byte[]> Writing { get; set; }

        public Action<IIOItem, string, object> PropertyChanged { get; set; }

        /// <summary>
        /// DDE 서비스 이름
        /// </summary>
        protected string _ServiceName { get; private set; }

        /// <summary>
        /// DDE 토픽 이름
        /// </summary>
        protected string _TopicName { get; private set; }

        /// <summary>
        /// Information 에 표시되는 모드 이름
        /// </summary>
        protected abstract string _ModeName { get; }

        #endregion

        #region 생성자

        /// <summary>
        /// tbl_io_driver 행으로 생성
        /// </summary>
        protected _DdeModeBase(DataRow row)
        {
            // unique_id must not be null, because Field<Guid> throws on DBNull. The string columns
            // may be null.
            this.Code = row.Field<Guid>("unique_id");
            this.Name = row.Field<string>("name");
            this._ServiceName = row.Field<string>("service_name");
            this._TopicName = row.Field<string>("topic_name");
        }

        #endregion

        #region 메서드

        public abstract void Initialize();

        public abstract void Dispose();

        public abstract void Start();

        public abstract void Stop();

        public void ActivateTagData(string databaseType, string connectionString)
        {
            this.LoadTagData(databaseType, connectionString);
        }

        /// <summary>
        /// The arguments are not used here; the tags are only dropped.
        /// </summary>
        public void DeactivateTagData(string databaseType, string connectionString)
        {
            this._DropTags();
        }

        public void ReloadTagData(string databaseType, string connectionString)
        {
            // LoadTagData drops the tags again just before it swaps in the new list.
            this.DeactivateTagData(databaseType, connectionString);
            this.LoadTagData(databaseType, connectionString);
        }

        /// <summary>
        /// 이 항목의 태그를 읽어 목록을 바꿉니다
        /// </summary>
        public virtual void LoadTagData(string databaseType, string connectionString)
        {
            var datasource = new TagModel(databaseType, connectionString);
            var items = datasource.GetItems(this.Code);
            if (items == null)
            {
                // A null result means the query failed, and the TagModel error message is raised.
                throw new Exception(datasource.ErrorMessage);
            }

            // The new list is built before the old one is touched, so if a row throws, the current
            // tags stay in place.
            var tags = new List<_IOTagItemBase>();
            foreach (DataRow row in items.Rows)
            {
                var tag = new DdeTagItem(row);
                // This hook routes a value sent by the Braritor server to the mode, which advises
                // it in server mode.
                tag.ValueUpdated = this._OnValueUpdated;
                tags.Add(tag);
            }

            // The old tags are unhooked so they no longer reach this item once replaced.
            this._DropTags();
            lock (this._TAGS_LOCK)
            {
                this.Tags = tags;
            }

            Logger.Trace.Message(string.Format("{0} - Loaded tags, {1}", this.Name, tags.Count));
        }

        /// <summary>
        /// 태그 목록을 비웁니다 (태그의 ValueUpdated 해제)
        /// </summary>
        private void _DropTags()
        {
            lock (this._TAGS_LOCK)
            {
                foreach (var tag in this.Tags)
                {
                    // Tags still held elsewhere stop calling this item.
                    tag.ValueUpdated = null;
                }

                // A new list is made instead of clearing, so a list a caller already took from
                // Tags is not emptied.
                this.Tags = new List<_IOTagItemBase>();
            }
        }

        /// <summary>
        /// DDE 항목 이름의 태그 (DDE 이름은 대소문자 구분 없음, 없으면 null)
        /// </summary>
        protected DdeTagItem _GetTag(string name)
        {
            lock (this._TAGS_LOCK)
            {
                // If names differ only in case, the first match wins. A tag that is not a
                // DdeTagItem gives null.
                return this.Tags.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase)) as DdeTagItem;
            }
        }

        /// <summary>
        /// 권고(advise) 할 태그 목록
        /// </summary>
        protected _IOTagItemBase[] _GetTags()
        {
            lock (this._TAGS_LOCK)
            {
                // A copy, so callers can iterate without holding the lock.
                return this.Tags.ToArray();
            }
        }

        /// <summary>
        /// Braritor 서버가 보낸 값 (tag.Update)
        /// </summary>
        protected abstract void _OnValueUpdated(_IOTagItemBase tag, string value);

        /// <summary>
        /// 연결 상태를 바꾸고 바뀌면 PropertyChanged("IsConnected")
        /// </summary>
        protected void _SetConnected(bool value)
        {
            // Only a real change logs and notifies, so repeated calls with the same value are
            // silent.
            if (this.IsConnected != value)
            {
                this.IsConnected = value;

                Logger.Trace.Message(string.Format("{0} - {1}", this.Information, value ? "Connected" : "Disconnected"));
                this.PropertyChanged?.Invoke(this, "IsConnected", value);
            }
        }

        /// <summary>
        /// DDE 에서 들어온 값
        /// </summary>
        protected void _OnReading(string name, byte[] data) => this.Reading?.Invoke(this, DateTime.Now, name, data);

        /// <summary>
        /// DDE 로 나가는 값
        /// </summary>
        protected void _OnWriting(string name, byte[] data) => this.Writing?.Invoke(this, DateTime.Now, name, data);

        /// <summary>
        /// 값 → CF_TEXT 데이타 (null 종료)
        /// </summary>
        protected static byte[] _ToData(string value) => Encoding.Default.GetBytes((value ?? "") + "\0");

        /// <summary>
        /// CF_TEXT 데이타 → 값
        /// </summary>
        protected static string _ToText(byte[] data) => Encoding.Default.GetString(data).TrimEnd('\0');

        #endregion

        #region 재정의

        public override string ToString() => this.Information;

        #endregion
    }
}
