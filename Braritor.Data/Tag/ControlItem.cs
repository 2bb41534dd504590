using System;
using System.Data;
using System.Xml.Linq;
using Braritor.Util;

namespace Braritor.Data.Tag
{
    /// <summary>
    /// 제어, 태그 항목 임시 구현 클래스
    /// </summary>
    public class ControlItem : _ItemBase
    {
        #region 상수

        /// <summary>
        /// 기본 동기화 횟수
        /// </summary>
        public const int _DEFAULT_SYNC_TIME = 30;
        #endregion


        #region 속성, 임시 구현 필드

        /// <summary>
        /// 동기화 횟수
        /// </summary>
        public int SyncCount { get; protected set; }

        /// <summary>
        /// 동기화 횟수 확인하면서 체크한 횟수
        /// 
        /// 아처 흐름 제어를 위해
        /// 감시기에서는 이 변수를 직접 조정 하지 않아야 함
        /// </summary>
        public int SyncCheckedCount { get; protected set; }

        /// <summary>
        /// 마지막 값을 기록했는지 여부
        /// 
        /// 아처 흐름 제어를 위해
        /// 감시기에서는 이 변수를 직접 조정 하지 않아야 함
        /// </summary>
        public bool IsRecordedLastValue { get; protected set; }

        /// <summary>
        /// 동기화 대기율 관련 변수
        /// </summary>
        public bool IsSyncTimeover
        {
            // True once SyncCheckedCount drops below 1. From the default of 30, that happens after
            // 30 UpdateSyncCount calls.
            get { return SyncCheckedCount < 1; }
        }

        /// <summary>
        /// 데이터 형식
        /// </summary>
        public FormatTypes FormatType { get; protected set; }

        /// <summary>
        /// 경보 표시 형식
        /// </summary>
        protected TraceLogItemTypes AlarmFlagType { get; private set; }

        /// <summary>
        /// TAG -> Device 쓰기를 시도한 시각
        /// </summary>
        public DateTime LastWriteTime { get; protected set; }

        /// <summary>
        /// 값이 변경된 상태를 확인한 시각
        /// </summary>
        public DateTime LastChangedValue { get; protected set; }

        /// <summary>
        /// 경보 상태를 확인한 시각
        /// </summary>
        public DateTime LastCheckedAlarm { get; protected set; }
        #endregion


        #region 이벤트

        /// <summary>
        /// Value2 에 WriteToText() 처리를 연결 시키면
        /// PropertyChanged 이벤트에 의해
        /// 값이 변경 될 시 파일쓰기가 실행 되며
        /// 적분 실행 등 자료 흐름 처리에 있어서 오류 생성 됨
        /// 따라서 이 Event Handler 를 사용해 다음과 같이 처리 해야 함
        /// 
        /// -. 데이텀 클래스에서 데이터에 대한 파일 쓰기 처리
        ///              ValueChanged += ControlItem_WriteValue;
        ///
        /// -. 데이텀 클래스 int32 핸들러 처리 예시
        ///              private void ControlItem_WriteValue(ControlItem item)
        ///              {
        ///                  if (item.ItemType == TagItemTypes.Int32
        ///                      && item.ReferCode == code
        ///                      && item.Index == 1)
        ///                  {
        ///                      ((Int32ControlItem)item).Value2.WriteToText();
        ///                  }
        ///              }
        /// </summary>
        public event Action<ControlItem> WriteValue;
        public event Action<ControlItem> WriteLastValue;

        /// <summary>
        /// DB 참고, http://www.c-sharpcorner.com/UploadFile/dee2bc/raising-event-in-class-and-handling-event-in-another-class/
        /// </summary>
        public event Action<ControlItem> ValueChanged;
        #endregion


        #region 생성자

        /// <summary>
        /// 생성자, DataRow 를 입력받아 정보 추출
        /// </summary>
        /// <param name="row">Tag DataRow</param>
        protected ControlItem(DataRow row)
            : this(null, null)
        {
            // The private constructor has already set the sync and timing defaults. Each column
            // must match its Field<T> type exactly.
            Id = row.Field<int>("id");
            IsEnable = row.Field<bool>("is_enable");

            ReferType = row.Field<byte>("refer_type");
            ReferCode = row.Field<Guid>("refer_code");
            // Stored as int and cast to uint. In an unchecked context, -1 becomes 4294967295.
            Index = (uint)row.Field<int>("_index");

            ItemType = (TagItemTypes)row.Field<short>("type");
            IOType = (IOTypes)row.Field<byte>("io_type");
            RWType = (RWTypes)row.Field<byte>("rw_type");

            IsUseEcho = row.Field<bool>("echo_using");
            ControlLevel = row.Field<int>("group_number");

            LogIsUse = row.Field<bool>("log_is_use");
            LogInterval = row.Field<int>("log_interval");
            LogMinimum = row.Field<double>("log_minimum");

            InitIsUse = row.Field<bool>("init_is_use");
            InitUseLast = row.Field<bool>("init_use_last");
            InitValue = row.Field<string>("init_value");

            AlarmIsUse = row.Field<bool>("alarm_is_use");
            AlarmPriority = row.Field<short>("alarm_priority");
            AlarmInterval = row.Field<int>("alarm_interval");

            // These three columns must be non-null, since Trim is called on them.
            Name = row.Field<string>("name").Trim();
            Description = row.Field<string>("description").Trim();
            GroupName = row.Field<string>("group_name").Trim();

            ExternNumber = row.Field<byte>("extern_number");
            ExternIndex = (uint)row.Field<int>("extern_index");
        }

        /// <summary>
        /// 생성자, XElement 를 입력받아 정보 추출
        /// </summary>
        /// <param name="element">Tag XElement</param>
        protected ControlItem(XElement element)
            : this(null, element)
        {
        }

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="version">버전</param>
        /// <param name="element">Tag XElement</param>
        private ControlItem(string version, XElement element)
            : base(version, element)
        {
            // Both counters start full, so 30 UpdateSyncCount calls pass before a sync timeover.
            SyncCount = _DEFAULT_SYNC_TIME;
            SyncCheckedCount = _DEFAULT_SYNC_TIME;
            IsRecordedLastValue = false;

            FormatType = FormatTypes.Double;

            AlarmFlagType = TraceLogItemTypes.Release;

            LastWriteTime = DateTime.Now;
            // A fixed time far in the past, so the first LogInterval test in _CheckRecord passes
            // right away.
            LastChangedValue = new DateTime(1985, 5, 18, 1, 23, 43);
            // Set 30 s ahead, so the first alarm check waits 30 s plus AlarmInterval. For example,
            // with AlarmInterval 1000, the first check comes about 31 s after construction.
            LastCheckedAlarm = DateTime.Now.AddSeconds(_DEFAULT_SYNC_TIME);
        }

        /// <summary>
        /// 소멸자
        /// </summary>
        ~ControlItem()
        {
        }
        #endregion


        #region Event Handler

        /// <summary>
        /// 값의 변경에 대한 이벤트를 발생
        /// </summary>
        private void _OnValueChanged()
        {
            ValueChanged?.Invoke(this);
        }

        /// <summary>
        /// Data Logger 를 위한 이벤트 발생
        /// </summary>
        private void _OnDataLog()
        {
            // _CheckRecord resets LastChangedValue or sets IsRecordedLastValue, so it is read only
            // once per change.
            if (_CheckRecord)
            {
                __OnWriteValue();
                // The value write comes first, then the last-value write. Each is gated by its own
                // settings.
                __OnWriteLastValue();
            }
        }

        /// <summary>
        /// 경보 상태가 바뀐 경우 경보 통지
        /// </summary>
        private void _OnNotifyAlarm()
        {
            // Read once, because _CheckAlarm updates LastCheckedAlarm and AlarmFlagType.
            var result = _CheckAlarm;

            if (result != TraceLogItemTypes.None)
            {
                __OnNotifyAlarm(result);
            }
        }

        /// <summary>
        /// 파일 쓰기
        /// </summary>
        protected void __OnWriteValue()
        {
            // WriteValue fires only when logging is enabled.
            if (this.LogIsUse == true)
            {
                WriteValue?.Invoke(this);
            }
        }

        /// <summary>
        /// 마지막 상태 파일 쓰기
        /// </summary>
        protected void __OnWriteLastValue()
        {
            // The last value is written only when initial values are used and the last value is
            // kept.
            if (this.InitIsUse == true && this.InitUseLast == true)
            {
                WriteLastValue?.Invoke(this);
            }
        }

        /// <summary>
        /// 경보 Event 발생
        /// </summary>
        protected void __OnNotifyAlarm(TraceLogItemTypes type)
        {
            // The alarm time is taken when the notification is made, not when the value changed.
            _OnNotifyAlarmOverride(type, DateTime.Now);
        }
        #endregion


        #region 속성 도우미 메서드, private

        /// <summary>
        /// 경보 감시 간격이 지난 경우 경보 상태를 확인하여
        /// 상태가 바뀌었으면 새 상태, 아니면 None 반환
        /// </summary>
        private TraceLogItemTypes _CheckAlarm
        {
            get
            {
                try
                {
                    if (AlarmIsUse)
                    {
                        // AlarmInterval is in milliseconds.
                        var elapsed = (DateTime.Now - LastCheckedAlarm).TotalMilliseconds;

                        if (AlarmInterval < elapsed)
                        {
                            // The timer restarts whether or not the state changed, so the next
                            // check waits a full interval.
                            LastCheckedAlarm = DateTime.Now;

                            var checkedType = IsCheckedAlarm;

                            // Only transitions are reported. Since the state starts at Release, a
                            // first check that finds Release returns None.
                            if (AlarmFlagType != checkedType)
                            {
                                AlarmFlagType = checkedType;
                                return checkedType;
                            }
                        }
                    }

                    return TraceLogItemTypes.None;
                }
                catch (Exception ex)
                {
                    // Callers get a plain Exception whose message carries the original message.
                    throw new Exception("alarm check error - " + ex.Message);
                }
            }
        }

        /// <summary>
        /// 자료 기록 여부 확인
        /// </summary>
        private bool _CheckRecord
        {
            get
            {
                try
                {
                    if (IsMinimumChanged)
                    {
                        // A record needs both a minimum change and an elapsed LogInterval. For
                        // example, with LogInterval 60000, at most one record is made per minute.
                        if (LogInterval < (DateTime.Now - LastChangedValue).TotalMilliseconds)
                        {
                            LastChangedValue = DateTime.Now;
                            return true;
                        }
                    }

                    // When no record is made, the last value counts as recorded unless last-value
                    // keeping is on. If it is on, the flag is false, so UpdateSyncCount writes the
                    // last value on expiry.
                    SetRecordedLastValue(!InitIsUse || !InitUseLast);
                    return false;
                }
                catch (Exception ex)
                {
                    throw new Exception("record time check error - " + ex.Message);
                }
            }
        }
        #endregion


        #region 속성 도우미 메서드, protected

        /// <summary>
        /// 경보 여부 확인
        /// </summary>
        /// <returns></returns>
        protected virtual TraceLogItemTypes IsCheckedAlarm { get { throw new NotImplementedException(); } }

        /// <summary>
        /// 최소 변화량 이상 값이 변했는지
        /// </summary>
        protected virtual bool IsMinimumChanged { get { throw new NotImplementedException(); } }

        /// <summary>
        /// 값의 증가지 확인
        /// </summary>
        public virtual bool IsIncrease { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Value 를 object 형식으로 반환
        /// </summary>
        /// <returns></returns>
         public virtual object Value2Object { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Value 를 바이트 배열로 변환
        /// </summary>
        /// <returns></returns>
        public virtual byte[] Value2Bytes { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Value 를 문자열로 변환
        /// </summary>
        /// <returns></returns>
        public virtual string Value2String { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Value 를 실수로 변환
        /// </summary>
        /// <returns></returns>
        public virtual double Value2Double { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Value 를 unsigned long 으로 변환
        /// </summary>
        /// <returns></returns>
        public virtual ulong Value2Unsigned { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Value 를 signed long 으로 변환
        /// </summary>
        /// <returns></returns>
        public virtual long Value2Signed { get { throw new NotImplementedException(); } }
        #endregion


        #region 메서드, 도우미 메서드

        public void Dispose()
        {
        }

        /// <summary>
        /// 마지막 값 기록 여부 지정
        /// </summary>
        /// <param name="flag"></param>
        public void SetRecordedLastValue(bool flag)
        {
            IsRecordedLastValue = flag;
        }

        /// <summary>
        /// Synchronize 횟수 선정
        /// </summary>
        /// <param name="count">횟수</param>
        public void SetSynchronizeCount(int count)
        {
            SyncCount = count;
        }

        /// <summary>
        /// Synchronize 횟수, 확인횟수를 재 지정
        /// </summary>
        /// <param name="count"></param>
        public void ResetSyncCount(int? count)
        {
            // A null count restores the configured SyncCount.
            SyncCheckedCount = count ?? SyncCount;
        }

        /// <summary>
        /// Synchronize 확인횟수를 1 차감 했을 시
        /// 만료 된 경우 true, 만료 되지 않은 경우 false 반환
        /// </summary>
        /// <returns></returns>
        public bool UpdateSyncCount()
        {
            // The counter is decremented before the comparison, so a count of 1 expires on this
            // call. Later calls keep decrementing and keep returning true.
            if (--SyncCheckedCount < 1)
            {
                // The write repeats on each expired call while IsRecordedLastValue stays false.
                if (IsRecordedLastValue == false)
                {
                    __OnWriteLastValue();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 값이 변경된 경우 값 변경 통지, 자료 기록, 경보 확인 처리
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        protected override void _OnPropertyChangedOverride(string name, object value)
        {
            try
            {
                // The name is compared case-insensitively. Only "value" triggers processing.
                switch (name.ToLower())
                {
                    case "value":
                        {
                            // A disabled item raises no value event, writes no log and checks no
                            // alarm.
                            if (IsEnable == true)
                            {
                                // The order is subscribers, then data log, then alarm. An
                                // exception in any step skips the later steps and is not passed on
                                // to the setter.
                                _OnValueChanged();
                                _OnDataLog();
                                _OnNotifyAlarm();
                            }
                        }
                        break;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 마지막 값을 주장치에 덮어씀
        /// </summary>
        public virtual void Rollback()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 갱신 된 자료를 통지
        /// </summary>
        public virtual void OnValueChange(FormatTypes format, byte[] data)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 제어에서 자료가 들어 오는 경우
        /// </summary>
        public virtual void OnValueUpdate(FormatTypes format, byte[] data)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 경보 발생 시 override 연결 용
        /// </summary>
        protected virtual void _OnNotifyAlarmOverride(TraceLogItemTypes type, DateTime datetime)
        {
        }
        #endregion


        #region 정적 메서드

        /// <summary>
        /// 지정된 형식의 바이트 배열을 실수로 변환
        /// bool 은 0 이 아닌값
        /// </summary>
        /// <param name="format">변환 전 형식</param>
        /// <param name="data">바이트 배열</param>
        /// <returns>변환된 실수</returns>
        public static double Bytes2Double(FormatTypes format, byte[] data)
        {
            switch (format)
            {
                // data must hold enough bytes from index 0: 1, 2, 4 or 8, depending on the format.
                // BitConverter reads them in the machine's byte order.
                case FormatTypes.Int8: return (sbyte)data[0];
                case FormatTypes.Int16: return BitConverter.ToInt16(data, 0);
                case FormatTypes.Int32: return BitConverter.ToInt32(data, 0);
                // Int64 and UInt64 values above 2^53 lose precision as a double.
                case FormatTypes.Int64: return BitConverter.ToInt64(data, 0);
                case FormatTypes.UInt8: return data[0];
                case FormatTypes.UInt16: return BitConverter.ToUInt16(data, 0);
                case FormatTypes.UInt32: return BitConverter.ToUInt32(data, 0);
                case FormatTypes.UInt64: return BitConverter.ToUInt64(data, 0);
                case FormatTypes.Float: return BitConverter.ToSingle(data, 0);
                case FormatTypes.Double: return BitConverter.ToDouble(data, 0);
                // The raw byte is returned, so a value of 2 gives 2.0, not 1.0. Any non-zero value
                // means true.
                case FormatTypes.Boolean: return data[0];
            }

            // Any format not listed above returns NaN.
            return double.NaN;
        }
        #endregion
    }
}
