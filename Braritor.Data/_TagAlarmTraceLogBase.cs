using System;

namespace Braritor.Data
{
    /// <summary>
    /// 태그 알람 로그 기본 클래스
    /// </summary>
    public class _TagAlarmTraceLogBase : _TraceLogBase
    {
        /// <summary>
        /// 발전소 식별용 코드
        /// </summary>
        public Guid PlantCode { get; private set; }

        /// <summary>
        /// 알람 참조 타입
        /// </summary>
        public byte ReferType { get; private set; }

        /// <summary>
        /// 알람을 발생시킨 개체의 코드
        /// </summary>
        public Guid ReferCode { get; private set; }

        /// <summary>
        /// 알람을 발생시킨 개체의 인덱스
        /// </summary>
        public uint ReferIndex { get; private set; }

        /// <summary>
        /// 아이템 자료형
        /// </summary>
        public FormatTypes ValueType { get; private set; }

        /// <summary>
        /// 현재 값
        /// </summary>
        public string CurrentValue { get; private set; }

        /// <summary>
        /// 비교 값
        /// </summary>
        public string CheckValue { get; private set; }

        /// <summary>
        /// 우선순위
        /// </summary>
        public short Priority { get; private set; } //0:긴급, 1:높음, 2:중간, 3:낮음

        /// <summary>
        /// 항목 구분
        /// </summary>
        public TraceLogItemTypes ItemType { get; private set; }

        /// <summary>
        /// 옵션 데이터
        /// </summary>
        public string OptionData { get; private set; }

        /// <summary>
        /// 레코드 클래스를 인스턴스화합니다.
        /// </summary>
        protected _TagAlarmTraceLogBase()
            : base(TraceLogTypes.TagAlarm) { }

        /// <summary>
        /// 레코드 클래스를 인스턴스화합니다.
        /// </summary>
        public _TagAlarmTraceLogBase(_TagAlarmTraceLogBase item)
            : base(TraceLogTypes.TagAlarm, item)
        {
            // A null source leaves every field at its default. The base constructor receives the
            // same item.
            if (item != null)
            {
                PlantCode = item.PlantCode;
                ReferType = item.ReferType;
                ReferCode = item.ReferCode;
                ReferIndex = item.ReferIndex;
                ValueType = item.ValueType;
                CurrentValue = item.CurrentValue;
                CheckValue = item.CheckValue;
                Priority = item.Priority;
                ItemType = item.ItemType;
                OptionData = item.OptionData;
            }
        }

        /// <summary>
        /// These setters let derived classes fill the private-set properties while parsing the
        /// binary form in _TagAlarmData.
        /// </summary>
        protected void _SetPlantCode(Guid code)
        {
            PlantCode = code;
        }

        protected void _SetReferType(byte type)
        {
            ReferType = type;
        }

        protected void _SetReferCode(Guid code)
        {
            ReferCode = code;
        }

        protected void _SetReferIndex(uint index)
        {
            ReferIndex = index;
        }

        protected void _SetValueType(FormatTypes valueType)
        {
            // ValueType describes the value strings. It is separate from the RecordingType that
            // selects the body layout.
            ValueType = valueType;
        }

        protected void _SetCurrentValue(string value)
        {
            CurrentValue = value;
        }

        protected void _SetCheckValue(string value)
        {
            CheckValue = value;
        }

        protected void _SetPriority(short value)
        {
            Priority = value;
        }

        protected void _SetItemType(TraceLogItemTypes itemType)
        {
            ItemType = itemType;
        }

        protected void _SetOptionData(string option)
        {
            OptionData = option;
        }
    }
}
