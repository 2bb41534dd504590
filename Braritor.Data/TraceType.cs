namespace Braritor.Data
{
    /// <summary>
    /// 추적 정보 데이터 종류
    /// </summary>
    public enum TraceLogTypes : byte
    {
        /// <summary>
        /// 시스템
        /// </summary>
        System = 1,

        /// <summary>
        /// 이벤트
        /// </summary>
        Event = 2,

        /// <summary>
        /// 경보
        /// </summary>
        TagAlarm = 3
    }

    /// <summary>
    /// 추적 정보를 구분하기 위한 항목 구분자
    /// </summary>
    public enum TraceLogItemTypes : byte
    {
        /// <summary>
        /// None is zero, the value of an unset field. The high nibble groups the values: 0x1_ holds
        /// alarm levels, and 0x2_ holds events, with Caution 0x22 and Warning 0x23. OK, Ignore and
        /// Nock take 0x81, 0x82 and 0x83 implicitly after Release. Inserting a member after Release
        /// would renumber them.
        /// </summary>
        None = 0x00,

        /// <summary>
        /// 시스템
        /// </summary>
        System = 0x01,

        /// <summary>
        /// 태그 발생을 경보정보에 기록하기 위한 타입코드
        /// </summary>
        Alarm = 0x02,

        /// <summary>
        /// 온도 경보
        /// </summary>
        TempAlarm = 0x0A,

        /// <summary>
        /// 온도 복귀
        /// </summary>
        TempReturn = 0x0B,

        /// <summary>
        /// Digital 타입의 알람
        /// </summary>
        Digi = 0x10,

        /// <summary>
        /// 고고 알람 (High Higher Alarm)
        /// </summary>
        Higher = 0x11,

        /// <summary>
        /// 고 알람 (High Alarm)
        /// </summary>
        High = 0x12,

        /// <summary>
        /// 저 알람 (Low Alarm)
        /// </summary>
        Low = 0x13,

        /// <summary>
        /// 저저 알람 (Low Lower Alarm)
        /// </summary>
        Lower = 0x14,


        /// <summary>
        /// 이벤트
        /// </summary>
        Event = 0x21,

        /// <summary>
        /// 상승
        /// </summary>
        Caution = Event+1,

        /// <summary>
        /// 하강
        /// </summary>
        Warning = Event+2,


        /// <summary>
        /// 에러 타입코드
        /// </summary>
        Error = 0x60,


        /// <summary>
        /// 해제
        /// </summary>
        Release = 0x80,

        /// <summary>
        /// 정상
        /// </summary>
        OK,

        /// <summary>
        /// 무시
        /// </summary>
        Ignore,
        
        /// <summary>
        /// 재발송금지
        /// </summary>
        Nock,

        /// <summary>
        /// 비우기
        /// </summary>
        Clear = 0xFF
    }
}
