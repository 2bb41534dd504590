// Stand-in for NDde (the .NET API of Windows DDE, DDEML), which is not served here:
// the exception its client throws when the server does not process a transaction.
using System;

namespace NDde
{
    /// <summary>
    /// DDE 트랜잭션 실패 (대체 구현)
    /// </summary>
    public class DdeException : Exception
    {
        public DdeException(string message)
            : base(message)
        {
        }
    }
}
