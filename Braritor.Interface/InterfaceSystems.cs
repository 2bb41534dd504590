namespace Braritor.Interface
{
    /// <summary>
    /// OHS 시스템들을 기술한다.
    /// </summary>
    public enum InterfaceSystems : byte
    {
        /// <summary>
        /// Broadcast
        /// </summary>
        Broadcast = 251,
    }
}
