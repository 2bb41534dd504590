using System;

namespace Braritor.Data
{
    /// <summary>
    /// 공장 태그 로그를 관리하는 클래스
    /// </summary>
    public class _TraceLogBase
    {
        /// <summary>
        /// 밀리초당 틱의 길이
        /// </summary>
        public static readonly int TICK_TO_MILLI = 10000;

        /// <summary>
        /// 틱당 밀리초의 길이
        /// </summary>
        public static readonly double TICK_FROM_MILLI = 0.0001;

        /// <summary>
        /// 1970년 1월 1일 기원일
        /// </summary>
        public static readonly DateTime DATE_OFFSET = new DateTime(1970, 1, 1, 0, 0, 0);

        /// <summary>
        /// 1970년 1월 1일 기원일 틱 값
        /// </summary>
        public static readonly double DATE_OFFSET_TICKS = _TraceLogBase.DATE_OFFSET.Ticks;

        /// <summary>
        /// 트레이스 로그 타입
        /// </summary>
        public TraceLogTypes TraceType { get; private set; }

        /// <summary>
        /// 고유 식별자
        /// </summary>
        public Guid UniqueId { get; private set; }

        /// <summary>
        /// 일시
        /// </summary>
        public DateTime DateTime { get; private set; }

        /// <summary>
        /// 그룹 이름
        /// </summary>
        public string GroupName { get; private set; }

        /// <summary>
        /// 이름
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 레이블 텍스트
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// 주석
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// 레코드 클래스를 인스턴스화합니다.
        /// </summary>
        protected _TraceLogBase(TraceLogTypes traceType, _TraceLogBase item)
            : this(traceType)
        {
            // With a source item, its UniqueId replaces the new one, so the copy shares the
            // source's identity. With null, the fresh identifier and a default DateTime remain.
            if (item != null)
            {
                _SetUniqueId(item.UniqueId);
                // Rebuilding from Ticks drops the source DateTimeKind, so the copy is always
                // Unspecified.
                _SetDateTime(item.DateTime.Ticks);
                _SetGroupName(item.GroupName);
                _SetName(item.Name);
                _SetLabel(item.Label);
                _SetDescription(item.Description);
            }
        }

        /// <summary>
        /// 레코드 클래스를 인스턴스화합니다.
        /// </summary>
        protected _TraceLogBase(TraceLogTypes traceType)
            : this()
        {
            TraceType = traceType;
        }

        /// <summary>
        /// Every constructor path passes here, so UniqueId is assigned before any copy overrides
        /// it.
        /// </summary>
        private _TraceLogBase()
        {
            _SetUniqueId(Guid.NewGuid());
        }

        protected void _SetUniqueId(Guid uniqueId)
        {
            UniqueId = uniqueId;
        }

        /// <summary>
        /// Ticks are 100-nanosecond units counted from year 1. For example, 10000 ticks is 1 ms,
        /// matching TICK_TO_MILLI.
        /// </summary>
        protected void _SetDateTime(long ticks)
        {
            DateTime = new DateTime(ticks);
        }

        protected void _SetGroupName(string name)
        {
            GroupName = name;
        }

        protected void _SetName(string name)
        {
            Name = name;
        }

        protected void _SetLabel(string label)
        {
            Label = label;
        }

        protected void _SetDescription(string description)
        {
            Description = description;
        }
    }
}
