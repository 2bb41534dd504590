namespace Braritor.Interface
{
    /// <summary>
    /// Ack stays at 240 (0xF0), the same value as Ack in the other code enums.
    /// </summary>
    public enum RefleshCodes : uint
    {
        /// <summary>
        /// Tag 목록 갱신 정보
        /// </summary>
        Tags = 1,
        /// <summary>
        /// 사용자 목록 갱신 정보
        /// </summary>
        Users = 2,
        /// <summary>
        /// 장비 목록 갱신 정보
        /// </summary>
        Devices = 3,
        /// <summary>
        /// Ack
        /// </summary>
        Ack = 240,
    }
}
