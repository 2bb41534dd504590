namespace Braritor.Interface
{
    /// <summary>
    /// AliveCodes
    /// </summary>
    public enum AliveCodes : uint
    {
        /// <summary>
        /// 핑
        /// </summary>
        Ping = 1,
        /// <summary>
        /// 퐁
        /// </summary>
        Pong = 2,
        /// <summary>
        /// 인증 요구
        /// </summary>
        Authentication = 3,
        /// <summary>
        /// 인증 응답
        /// </summary>
        Authentication2 = 4,
        /// <summary>
        /// 등록
        /// </summary>
        Registration = 5,
        /// <summary>
        /// Acknowlege
        /// </summary>
        Ack = 240,
        /// <summary>
        /// noackknowlege
        /// </summary>
        Nock = 241,
        /// <summary>
        /// 확인
        /// </summary>
        Ok = 242,
    }
}
