namespace Braritor.Interface
{
    /// <summary>
    /// ConnectionTypes
    /// </summary>
    public enum ConnectionTypes : byte
    {
        /// <summary>
        /// 알 수 없음
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 소켓
        /// </summary>
        WinSocket = 1,
    }
}
