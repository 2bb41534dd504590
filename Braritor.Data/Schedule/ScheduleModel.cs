namespace Braritor.Data.Schedule
{
    /// <summary>
    /// 특수일정 캘린더 종류
    /// </summary>
    public enum CalendarTypes : byte
    {
        None = 0,

        /// <summary>
        /// 공휴일 캘린더
        /// </summary>
        Holiday = 0x01
    }

    /// <summary>
    /// 스케쥴 문제 종류
    /// </summary>
    public enum ScheduleWorkTypes : byte
    {
        None = 0,

        Daily = 0x01,
        Monthly = 0x02,
        Annually = 0x03,
        /// <summary>
        /// There is no 0x04, because Weekly is 0x05. The values are not contiguous, so they cannot
        /// be walked by incrementing.
        /// </summary>
        Weekly = 0x05,

        /// <summary>
        /// 기간
        /// </summary>
        Period = 0x10,
    }

    /// <summary>
    /// 반복 주기
    /// </summary>
    public enum RepeatTypes : byte
    {
        /// <summary>
        /// 기간 지정(한번만)
        /// </summary>
        None = 0,

        /// <summary>
        /// 주기 : 연
        /// </summary>
        Year = 1,

        /// <summary>
        /// 주기 : 월
        /// </summary>
        Month = 2,

        /// <summary>
        /// 주기 : 일
        /// </summary>
        Day = 3,

        /// <summary>
        /// 한번만
        /// </summary>
        OneTime = 4,

        /// <summary>
        /// 만료
        /// </summary>
        Expiry = 5,

        /// <summary>
        /// 카운트
        /// </summary>
        Count = 6,

        /// <summary>
        /// Each Luni value is 0x10 plus the matching value above: LuniYear 0x11 from Year 1,
        /// LuniMonth 0x12 from Month 2, and LuniDay 0x13 from Day 3.
        /// </summary>
        LuniYear = 0x11,
        LuniMonth = 0x12,
        LuniDay = 0x13
    }
}
