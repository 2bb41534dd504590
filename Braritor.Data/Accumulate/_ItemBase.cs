/*
 * Holds one accumulation item's settings as properties that announce their changes. The settings
 * are an identity, an enable flag, group, name and description, an accumulate type, a state value,
 * source and target tag names with their reference ids, and a reset type with year-to-second and
 * week fields. Each public setter stores only a differing value and then calls _OnPropertyChanged,
 * which raises PropertyChanged and afterwards calls the virtual _OnPropertyChangedOverride hook
 * for derived classes. Every instance starts in the private parameterless constructor and is then
 * filled either by _Update, which copies another item or applies defaults, or by _Set and
 * _SetVer1, which read attributes of an XML element. SummaryToXml writes the same attribute names
 * that _SetVer1 reads, so the two lists must be changed together.
 */
using System.ComponentModel;
using System.Xml.Linq;
using System;
using Braritor.Util;
using Braritor.Data.Tag;



namespace Braritor.Data.Accumulate
{
    /// <summary>
    /// 아이템 정보 구현 클래스
    /// </summary>
    public class _ItemBase
        : INotifyPropertyChanged
    {
        #region 공개 상수

        /// <summary>
        /// 요소 이름
        /// </summary>
        public const string ELEMENT_NAME = "Accumulate";

        #endregion

        #region 보호 멤버

        /// <summary>
        /// 식별자
        /// </summary>
        private Guid _Id;

        /// <summary>
        /// 사용 여부
        /// </summary>
        private bool _IsEnable;

        /// <summary>
        /// 그룹 이름
        /// </summary>
        private string _GroupName;

        /// <summary>
        /// 이름
        /// </summary>
        private string _Name;

        /// <summary>
        /// 설명
        /// </summary>
        private string _Description;

        /// <summary>
        /// 상태값
        /// </summary>
        private bool _StateValue;

        /// <summary>
        /// 근원 태그 이름
        /// </summary>
        private string _SourceTagName;

        /// <summary>
        /// 목표 태그 이름
        /// </summary>
        private string _TargetTagName;

        /// <summary>
        /// 형식
        /// </summary>
        private AccumulateTypes _Type;

        /// <summary>
        /// 리셋 형식
        /// </summary>
        private ResetTypes _ResetType;

        /// <summary>
        /// 주 값
        /// </summary>
        private int _Week;

        /// <summary>
        /// 년 값
        /// </summary>
        private int _Year;

        /// <summary>
        /// 월 값
        /// </summary>
        private int _Month;

        /// <summary>
        /// 일 값
        /// </summary>
        private int _Day;

        /// <summary>
        /// 시 값
        /// </summary>
        private int _Hour;

        /// <summary>
        /// 분 값
        /// </summary>
        private int _Minute;

        /// <summary>
        /// 초 값
        /// </summary>
        private int _Second;

        #endregion

        #region 읽기 전용 속성

        /// <summary>
        /// 식별자를 가져오거나 설정
        /// </summary>
        public Guid Id
        {
            get { return _Id; }
            set
            {
                // An equal value returns without storing or notifying, so assigning the current Id
                // again raises nothing; the other change-notifying setters below follow the same
                // compare, store, notify order.
                if (_Id != value)
                {
                    _Id = value;
                    // The notification runs after the field is written, so a PropertyChanged
                    // handler or an override of _OnPropertyChangedOverride that reads Id already
                    // sees the new value.
                    _OnPropertyChanged(nameof(Id), value);
                }
            }
        }

        /// <summary>
        /// 사용 여부
        /// </summary>
        public bool IsEnable
        {
            get { return _IsEnable; }
            set
            {
                if (_IsEnable != value)
                {
                    _IsEnable = value;
                    _OnPropertyChanged(nameof(IsEnable), value);
                }
            }
        }

        /// <summary>
        /// 그룹 이름 가져오기 및 설정하기
        /// </summary>
        public string GroupName
        {
            get { return _GroupName; }
            set
            {
                // For strings the != operator compares contents, so an equal but separately built
                // string does not notify, while a change from null to an empty string does notify.
                if (_GroupName != value)
                {
                    _GroupName = value;
                    _OnPropertyChanged(nameof(GroupName), value);
                }
            }
        }

        /// <summary>
        /// 이름 가져오기 및 설정하기
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    _OnPropertyChanged(nameof(Name), value);
                }
            }
        }

        /// <summary>
        /// 설명 가져오기 및 설정하기
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set
            {
                if (_Description != value)
                {
                    _Description = value;
                    _OnPropertyChanged(nameof(Description), value);
                }
            }
        }

        /// <summary>
        /// 형식 가져오기 및 설정하기
        /// </summary>
        public AccumulateTypes Type
        {
            get { return _Type; }
            set
            {
                if (_Type != value)
                {
                    _Type = value;
                    _OnPropertyChanged(nameof(Type), value);
                }
            }
        }

        /// <summary>
        /// 상태값 가져오기 및 설정하기
        /// </summary>
        public bool StateValue
        {
            get { return _StateValue; }
            set
            {
                if (_StateValue != value)
                {
                    _StateValue = value;
                    _OnPropertyChanged(nameof(StateValue), value);
                }
            }
        }

        /// <summary>
        /// 근원 태그 이름
        /// </summary>
        public string SourceTagName
        {
            get { return _SourceTagName; }
            set
            {
                if (_SourceTagName != value)
                {
                    _SourceTagName = value;
                    _OnPropertyChanged(nameof(SourceTagName), value);
                }
            }
        }

        /// <summary>
        /// 근원 태그 참조 식별자
        /// </summary>
        public Guid SourceTagRefId
        {
            get;
            // Unlike the properties around it, this auto-property raises no notification; it is
            // written only by _Update, _SetVer1 or a derived class through the protected setter.
            protected set;
        }

        /// <summary>
        /// 목표 태그 이름
        /// </summary>
        public string TargetTagName
        {
            get { return _TargetTagName; }
            set
            {
                if (_TargetTagName != value)
                {
                    _TargetTagName = value;
                    _OnPropertyChanged(nameof(TargetTagName), value);
                }
            }
        }

        /// <summary>
        /// 목표 태그 참조 식별자
        /// </summary>
        public Guid TargetTagRefId
        {
            get;
            // Like SourceTagRefId, this is set without any PropertyChanged event, by this class or
            // a derived one.
            protected set;
        }

        /// <summary>
        /// 리셋 형식
        /// </summary>
        public ResetTypes ResetType
        {
            get { return _ResetType; }
            set
            {
                if (_ResetType != value)
                {
                    _ResetType = value;
                    _OnPropertyChanged(nameof(ResetType), value);
                }
            }
        }

        /// <summary>
        /// 하루 가져오기 및 설정하기
        /// </summary>
        public int Week
        {
            get { return _Week; }
            set
            {
                // Week is the one reset field that _Update fills from the clock when no item is
                // given; otherwise it is set like the others with no range check, so any int is
                // stored.
                if (_Week != value)
                {
                    _Week = value;
                    _OnPropertyChanged(nameof(Week), value);
                }
            }
        }

        /// <summary>
        /// 년 값 가져오기 및 설정하기
        /// </summary>
        public int Year
        {
            get { return _Year; }
            set
            {
                if (_Year != value)
                {
                    _Year = value;
                    _OnPropertyChanged(nameof(Year), value);
                }
            }
        }

        /// <summary>
        /// 월 값 가져오기 및 설정하기
        /// </summary>
        public int Month
        {
            get { return _Month; }
            set
            {
                if (_Month != value)
                {
                    _Month = value;
                    _OnPropertyChanged(nameof(Month), value);
                }
            }
        }

        /// <summary>
        /// 날 가져오기 및 설정하기
        /// </summary>
        public int Day
        {
            get { return _Day; }
            set
            {
                if (_Day != value)
                {
                    
                    // No setter here checks ranges: a Day of 0 or 40 is stored and later written
                    // to XML unchanged.
                    _Day = value;
                    _OnPropertyChanged(nameof(Day), value);
                }
            }
        }

        /// <summary>
        /// 시간 가져오기 및 설정하기
        /// </summary>
        public int Hour
        {
            get { return _Hour; }
            set
            {
                if (_Hour != value)
                {
                    _Hour = value;
                    _OnPropertyChanged(nameof(Hour), value);
                }
            }
        }

        /// <summary>
        /// 분 가져오기 및 설정하기
        /// </summary>
        public int Minute
        {
            get { return _Minute; }
            set
            {
                if (_Minute != value)
                {
                    _Minute = value;
                    _OnPropertyChanged(nameof(Minute), value);
                }
            }
        }

        /// <summary>
        /// 초 가져오기 및 설정하기
        /// </summary>
        public int Second
        {
            get { return _Second; }
            set
            {
                if (_Second != value)
                {
                    _Second = value;
                    _OnPropertyChanged(nameof(Second), value);
                }
            }
        }

        /// <summary>
        /// 요약 애트리뷰트 XML 요소 가져오기
        /// </summary>
        protected XAttribute[] _SummaryToXmlAttributes
        {
            get
            {
                // Builds a fresh array on every read. Null strings are replaced by an empty string
                // because XAttribute does not accept a null value. Enums are written as numbers,
                // Type as UInt16 and ResetType as byte, and _SetVer1 reads them back through Int32
                // with the same narrowing casts.
                return new XAttribute[] 
                    {
                        new XAttribute("id", Id),
                        new XAttribute("is-enable", IsEnable),
                        new XAttribute("group-name", GroupName ?? string.Empty),
                        new XAttribute("name", Name ?? string.Empty),
                        new XAttribute("description", Description ?? string.Empty),
                        new XAttribute("type", (UInt16)Type),
                        new XAttribute("state-value", StateValue),
                        new XAttribute("tag-source-name", SourceTagName ?? string.Empty),
                        new XAttribute("tag-source-ref-id", SourceTagRefId),
                        new XAttribute("tag-target-name", TargetTagName ?? string.Empty),
                        new XAttribute("tag-target-ref-id", TargetTagRefId),
                        new XAttribute("reset-type", (byte)ResetType),
                        new XAttribute("reset-year", Year),
                        new XAttribute("reset-month", Month),
                        new XAttribute("reset-day", Day),
                        new XAttribute("reset-hour", Hour),
                        new XAttribute("reset-minute", Minute),
                        new XAttribute("reset-second", Second),
                        new XAttribute("reset-week", Week),
                    };
            }
        }

        /// <summary>
        /// 하루 분의 크기
        /// </summary>
        private readonly int _Days = 1440; //60 * 24;

        #endregion

        #region 생성자

        /// <summary>
        /// 초기화 생성자
        /// </summary>
        private _ItemBase()
        { }

        /// <summary>
        /// 복제 생성자
        /// </summary>
        /// <param name="item">아이템 기반</param>
        protected _ItemBase(_ItemBase item) : this()
        {
            // Runs after the private constructor; a null item gives a new Guid and the default
            // values in _Update instead of a copy.
            _Update(item);
        }

        /// <summary>
        /// 복제 생성자
        /// </summary>
        /// <param name="version">버전</param>
        /// <param name="element">요소</param>
        protected _ItemBase(string version, XElement element)
            : this()
        {
            // If element is null, _Set leaves every field at its type default: Guid.Empty, null
            // strings, false, and 0 for the ints and both enums. Unlike the null-item path, no new
            // Guid is made.
            _Set(version, element);
        }

        #endregion

        #region 보호 메서드

        /// <summary>
        /// 버전 갱신하기
        /// </summary>
        /// <param name="item">아이템 기반</param>
        private void _Update(_ItemBase item)
        {
            // Copies go through the public setters, so each differing value triggers
            // _OnPropertyChanged. When a derived class runs this constructor, its
            // _OnPropertyChangedOverride is called from the base constructor before the derived
            // constructor body has run.
            if (item != null)
            {
                Id = item.Id;
                IsEnable = item.IsEnable;
                GroupName = item.GroupName;
                Name = item.Name;
                Description = item.Description;
                Type = item.Type;
                StateValue = item.StateValue;
                SourceTagName = item.SourceTagName;
                // The reference ids use their protected setters directly and raise no
                // notification.
                SourceTagRefId = item.SourceTagRefId;
                TargetTagName = item.TargetTagName;
                TargetTagRefId = item.TargetTagRefId;
                ResetType = item.ResetType;
                Week = item.Week;
                Year = item.Year;
                Month = item.Month;
                Day = item.Day;
                Hour = item.Hour;
                Minute = item.Minute;
                Second = item.Second;
            }
            else
            {
                // A new Guid makes each default item distinct. This branch does not touch the tag
                // names or either reference id, so they stay null and Guid.Empty.
                Id = Guid.NewGuid();
                IsEnable = false;
                GroupName = string.Empty;
                Name = string.Empty;
                Description = string.Empty;
                Type = AccumulateTypes.Addition;
                StateValue = false;
                ResetType = ResetTypes.NotUse;
                // Week takes today's DayOfWeek as a number, 0 for Sunday through 6 for Saturday;
                // on a Wednesday the default is 3.
                Week = (int)DateTime.Now.DayOfWeek;
                // Year through Second all default to 0, alongside ResetType NotUse.
                Year = 0;
                Month = 0;
                Day = 0;
                Hour = 0;
                Minute = 0;
                Second = 0;
            }
        }

        /// <summary>
        /// 설정 버전 1
        /// </summary>
        /// <param name="element">요소</param>
        private void _SetVer1(XElement element)
        {
            try
            {
                // The attributes are read in order inside one try. If any read throws, the empty
                // catch ends the load there: values already assigned are kept and later properties
                // stay as they were. A bad attribute therefore yields a partly filled item rather
                // than an exception.
                Id = ElementParsor.Guid(element.Attribute("id"));
                IsEnable = ElementParsor.Boolean(element.Attribute("is-enable"));
                GroupName = ElementParsor.String(element.Attribute("group-name"));
                Name = ElementParsor.String(element.Attribute("name"));
                Description = ElementParsor.String(element.Attribute("description"));
                // The number is read as Int32 and cut to UInt16 before the enum cast, matching how
                // _SummaryToXmlAttributes writes it; in an unchecked context 65537 would become 1.
                Type = (AccumulateTypes)(UInt16)ElementParsor.Int32(element.Attribute("type"));
                StateValue = ElementParsor.Boolean(element.Attribute("state-value"));
                SourceTagName = ElementParsor.String(element.Attribute("tag-source-name"));
                SourceTagRefId = ElementParsor.Guid(element.Attribute("tag-source-ref-id"));
                TargetTagName = ElementParsor.String(element.Attribute("tag-target-name"));
                TargetTagRefId = ElementParsor.Guid(element.Attribute("tag-target-ref-id"));
                // The reset type is narrowed through byte the same way; 257 would become 1 when
                // unchecked.
                ResetType = (ResetTypes)(byte)ElementParsor.Int32(element.Attribute("reset-type"));
                Year = ElementParsor.Int32(element.Attribute("reset-year"));
                Month = ElementParsor.Int32(element.Attribute("reset-month"));
                Day = ElementParsor.Int32(element.Attribute("reset-day"));
                Hour = ElementParsor.Int32(element.Attribute("reset-hour"));
                Minute = ElementParsor.Int32(element.Attribute("reset-minute"));
                Second = ElementParsor.Int32(element.Attribute("reset-second"));
                // Week is read last, matching its position last in _SummaryToXmlAttributes.
                Week = ElementParsor.Int32(element.Attribute("reset-week"));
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
                // The null check keeps _SetVer1 from dereferencing an absent element, and the
                // outer catch absorbs anything that escapes _SetVer1.
                if (element != null)
                {
                    _SetVer1(element);
                }
            }
            catch (Exception)
            { }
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
            // The event is raised only when handlers are attached, but _OnPropertyChangedOverride
            // is called in both cases. Derived classes therefore see every change, even during
            // construction when no one has subscribed yet.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));

            _OnPropertyChangedOverride(name, value);
        }

        #endregion

        #region 일반 요약 변환 속성

        /// <summary>
        /// 일반 요약 변환 XML 요소 가져오기
        /// </summary>
        public virtual XElement SummaryToXml
        {
            get
            {
                // The element is named by ELEMENT_NAME and carries only attributes; the property
                // is virtual, so a derived class can return a different element.
                return new XElement(ELEMENT_NAME, _SummaryToXmlAttributes);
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
