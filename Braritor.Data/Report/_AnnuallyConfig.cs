/*
 * Holds a yearly send-time setting. It adds a Day number to the inherited settings and writes them
 * out as an Annually XML element. Every change to Day goes through the base class's
 * _OnPropertyChanged.
 */
using System;
using System.Xml.Linq;
using Braritor.Util;

namespace Braritor.Data.Report
{
    /// <summary>
    /// 매년 동작
    /// </summary>
    public class _AnnuallyConfig : _MonthlyConfig
    {
        /////////////////////
        // Fields
        /////////////////////

        private int _Day;
        
        /////////////////////
        // Properties
        /////////////////////

        /// <summary>
        /// 해당 월의 시작 일
        /// </summary>
        public int Day
        {
            get { return _Day; }
            set
            {
                // Only an actual change raises the notification, so assigning the current value is
                // silent.
                if (_Day != value)
                {
                    _Day = value;
                    _OnPropertyChanged("Day", value);
                }
            }
        }

        /// <summary>
        /// 생성자
        /// </summary>
        public _AnnuallyConfig() :
            base()
        {
            // _Day starts at 0, so this assignment raises a Day change while the object is being
            // constructed.
            this.Day = 31;
        }
        /// <summary>
        /// 생성자 - 복사
        /// </summary>
        /// <param name="config">복사할 항목</param>
        public _AnnuallyConfig(_AnnuallyConfig config) :
            base(config)
        {
            if (config == null)
            {
                this.Day = 31;
                return;
            }

            this.Day = config.Day;
        }
        /// <summary>
        /// 생성자 - XElement 로 설정
        /// </summary>
        /// <param name="element">복사할 상세</param>
        public _AnnuallyConfig(XElement element) :
            base(element)
        {
            // Only the day attribute is read here; the rest of the element is handed to the base
            // constructor.
            this.Day = ElementParsor.Int32(element.Attribute("day"));
        }

        /// <summary>
        /// XML Element 로 Summary
        /// </summary>
        public override XElement SummaryToXml
        {
            get
            {
                // Hour and Minute are inherited; day is the attribute that the XElement
                // constructor reads back.
                return new XElement("Annually",
                            this._DefaultAttributes,
                            new XAttribute("day", Day),
                            new XAttribute("hour", Hour),
                            new XAttribute("minute", Minute)
                    );
            }
        }
    }
}
