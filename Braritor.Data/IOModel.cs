using System.Runtime.InteropServices;

namespace Braritor.Data
{
    /// <summary>
    /// 기기 입출력 드라이버 종류
    /// </summary>
    public enum IODriverTypes : int
    {
        None = 0,
        Serial = 1,
        Tcp = 2,
        Udp = 3,
        DdeServer = 4,
        DdeClient = 5
    }

    /// <summary>
    /// 입출력 종류
    /// </summary>
    public enum IOTypes : byte
    {
        Unknown = 0,
        In = 1,
        Out = 2,
        /// <summary>
        /// InOut is 3, the bitwise union of In (1) and Out (2).
        /// </summary>
        InOut = 3,
        Local = 4,
        Indirect = 5
    }

    /// <summary>
    /// 읽기 / 쓰기 종류
    /// </summary>
    public enum RWTypes : byte
    {
        Unknown = 0,
        Read = 1,
        Write = 2,
        /// <summary>
        /// Likewise ReadWrite is Read | Write, that is 1 | 2.
        /// </summary>
        ReadWrite = 3
    }
}
