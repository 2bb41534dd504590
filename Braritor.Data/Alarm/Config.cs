using System.ComponentModel;
using System;
using System.Xml.Linq;
using Braritor.Util;



namespace Braritor.Data.Alarm
{
    /// <summary>
    /// 알람 정보 구현 클래스
    /// </summary>
    public class Config
        : INotifyPropertyChanged
    {
        #region 공개 상수

        /// <summary>
        /// 알람 사용 여부 이름
        /// </summary>
        public const string ISUSE_ALARM_NAME = "IsUseAlarm";

        /// <summary>
        /// 경고 사용 여부 이름
        /// </summary>
        public const string ISUSE_ALARMBEEP_NAME = "IsUseAlarmBeep";

        /// <summary>
        /// 경고 사용 여부 이름
        /// </summary>
        public const string WARNING_BEEP_NAME = "WarningBeep";

        /// <summary>
        /// 주의 사용 여부 이름
        /// </summary>
        public const string CAUTION_BEEP_NAME = "CautionBeep";

        /// <summary>
        /// 알람 사용 여부 이름
        /// </summary>
        public const string ISUSE_ALARMPOPUP_NAME = "IsUseAlarmPopup";

        #endregion

        #region 보호 변수

        /// <summary>
        /// 식별자
        /// </summary>
        private Guid _Id;

        /// <summary>
        /// 알람 사용 여부
        /// </summary>
        private bool _IsUseAlarm;

        /// <summary>
        /// 알람 사용 여부
        /// </summary>
        private bool _IsUseAlarmBeep;

        /// <summary>
        /// 경고 사운드
        /// </summary>
        private string _WarningBeep;

        /// <summary>
        /// 주의 사운드
        /// </summary>
        private string _CautionBeep;

        /// <summary>
        /// 팝업 사용 유무
        /// </summary>
        private bool _IsUseAlarmPopup;

        #endregion

        #region 공개 속성

        /// <summary>
        /// 식별자를 가져오거나 설정
        /// </summary>
        public Guid Id
        {
            get { return _Id; }
            set
            {
                // Every setter here notifies only when the value actually differs. Strings compare
                // by content.
                if (_Id != value)
                {
                    _Id = value;
                    _OnPropertyChanged(nameof(Id), value);
                }
            }
        }

        /// <summary>
        /// 사용 여부
        /// </summary>
        public bool IsUseAlarm
        {
            get { return _IsUseAlarm; }
            set
            {
                if (_IsUseAlarm != value)
                {
                    _IsUseAlarm = value;
                    // Except for Id, notifications use the public name constants instead of
                    // nameof. Each constant must keep matching its property name, or bindings
                    // listening by property name will miss the change.
                    _OnPropertyChanged(ISUSE_ALARM_NAME, value);
                }
            }
        }

        /// <summary>
        /// 사용 여부
        /// </summary>
        public bool IsUseAlarmBeep
        {
            get { return _IsUseAlarmBeep; }
            set
            {
                if (_IsUseAlarmBeep != value)
                {
                    _IsUseAlarmBeep = value;
                    _OnPropertyChanged(ISUSE_ALARMBEEP_NAME, value);
                }
            }
        }

        /// <summary>
        /// 경고 사운드 가져오기 및 설정하기
        /// </summary>
        public string WarningBeep
        {
            get { return _WarningBeep; }
            set
            {
                if (_WarningBeep != value)
                {
                    _WarningBeep = value;
                    _OnPropertyChanged(WARNING_BEEP_NAME, value);
                }
            }
        }

        /// <summary>
        /// 주의 사운드 가져오기 및 설정하기
        /// </summary>
        public string CautionBeep
        {
            get { return _CautionBeep; }
            set
            {
                if (_CautionBeep != value)
                {
                    _CautionBeep = value;
                    _OnPropertyChanged(CAUTION_BEEP_NAME, value);
                }
            }
        }

        /// <summary>
        /// 팝업 사용 유무 가져오기 및 설정하기
        /// </summary>
        public bool IsUseAlarmPopup
        {
            get { return _IsUseAlarmPopup; }
            set
            {
                if (_IsUseAlarmPopup != value)
                {
                    _IsUseAlarmPopup = value;
                    _OnPropertyChanged(ISUSE_ALARMPOPUP_NAME, value);
                }
            }
        }

        #endregion

        #region 생성자

        /// <summary>
        /// 복제 생성자
        /// </summary>
        /// <param name="config">알람 기반 정보</param>
        protected Config(Config config)
            : this()
        {
            // A null source yields a new Id with every flag off, while WarningBeep and CautionBeep
            // stay null. SummaryToXml still works then, because an XElement given null content is
            // written as an empty element.
            if (config != null)
            {
                Id = config.Id;
                IsUseAlarm = config.IsUseAlarm;
                IsUseAlarmBeep = config.IsUseAlarmBeep;
                WarningBeep = config.WarningBeep;
                CautionBeep = config.CautionBeep;
                IsUseAlarmPopup = config.IsUseAlarmPopup;
            }
            else
            {
                Id = Guid.NewGuid();
                IsUseAlarm = false;
                IsUseAlarmBeep = false;
                IsUseAlarmPopup = false;
            }
        }

        /// <summary>
        /// 복제 생성자
        /// </summary>
        /// <param name="version">버전</param>
        /// <param name="element">요소</param>
        protected Config(string version, XElement element)
            : this()
        {
            // This runs from the constructor, so each property set calls the virtual
            // _OnPropertyChangedOverride before a derived constructor body has run.
            _Set(version, element);
        }

        /// <summary>
        /// 초기화 생성자
        /// </summary>
        private Config()
        { }

        #endregion

        #region 보호 메서드

        /// <summary>
        /// 설정 버전 1
        /// </summary>
        /// <param name="element">요소</param>
        private void _SetVer1(XElement element)
        {
            try
            {
                // A null element throws on this line, the catch below swallows it, and the object
                // keeps Guid.Empty with all other defaults.
                Id = ElementParsor.Guid(element.Attribute("id"));
                // Each child element is optional. A missing Config, Beep or Popup leaves its
                // properties unchanged rather than failing the load. An exception part-way leaves
                // the remaining properties as they were.
                XElement configElem = element.Element("Config");
                if (configElem != null)
                {
                    IsUseAlarm = ElementParsor.Boolean(configElem.Attribute("is-use"));
                }
                XElement beepElem = element.Element("Beep");
                if (beepElem != null)
                {
                    IsUseAlarmBeep = ElementParsor.Boolean(beepElem.Attribute("is-use"));
                    WarningBeep = ElementParsor.String(beepElem.Element("Warning"));
                    CautionBeep = ElementParsor.String(beepElem.Element("Caution"));
                }
                XElement popupElem = element.Element("Popup");
                if (popupElem != null)
                {
                    IsUseAlarmPopup = ElementParsor.Boolean(popupElem.Attribute("is-use"));
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 갱신하기
        /// </summary>
        /// <param name="version">버전</param>
        /// <param name="element">요소</param>
        private void _Set(string version, XElement element)
        {
            try
            {
                // The version string is ignored, and every element is read with the version-1
                // layout. There is no null check here; _SetVer1 absorbs a null element.
                _SetVer1(element);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 갱신하기
        /// </summary>
        /// <param name="config">아이템 기본 정보</param>
        public void Update(Config config)
        {
            // Copies the settings but never the Id, so this object keeps its own identity. A null
            // config changes nothing.
            if (config != null)
            {
                IsUseAlarm = config.IsUseAlarm;
                IsUseAlarmBeep = config.IsUseAlarmBeep;
                WarningBeep = config.WarningBeep;
                CautionBeep = config.CautionBeep;
                IsUseAlarmPopup = config.IsUseAlarmPopup;
            }
        }

        #endregion

        #region INotifyPropertyChanged 멤버

        /// <summary>
        /// 속성 값 변경 이벤트
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 속성 변경을 알리납니다.
        /// </summary>
        /// <param name="name">속성 이름</param>
        /// <param name="value">변수 값</param>
        protected void _OnPropertyChanged(string name, object value)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));

            _OnPropertyChangedOverride(name, value);
        }

        #endregion

        #region 일반 요약 변환 속성

        /// <summary>
        /// 일반 요약 변환 XML 요소 가져오기
        /// </summary>
        public XElement SummaryToXml
        {
            get
            {
                // The type attribute is always written as 0 and is never read back by _SetVer1. A
                // WarningBeep or CautionBeep of null becomes an empty child element.
                return new XElement("Alarm", new object[] {
                    new XAttribute("type", 0),
                    new XAttribute("id", Id),
                    new XElement("Config", new XAttribute("is-use", IsUseAlarm)),
                    new XElement("Beep", new object[] {
                        new XAttribute("is-use", IsUseAlarmBeep),
                        new XElement("Warning", WarningBeep),
                        new XElement("Caution", CautionBeep),
                    }),
                    new XElement("Popup", new object[] {
                        new XAttribute("is-use", IsUseAlarmPopup),
                    }),
                });
            }
        }

        #endregion

        #region 오버라이드 메서드

        /// <summary>
        /// 속성 변경 사건 재정의하기
        /// </summary>
        /// <param name="name">속성 이름</param>
        /// <param name="value">변수 값</param>
        protected virtual void _OnPropertyChangedOverride(string name, object value)
        {
        }

        #endregion
    }
}
