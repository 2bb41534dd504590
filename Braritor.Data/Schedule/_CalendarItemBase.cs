/*
 * Holds a calendar entry: an Id, an enable flag, group name, name, description, calendar type,
 * repeat type, a lunar flag, and start and end date strings. All its constructors are protected or
 * private, so only subclasses create it, either by copying another item through _Update or by
 * reading an XML element through _Set and _SetVer1. SummaryToXml writes the attribute names that
 * _SetVer1 reads and stores both enums as bytes. Each setter reports a real change through
 * _OnPropertyChanged, which raises PropertyChanged and then calls the virtual hook.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;
using Braritor.Util;

namespace Braritor.Data.Schedule
{
    public class _CalendarItemBase : INotifyPropertyChanged
    {
        /////////////////////
        // Fields
        /////////////////////

        private Guid _Id;
        private bool _IsEnable;
        private string _GroupName;
        private string _Name;
        private string _Description;
        /// <summary>
        /// Type and RepeatType each travel through XML as a single byte; see SummaryToXml and
        /// _SetVer1.
        /// </summary>
        private CalendarTypes _Type;
        private RepeatTypes _RepeatType;
        private bool _IsLunar;
        /// <summary>
        /// Start and End are plain strings; this class neither parses them nor checks their format.
        /// </summary>
        private string _Start;
        private string _End;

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
        /// ID
        /// </summary>
        public Guid Id
        {
            get { return _Id; }
            set
            {
                // Guid comparison is by value, so reassigning an equal Id raises no event.
                if (_Id != value)
                {
                    _Id = value;
                    _OnPropertyChanged("Id", value);
                }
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
        /// 그룹 명
        /// </summary>
        public string GroupName
        {
            get { return _GroupName; }
            set
            {
                // String != compares contents, so setting an equal but separate string instance is
                // silent. Null and empty count as different here.
                if (_GroupName != value)
                {
                    _GroupName = value;
                    _OnPropertyChanged("GroupName", value);
                }
            }
        }
        /// <summary>
        /// 이름
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    _OnPropertyChanged("Name", value);
                }
            }
        }
        /// <summary>
        /// 설명
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set
            {
                if (_Description != value)
                {
                    _Description = value;
                    _OnPropertyChanged("Description", value);
                }
            }
        }
        /// <summary>
        /// 캘린더 종류
        /// </summary>
        public CalendarTypes Type
        {
            get { return _Type; }
            set
            {
                // Any enum value is accepted, including values with no named member.
                if (_Type != value)
                {
                    _Type = value;
                    _OnPropertyChanged("Type", value);
                }
            }
        }
        /// <summary>
        /// 반복 유형
        /// </summary>
        public RepeatTypes RepeatType
        {
            get { return _RepeatType; }
            set
            {
                if (_RepeatType != value)
                {
                    _RepeatType = value;
                    _OnPropertyChanged("RepeatType", value);
                }
            }
        }
        /// <summary>
        /// 음력
        /// </summary>
        public bool IsLunar
        {
            get { return _IsLunar; }
            set
            {
                if (_IsLunar != value)
                {
                    _IsLunar = value;
                    _OnPropertyChanged("IsLunar", value);
                }
            }
        }
        /// <summary>
        /// 시작 시점
        /// <para>MM/dd</para>
        /// <para>yyyy/MM/dd</para>
        /// </summary>
        public string Start
        {
            get { return _Start; }
            set
            {
                // Start is compared by contents like the other strings, and the setter does not
                // relate it to End.
                if (_Start != value)
                {
                    _Start = value;
                    _OnPropertyChanged("Start", value);
                }
            }
        }
        /// <summary>
        /// 종료 시점
        /// <para>MM/dd</para>
        /// <para>yyyy/MM/dd</para>
        /// </summary>
        public string End
        {
            get { return _End; }
            set
            {
                if (_End != value)
                {
                    _End = value;
                    _OnPropertyChanged("End", value);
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
                // Null strings are written as empty attributes, so null and empty produce the same
                // XML. Enums are cast to byte, so their numeric value is what gets stored.
                return new XElement("Calendar",
                            new XAttribute("id", Id),
                            new XAttribute("is-enable", IsEnable),
                            new XAttribute("group-name", GroupName ?? ""),
                            new XAttribute("name", Name ?? ""),
                            new XAttribute("description", Description ?? ""),
                            new XAttribute("type", (byte)Type),
                            new XAttribute("repeat-type", (byte)RepeatType),
                            new XAttribute("is-lunar", IsLunar),
                            new XAttribute("start", Start ?? ""),
                            new XAttribute("end", End ?? "")
                    );
            }
        }

        /////////////////////
        // Constructor
        /////////////////////

        /// <summary>
        /// 생성자 - 복사
        /// </summary>
        /// <param name="item">복사할 대상</param>
        protected _CalendarItemBase(_CalendarItemBase item) :
            this()
        {
            // The copy takes the source's Id as well, so copy and source share one identity; only
            // a null source gets a fresh Guid.
            _Update(item);
        }
        /// <summary>
        /// 생성자 - Xml 로 부터 복원
        /// </summary>
        /// <param name="element">복원 할 XElement</param>
        protected _CalendarItemBase(string version, XElement element) :
            this()
        {
            // With a null element nothing is assigned, not even Id, unlike the copy path.
            _Set(version, element);
        }
        /// <summary>
        /// Private 생성자 - 생성 작업
        /// </summary>
        private _CalendarItemBase()
        {
            // Do nothings
        }

        /// <summary>
        /// 데이터 갱신
        /// </summary>
        /// <param name="item">갱신 대상</param>
        private void _Update(_CalendarItemBase item)
        {
            // Fields are copied one by one through the setters, so each one that differs from its
            // starting default raises its own change event.
            if (item != null)
            {
                this.Id = item.Id;
                this.IsEnable = item.IsEnable;
                this.GroupName = item.GroupName;
                this.Name = item.Name;
                this.Description = item.Description;
                this.Type = item.Type;
                this.RepeatType = item.RepeatType;
                this.IsLunar = item.IsLunar;
                this.Start = item.Start;
                this.End = item.End;
            }
            else
            {
                // Only Id is set for a null source; the other fields keep their type defaults,
                // with the strings left null.
                this.Id = Guid.NewGuid();
            }
        }
        /// <summary>
        /// 데이터 설정 - 버전 1
        /// </summary>
        /// <param name="version">버전</param>
        /// <param name="element">설정 할 XElement</param>
        private void _SetVer1(string version, XElement element)
        {
            // A single try spans every read, so if one throws, the properties after it in this
            // list are not set.
            try
            {
                // version is not examined; the same attribute set is read for any value.
                this.Id = ElementParsor.Guid(element.Attribute("id"));
                this.IsEnable = ElementParsor.Boolean(element.Attribute("is-enable"));
                this.GroupName = ElementParsor.String(element.Attribute("group-name"));
                this.Name = ElementParsor.String(element.Attribute("name"));
                this.Description = ElementParsor.String(element.Attribute("description"));
                // The parsed int is narrowed to byte before the enum cast. In an unchecked context
                // 300 becomes 44, and a value with no named member is kept as is.
                this.Type = (CalendarTypes)((byte)ElementParsor.Int32(element.Attribute("type")));
                this.RepeatType = (RepeatTypes)((byte)ElementParsor.Int32(element.Attribute("repeat-type")));
                this.IsLunar = ElementParsor.Boolean(element.Attribute("is-lunar"));
                // Start and End are taken as written in the element, without format checks.
                this.Start = ElementParsor.String(element.Attribute("start"));
                this.End = ElementParsor.String(element.Attribute("end"));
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
                // This check keeps a null element away from _SetVer1.
                if (element != null)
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
            // Handlers receive this object as sender and only the property name; the value
            // argument goes only to the override hook.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
            // Subclasses can react to any property change by overriding
            // _OnPropertyChangedOverride. It also runs during construction, when the constructors
            // assign fields, before a subclass constructor body has run.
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
