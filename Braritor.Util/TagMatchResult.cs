namespace Braritor.Util
{
    /// <summary>
    /// 태그 매치 결과
    /// </summary>
    public enum TagMatchResult
    {
        /// <summary>
        /// 정상
        /// </summary>
        Correct = 0,
        /// <summary>
        /// 오류
        /// </summary>
        Error,
        /// <summary>
        /// 잘못된 파라미터
        /// </summary>
        InvalidParameter,
        /// <summary>
        /// 파라미터 없음
        /// </summary>
        NoHasParameter,
        /// <summary>
        /// 잘못된 메서드 이름
        /// </summary>
        InvalidMethodName,
    }
}
