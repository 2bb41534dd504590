/*
 * Models one day's schedule as 24 HourData slots, plus exclusion flags for holidays, Sundays and
 * Saturdays, a control flag and a stored minute total. Instances come either from a copy
 * constructor, which deep-copies every hour, or from an XML constructor that runs _Set and
 * _SetVer1 to read the attributes and the Hour children by position. SummaryToXml writes the same
 * attribute names and one Hour child per slot, so its output has the shape _SetVer1 reads. Every
 * setter reports changes through _OnPropertyChanged, which raises PropertyChanged and then calls
 * the virtual override hook.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Braritor.Util;

namespace Braritor.Data.Schedule
{
    /// <summary>
    /// Each of the 24 Hours slots stands for one hour of the day, indexed 0 to 23.
    /// </summary>
    public class DateData : INotifyPropertyChanged
    {
        /////////////////////
        // Constant
        /////////////////////

        public const int MAX_COUNT = 24;

        /////////////////////
        // Fields
        /////////////////////

        private bool _ExceptHoliday;
        private bool _ExceptSunday;
        private bool _ExceptSaturday;
        private bool _IsControlBlock;
        private int _TotalMinute;
        /// <summary>
        /// Created on first access to Hours, then filled slot by slot by the constructors.
        /// </summary>
        private HourData[] _Hours;

        /////////////////////
        // Events
        /////////////////////

        /// <summary>
        /// PropertyChanged Event Handler 선언.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /////////////////////
        // Properties
        /////////////////////

        /// <summary>
        /// 제외 대상 - 공휴일
        /// </summary>
        public bool ExceptHoliday
        {
            get { return _ExceptHoliday; }
            set
            {
                // As in every setter here, assigning an equal value raises no event.
                if (_ExceptHoliday != value)
                {
                    _ExceptHoliday = value;
                    _OnPropertyChanged("ExceptHoliday", value);
                }
            }
        }
        /// <summary>
        /// 제외 대상 - 일요일
        /// </summary>
        public bool ExceptSunday
        {
            get { return _ExceptSunday; }
            set
            {
                if (_ExceptSunday != value)
                {
                    _ExceptSunday = value;
                    _OnPropertyChanged("ExceptSunday", value);
                }
            }
        }
        /// <summary>
        /// 제외 대상 - 토요일
        /// </summary>
        public bool ExceptSaturday
        {
            get { return _ExceptSaturday; }
            set
            {
                if (_ExceptSaturday != value)
                {
                    _ExceptSaturday = value;
                    _OnPropertyChanged("ExceptSaturday", value);
                }
            }
        }
        /// <summary>
        /// 연동 제어 여부
        /// </summary>
        public bool IsControlBlock
        {
            get { return _IsControlBlock; }
            set
            {
                if (_IsControlBlock != value)
                {
                    _IsControlBlock = value;
                    _OnPropertyChanged("IsControlBlock", value);
                }
            }
        }
        /// <summary>
        /// 범위 내 모든 시간 합계
        /// </summary>
        public int TotalMinute
        {
            // TotalMinute is stored as given; nothing in this class derives it from Hours or their
            // minutes, so it reflects whatever was copied, parsed or assigned.
            get { return _TotalMinute; }
            set
            {
                if (_TotalMinute != value)
                {
                    _TotalMinute = value;
                    _OnPropertyChanged("TotalMinute", value);
                }
            }
        }
        /// <summary>
        /// 특정 시간 범위의 상태
        /// </summary>
        internal HourData this[int hour]
        {
            // Only indexes 0 to 23 are valid; any other hour throws IndexOutOfRangeException from
            // the array.
            get { return Hours[hour]; }
        }
        /// <summary>
        /// 범위 내 시간별 상태
        /// </summary>
        public HourData[] Hours
        {
            get
            {
                // Lazy creation makes Hours non-null for every caller, but the array's slots stay
                // null until a constructor assigns them.
                if (_Hours == null)
                {
                    _Hours = new HourData[MAX_COUNT];
                }
                return _Hours;
            }
        }
        /// <summary>
        /// XML 로 변환
        /// </summary>
        public XElement SummaryToXml
        {
            get
            {
                // Writes one Hour child per slot in index order, so a child's position carries its
                // hour: the tenth Hour child is slot 9.
                return new XElement("Data",
                            new XAttribute("except-holiday", ExceptHoliday),
                            new XAttribute("except-sunday", ExceptSunday),
                            new XAttribute("except-saturday", ExceptSaturday),
                            new XAttribute("is-control-block", IsControlBlock),
                            new XAttribute("total-minute", TotalMinute),
                            Hours.Select((h) => h.SummaryToXml)
                    );
            }
        }
        /// <summary>
        /// 생성자 - 복사
        /// </summary>
        /// <param name="item">복사할 대상</param>
        public DateData(DateData item) : this()
        {
            // Copies the flags, then builds a new HourData for each slot, so later edits to this
            // copy's hours leave the source untouched.
            if (item != null)
            {
                this.ExceptHoliday = item.ExceptHoliday;
                this.ExceptSunday = item.ExceptSunday;
                this.ExceptSaturday = item.ExceptSaturday;
                this.IsControlBlock = item.IsControlBlock;
                this.TotalMinute = item.TotalMinute;

                for(int h = 0; h<MAX_COUNT; h++)
                {
                    this.Hours[h] = new HourData(item.Hours[h]);
                }
            }
            else
            {
                // With no source, each slot gets an HourData built from null, which has 60 false
                // minutes, IsEnable false and Value 0.
                for (int h = 0; h < MAX_COUNT; h++)
                {
                    this.Hours[h] = new HourData(null);
                }
            }
        }
        /// <summary>
        /// 생성자 - Xml 로 부터 복원
        /// </summary>
        /// <param name="element">복원 할 XElement</param>
        public DateData(string version, XElement element) :
            this()
        {
            // version is not examined in this class; it is only passed on to each HourData.
            _Set(version, element);
        }
        /// <summary>
        /// Private 생성자 - 생성 작업
        /// </summary>
        private DateData()
        {
            // Do nothings
        }
        /// <summary>
        /// 데이터 설정 - 버전 1
        /// </summary>
        /// <param name="version">버전</param>
        /// <param name="element">설정 할 XElement</param>
        private void _SetVer1(string version, XElement element)
        {
            // One try covers all the attribute reads, so an exception stops the remaining
            // assignments and those properties keep their defaults. ExceptSunday and
            // ExceptSaturday are read after the hours, so they are skipped if anything before them
            // throws.
            try
            {
                this.ExceptHoliday = ElementParsor.Boolean(element.Attribute("except-holiday"));
                this.IsControlBlock = ElementParsor.Boolean(element.Attribute("is-control-block"));
                this.TotalMinute = ElementParsor.Int32(element.Attribute("total-minute"));

                // Hour children are matched by position, not by any attribute. With only 20 Hour
                // children, ElementAtOrDefault returns null for slots 20 to 23, and HourData then
                // leaves those slots with IsEnable false and Value 0.
                var hours = element.Elements("Hour");
                for(int h = 0; h < MAX_COUNT; h++)
                {
                    // The per-slot try lets the remaining hours load when one HourData constructor
                    // throws.
                    try
                    {
                        this.Hours[h] = new HourData(version, hours.ElementAtOrDefault(h));
                    }
                    catch (Exception)
                    { }
                }

                this.ExceptSunday = ElementParsor.Boolean(element.Attribute("except-sunday"));
                this.ExceptSaturday = ElementParsor.Boolean(element.Attribute("except-saturday"));
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// 데이터 설정
        /// </summary>
        /// <param name="version">버전</param>
        /// <param name="element">설정 할 XElement</param>
        private void _Set(string version, XElement element)
        {
            try
            {
                // A null element yields the same 24 default hours as copying from null, with all
                // flags false and TotalMinute 0.
                if (element != null)
                {
                    _SetVer1(version, element);
                }
                else
                {
                    for (int h = 0; h < MAX_COUNT; h++)
                    {
                        this.Hours[h] = new HourData(null);
                    }
                }
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// 내부 PropertyChanged 이벤트 발생 Method.
        /// </summary>
        /// <param name="name">변경 된 Property 명</param>
        protected void _OnPropertyChanged(string name, object value)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
            // The override hook runs after subscribers are notified, whether or not any handler is
            // attached.
            _OnPropertyChangedOverride(name, value);
        }

        /// <summary>
        /// 하위 클래스 재정의 함수
        /// </summary>
        /// <param name="name">변경 된 Property 명</param>
        protected virtual void _OnPropertyChangedOverride(string name, object value)
        {
            // Do nothings
        }
    }
}
