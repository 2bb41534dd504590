using System.Xml.Linq;

namespace Braritor.Data.Schedule
{
    /// <summary>
    /// WorkItem 의 기본 클래스 - 동작 정보
    /// </summary>
    public partial class _WorkItemBase
    {
        /// <summary>
        /// 동작 정보 갱신 - 복사
        /// </summary>
        /// <param name="item">갱신 대상</param>
        private void _UpdateWork(_WorkItemBase item)
        {
            // The copy is always built as a DateWork. A work of any other type keeps only its base
            // data and gets default date data.
            this.Work = (item.Work != null) ? new DateWork(item.Work) : null;
        }
        /// <summary>
        /// 동작 정보 설정 - "Work" Element 가 없으면 null 유지
        /// </summary>
        /// <param name="version">버전</param>
        /// <param name="element">설정 할 "Work" Element</param>
        private void _SetWork(string version, XElement element)
        {
            // Without a "Work" element, Work keeps its current value.
            if (element != null)
            {
                this.Work = new DateWork(version, element);
            }
        }
    }
}
