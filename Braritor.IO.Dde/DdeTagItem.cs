using System.Data;
using Braritor.IO.Base;

namespace Braritor.IO.Dde
{
    /// <summary>
    /// DDE 입출력 태그 항목
    /// </summary>
    public class DdeTagItem : _IOTagItemBase
    {
        #region 생성자

        /// <summary>
        /// One instance is built per row of tag data for this item's Code.
        /// </summary>
        public DdeTagItem(DataRow row)
            : base(row)
        {
        }

        #endregion

        #region 메서드

        /// <summary>
        /// DDE 에서 들어온 값으로 태그를 변경합니다 (값이 바뀌면 ValueChanged)
        /// </summary>
        internal void Change(string value) => this._Changed(value);

        #endregion
    }
}
