using System;
using System.Data;

namespace Braritor.IO.Base.Database
{
    /// <summary>
    /// Item 꼭지점을 정의합니다.
    /// </summary>
    public interface IIOMap
    {
        #region 메서드 (3)

        // 공용 메서드 (2)

        /// <summary>
        /// Item 목록 요청
        /// </summary>
        DataTable GetItems(Guid ioCode);
        /// <summary>
        /// Item 목록 요청
        /// </summary>
        DataTable GetTags(Guid ioCode);
        /// <summary>
        /// 오류 메시지
        /// </summary>
        string ErrorMessage { get; }

        #endregion
    }

}
