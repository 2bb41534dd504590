namespace Braritor.Data.Accumulate
{
    /// <summary>
    /// 누적 기록기 종류
    /// </summary>
    public enum AccumulateTypes : ushort
    {
        /// <summary>
        /// Zero is what an unset field of this type holds, so an accumulator kind that was never
        /// assigned reads as Unknown, not as Addition.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 가산 누적
        /// </summary>
        Addition=1,

        /// <summary>
        /// 펄스 누적
        /// </summary>
        Pulse=2,

        /// <summary>
        /// 지속 시간 누적
        /// </summary>
        Duration=3
    }

    /// <summary>
    /// 누적연산기 재시작
    /// </summary>
    public enum ResetTypes : byte
    {
        /// <summary>
        /// 사용하지 않음(무한 카운트)
        /// </summary>
        NotUse = 0,

        /// <summary>
        /// 연간 누적
        /// </summary>
        Annually = 1,

        /// <summary>
        /// 월간 누적
        /// </summary>
        Monthly = 2,

        /// <summary>
        /// 일별 누적
        /// </summary>
        Daily = 3,

        /// <summary>
        /// 시간 별 누적
        /// </summary>
        Hours = 4,

        /// <summary>
        /// 주간 누적
        /// </summary>
        Weekly = 5
    }
}
