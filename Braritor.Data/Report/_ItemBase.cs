/*
 * Holds a report item's identity, enable flag, group, name and description together with three
 * schedule objects, Daily, Monthly and Annually. All of them are properties that announce changes
 * through _OnPropertyChanged and then the virtual _OnPropertyChangedOverride hook. The private
 * constructor first gives each schedule a default instance. The protected constructors then either
 * copy another item through _Update, building new schedule objects from the source's, or read an
 * XML element through _Set and _SetVer1, where a schedule child element replaces the default.
 * SummaryToXml writes the item's attributes with the three schedule elements nested inside, in the
 * shape _SetVer1 reads.
 */
using System.ComponentModel;
using System.Xml.Linq;
using System;
using Braritor.Util;



namespace Braritor.Data.Report
{
    /// <summary>
    /// 리포트 아이템 정보 기반 구현 클래스
    /// </summary>
    public class _ItemBase
        : INotifyPropertyChanged
    {
        #region 공개 상수

        /// <summary>
        /// 요소 이름
        /// </summary>
        public const string ELEMENT_NAME = "Report";

        #endregion

        #region 보호 변수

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
        /// 매일 출력하기
        /// </summary>
        private _DailyConfig _Daily;

        /// <summary>
        /// 매달 출력하기
        /// </summary>
        private _MonthlyConfig _Monthly;

        /// <summary>
        /// 매년 출력하기
        /// </summary>
        private _AnnuallyConfig _Annually;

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
                // Equal values are ignored, so no notification repeats; the string setters below
                // compare by content.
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
        /// 매일 출력하기 가져오기 및 설정하기
        /// </summary>
        public _DailyConfig Daily
        {
            get { return _Daily; }
            set
            {
                // Schedules compare by reference: assigning a new but identical _DailyConfig still
                // notifies, while changing a value inside the current instance raises nothing on
                // this item. The setter accepts null.
                if (!object.ReferenceEquals(_Daily, value))
                {
                    _Daily = value;
                    _OnPropertyChanged(nameof(Daily), value);
                }
            }
        }

        /// <summary>
        /// 매달 출력하기 가져오기 및 설정하기
        /// </summary>
        public _MonthlyConfig Monthly
        {
            get { return _Monthly; }
            set
            {
                if (!object.ReferenceEquals(_Monthly, value))
                {
                    _Monthly = value;
                    _OnPropertyChanged(nameof(Monthly), value);
                }
            }
        }

        /// <summary>
        /// 매년 출력하기 가져오기 및 설정하기
        /// </summary>
        public _AnnuallyConfig Annually
        {
            get { return _Annually; }
            set
            {
                if (!object.ReferenceEquals(_Annually, value))
                {
                    _Annually = value;
                    _OnPropertyChanged(nameof(Annually), value);
                }
            }
        }

        #endregion

        #region 보호 읽기 전용 속성

        /// <summary>
        /// 요약 애트리뷰트 XML 요소 가져오기
        /// </summary>
        protected XAttribute[] _SummaryAttributes
        {
            get
            {
                // Null strings are replaced by empty ones because XAttribute does not accept a
                // null value; the schedules are not included here but are added as child elements
                // by SummaryToXml.
                return new XAttribute[] 
                    {
                        new XAttribute("id", Id),
                        new XAttribute("is-enable", IsEnable),
                        new XAttribute("group-name", GroupName ?? string.Empty),
                        new XAttribute("name", Name ?? string.Empty),
                        new XAttribute("description", Description ?? string.Empty),
                    };
            }
        }

        #endregion

        #region 생성자

        /// <summary>
        /// 복제 생성자
        /// </summary>
        /// <param name="item">아이템 기반</param>
        protected _ItemBase(_ItemBase item)
            : this()
        {
            // The schedules created by the private constructor are replaced here, so a copy gets
            // new objects built from the source item's schedules.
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
            // With a null element, Id stays Guid.Empty, IsEnable false and the strings null, while
            // the schedules keep the defaults from the private constructor.
            _Set(version, element);
        }

        /// <summary>
        /// 초기화 생성자
        /// </summary>
        private _ItemBase()
        {
            // These defaults give _SetVer1 an instance to keep when a schedule child is missing
            // and let SummaryToXml read all three. No handlers can be attached yet, so only
            // _OnPropertyChangedOverride sees these assignments; on a derived class that is its
            // override, run before the derived constructor body.
            Daily = new _DailyConfig();
            Monthly = new _MonthlyConfig();
            Annually = new _AnnuallyConfig();
        }

        #endregion

        #region 보호 메서드

        /// <summary>
        /// 버전 갱신하기
        /// </summary>
        /// <param name="item">아이템 기반</param>
        private void _Update(_ItemBase item)
        {
            if (item == null)
            {
                // A new item gets a fresh Guid and IsEnable true. The three schedules built in the
                // private constructor are swapped for newly built ones, and each swap notifies
                // because the references differ.
                Id = Guid.NewGuid();
                IsEnable = true;
                GroupName = string.Empty;
                Name = string.Empty;
                Description = string.Empty;
                Daily = new _DailyConfig();
                Monthly = new _MonthlyConfig();
                Annually = new _AnnuallyConfig();
                return;
            }

            Id = item.Id;
            IsEnable = item.IsEnable;
            GroupName = item.GroupName;
            Name = item.Name;
            Description = item.Description;
            // The copy constructors build separate schedule objects, so the copy and the source
            // never share a schedule instance.
            Daily = new _DailyConfig(item.Daily);
            Monthly = new _MonthlyConfig(item.Monthly);
            Annually = new _AnnuallyConfig(item.Annually);
        }

        /// <summary>
        /// 설정 버전 1
        /// </summary>
        /// <param name="element">요소</param>
        private void _SetVer1(XElement element)
        {
            try
            {
                // Everything is read inside one try. If a read or a schedule constructor throws,
                // the empty catch stops there: what was already set is kept, and later properties,
                // including any unread schedules, stay at their previous values.
                Id = ElementParsor.Guid(element.Attribute("id"));
                IsEnable = ElementParsor.Boolean(element.Attribute("is-enable"));
                GroupName = ElementParsor.String(element.Attribute("group-name"));
                Name = ElementParsor.String(element.Attribute("name"));
                Description = ElementParsor.String(element.Attribute("description"));
                // A missing child element keeps the current schedule, normally the default from
                // the private constructor. A present one is parsed by the schedule's XML
                // constructor, and any exception it throws is caught by this method.
                Daily = (element.Element("Daily") != null) ? new _DailyConfig(element.Element("Daily")) : Daily;
                Monthly = (element.Element("Monthly") != null) ? new _MonthlyConfig(element.Element("Monthly")) : Monthly;
                Annually = (element.Element("Annually") != null) ? new _AnnuallyConfig(element.Element("Annually")) : Annually;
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
                // The null check means an absent element leaves the item in its
                // private-constructor state without reaching _SetVer1.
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
            // The event goes only to attached handlers, but the override hook runs on every change
            // either way.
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
                // The three schedules are read without null checks, so Daily, Monthly and Annually
                // must be non-null here. Daily and Monthly write elements named "Daily" and
                // "Monthly", the names _SetVer1 looks up.
                return new XElement(ELEMENT_NAME, new object[]
                {
                    _SummaryAttributes,
                    Daily.SummaryToXml,
                    Monthly.SummaryToXml,
                    Annually.SummaryToXml,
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
