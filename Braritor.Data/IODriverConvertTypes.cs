namespace Braritor.Data
{
    /// <summary>
    /// 드라이버 입출력 변환 형식
    /// </summary>
    public enum IODriverConvertTypes : byte
    {
        /// <summary>
        /// 1:1변환 - 값 그대로
        /// </summary>
        Type01 = 0x11,

        /// <summary>
        /// 1:0변환 - 값 생성만
        /// </summary>
        Type02 = 0x12,

        /// <summary>
        /// 1:1변환 - 값-1 처리
        /// </summary>
        Type11 = 0x21,

        /// <summary>
        /// 1:0변환 - 값-1 생성만
        /// </summary>
        Type12 = 0x22,

    };
}
