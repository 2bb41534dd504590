namespace Braritor.Util
{
    /// <summary>
    /// 폴더 처리 결과
    /// </summary>
    public enum FolderResults
    {
        /// <summary>
        /// 성공
        /// </summary>
        Success = 0,
        /// <summary>
        /// 실패
        /// </summary>
        Failure,
        /// <summary>
        /// 예외
        /// </summary>
        Exception,
        /// <summary>
        /// 이미 있음
        /// </summary>
        IsExists,
        /// <summary>
        /// 없음
        /// </summary>
        IsNotExists,
        /// <summary>
        /// 변경 없음
        /// </summary>
        NotModify,
        /// <summary>
        /// 개수 초과
        /// </summary>
        OverCount,
    }
}
