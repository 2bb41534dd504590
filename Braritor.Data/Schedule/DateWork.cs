using System.Xml.Linq;

namespace Braritor.Data.Schedule
{
    /// <summary>
    /// 일자별 시간 정보를 가지는 스케쥴 동작 정보
    /// </summary>
    public class DateWork : _WorkBase
    {
        /////////////////////
        // Fields
        /////////////////////

        private DateData _Data;

        /////////////////////
        // Properties
        /////////////////////

        /// <summary>
        /// 일자별 시간 정보
        /// </summary>
        public DateData Data
        {
            get { return _Data; }
            set
            {
                // This is a reference comparison: assigning a different instance with equal
                // contents still raises the change.
                if (_Data != value)
                {
                    _Data = value;
                    _OnPropertyChanged("Data", value);
                }
            }
        }

        /////////////////////
        // Constructor
        /////////////////////

        /// <summary>
        /// 생성자 - 복사
        /// </summary>
        /// <param name="item">복사할 대상</param>
        public DateWork(_WorkBase item) :
            base(item)
        {
            // When the source is null or not a DateWork, `as` yields null and DateData builds 24
            // default hours. Data is therefore never null after this constructor.
            this.Data = new DateData((item as DateWork)?.Data);
        }
        /// <summary>
        /// 생성자 - Xml 로 부터 복원
        /// </summary>
        /// <param name="version">버전</param>
        /// <param name="element">복원 할 XElement</param>
        public DateWork(string version, XElement element) :
            base(version, element)
        {
            var data = element?.Element("Data");
            // A missing "Data" child or a null element also gives default data rather than null.
            this.Data = (data != null) ? new DateData(version, data) : new DateData((DateData)null);
        }

        /// <summary>
        /// Xml 의 Element 로 변환
        /// </summary>
        /// <returns>XmlElement 로 변환 된 데이터</returns>
        public override XElement SummaryToXml
        {
            get
            {
                // When Data is null, no "Data" child is written, and reading it back yields
                // default data.
                return new XElement(ELEMENT_NAME,
                            _SummaryToXmlAttributes,
                            Data?.SummaryToXml
                    );
            }
        }
    }
}
