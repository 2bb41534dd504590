namespace Braritor.Interface
{
    /// <summary>
    /// AliveResultTypes
    /// </summary>
    public enum AliveResultTypes : byte
    {
        /// <summary>
        /// 종료
        /// </summary>
        None = 0,
        /// <summary>
        /// 없는 사용자
        /// </summary>
        NoClient = 2,
        /// <summary>
        /// 인증키 불일치
        /// </summary>
        NoKey,
        /// <summary>
        /// 보안 데이터 불일치
        /// </summary>
        NoMatch,
        /// <summary>
        /// 등록 실패
        /// </summary>
        RegistrationFail,
        /// <summary>
        /// 실패
        /// </summary>
        Error = 6,
    }
}
