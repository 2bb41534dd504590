using System.Collections.Generic;
using System.Xml.Linq;

namespace Braritor.Data.Schedule
{
    /// <summary>
    /// 스케쥴 기본 클래스 - 동작 항목 목록
    /// </summary>
    public partial class _ItemBase
    {
        /// <summary>
        /// 동작 항목 목록 갱신 - 각 항목을 복사
        /// </summary>
        /// <param name="item">갱신 대상</param>
        private void _UpdateWorkSets(_ItemBase item)
        {
            // Each work is copied so the two sets share no items. Items are appended without
            // clearing, and item must not be null.
            foreach (var work in item)
            {
                this.Add(new _WorkItemBase(work));
            }
        }
        /// <summary>
        /// 동작 항목 목록 설정 - "Item" Element 당 하나의 항목
        /// </summary>
        /// <param name="version">버전</param>
        /// <param name="elements">설정 할 "Item" Element 목록</param>
        private void _SetWorkSets(string version, IEnumerable<XElement> elements)
        {
            // One work per element, appended in document order after any existing items.
            foreach (var element in elements)
            {
                this.Add(new _WorkItemBase(version, element));
            }
        }
    }
}
