namespace Braritor.Interface
{
    /// <summary>
    /// 결과 코드
    /// </summary>
    public enum ErrorCodes : byte
    {
        /// <summary>
        /// 성공
        /// </summary>
        Success = 0,
        /// <summary>
        /// 없는 INDEX
        /// </summary>
        NotExistIndex,
        /// <summary>
        /// 없는 NAME
        /// </summary>
        NotExistName,
        /// <summary>
        /// 지원되지 않은 포멧
        /// </summary>
        NotSupportedFormat,
        /// <summary>
        /// 사용하지 않음
        /// </summary>
        NotUse,
        /// <summary>
        /// 값이 없음
        /// </summary>
        EmptyData,
        /// <summary>
        /// NAME이 이미 있음
        /// </summary>
        ExistName,
        /// <summary>
        /// 메시지 길이 오류
        /// </summary>
        MessageLength,
        /// <summary>
        /// 알수 없는 오류
        /// </summary>
        Error = 0xE0,
    }
}
