namespace Braritor.Util
{
    /// <summary>
    /// 반복 형식
    /// </summary>
    public enum RepeatTypes
    {
        /// <summary>
        /// 사용 안함
        /// </summary>
        NotUse = 0,
        /// <summary>
        /// 매주
        /// </summary>
        Weekly,
        /// <summary>
        /// 매시
        /// </summary>
        Hour,
        /// <summary>
        /// 매일
        /// </summary>
        Daily,
        /// <summary>
        /// 매월
        /// </summary>
        Monthly,
        /// <summary>
        /// 매년
        /// </summary>
        Annually,
        /// <summary>
        /// 기준 시간
        /// </summary>
        BaseTime,
        /// <summary>
        /// 10분
        /// </summary>
        TenMinute,
    }
}
