using System;
using System.ComponentModel;
using System.Xml.Linq;
using Braritor.Util;

namespace Braritor.Data.Schedule
{
    /// <summary>
    /// Holds one enable flag, one value and MAX_COUNT (60) per-minute flags.
    /// </summary>
    public class HourData : INotifyPropertyChanged
    {
        /////////////////////
        // Constant
        /////////////////////

        public const int MAX_COUNT = 60;

        /////////////////////
        // Fields
        /////////////////////

        private bool[] _Minutes;
        private bool _IsEnable;
        private double _Value;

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
        /// 설정 상태
        /// </summary>
        public bool[] Minutes
        {
            get
            {
                // The array is created lazily, so Minutes never returns null and always has 60
                // entries. Writing an entry raises no PropertyChanged.
                if (_Minutes == null)
                {
                    _Minutes = new bool[MAX_COUNT];
                }
                return _Minutes;
            }
        }
        /// <summary>
        /// 활성화
        /// </summary>
        public bool IsEnable
        {
            get { return _IsEnable; }
            set
            {
                if (_IsEnable != value)
                {
                    _IsEnable = value;
                    _OnPropertyChanged("IsEnable", value);
                }
            }
        }
        /// <summary>
        /// 값
        /// </summary>
        public double Value
        {
            get { return _Value; }
            set
            {
                // The comparison is on a double. Because NaN != NaN is true, assigning NaN again
                // raises the event every time.
                if(_Value != value)
                {
                    _Value = value;
                    _OnPropertyChanged("Value", value);
                }
            }
        }
        /// <summary>
        /// XML 로 변환
        /// </summary>
        public XElement SummaryToXml
        {
            get
            {
                // Only is-enable and value are written. Minutes are not part of the XML, so they
                // do not survive a round trip.
                return new XElement("Hour",
                            new XAttribute("is-enable", IsEnable),
                            new XAttribute("value", Value)
                    );
            }
        }
        /// <summary>
        /// 생성자 - 복사
        /// </summary>
        /// <param name="item">복사할 대상</param>
        public HourData(HourData item) : this()
        {
            if (item != null)
            {
                // The flags are copied one by one so the copy never shares its array with the
                // source.
                for (int m = 0; m < MAX_COUNT; m++)
                {
                    this.Minutes[m] = item.Minutes[m];
                }

                this.IsEnable = item.IsEnable;
                this.Value = item.Value;
            }
            else
            {
                // Reading Minutes allocates the array. With a null source, all 60 flags stay
                // false.
                for (int m = 0; m < MAX_COUNT; m++)
                {
                    this.Minutes[m] = false;
                }
            }
        }
        /// <summary>
        /// 생성자 - Xml 로 부터 복원
        /// </summary>
        /// <param name="element">복원 할 XElement</param>
        public HourData(string version, XElement element) :
            this()
        {
            // Only IsEnable and Value are restored from XML, and Minutes stay all false.
            _Set(version, element);
        }
        /// <summary>
        /// Private 생성자 - 생성 작업
        /// </summary>
        private HourData()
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
            // Any exception is swallowed. If "value" fails after IsEnable was set, IsEnable keeps
            // its parsed value and Value stays 0.
            try
            {
                this.IsEnable = ElementParsor.Boolean(element.Attribute("is-enable"));
                this.Value = ElementParsor.Double(element.Attribute("value"));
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
            // The version is not checked; the version 1 layout is always used. A null element
            // leaves the defaults false and 0.
            try
            {
                if(element != null)
                {
                    _SetVer1(version, element);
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
