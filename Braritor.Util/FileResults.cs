namespace Braritor.Util
{
    /// <summary>
    /// 파일 처리 결과
    /// </summary>
    public enum FileResults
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
        /// 오류
        /// </summary>
        Error,
        /// <summary>
        /// 예외
        /// </summary>
        Exception,
        /// <summary>
        /// 이미 있음
        /// </summary>
        IsExists,
        /// <summary>
        /// 변경 없음
        /// </summary>
        NotModify,
        /// <summary>
        /// 덮어씀
        /// </summary>
        Overwrite,
        /// <summary>
        /// 폴더 없음
        /// </summary>
        FolderNotExists,
    }
}
