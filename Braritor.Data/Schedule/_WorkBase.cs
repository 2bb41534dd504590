using System;
using System.ComponentModel;
using System.Xml.Linq;
using Braritor.Util;

namespace Braritor.Data.Schedule
{
    /// <summary>
    /// 경보 동작 정보 기본 클래스
    /// </summary>
    public class _WorkBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Xml 로 변환 시 Root Element 의 이름
        /// </summary>
        public const string ELEMENT_NAME = "Work";

        /////////////////////
        // Fields
        /////////////////////

        private Guid _Id;
        private bool _IsEnable;
        private string _GroupName;
        private string _Name;
        private string _Description;
        private ScheduleWorkTypes _WorkType;
        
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
        /// 경보 유형
        /// </summary>
        public ScheduleWorkTypes WorkType
        {
            get { return _WorkType; }
            set
            {
                if(_WorkType != value)
                {
                    _WorkType = value;
                    _OnPropertyChanged("WorkType", value);
                }
            }
        }
        /// <summary>
        /// Element 생성 시 Attribute 를 반환
        /// </summary>
        protected XAttribute[] _SummaryToXmlAttributes
        {
            get
            {
                // The type is written as a byte number. Null strings are written as "".
                return new XAttribute[]
                {
                    new XAttribute("id", Id),
                    new XAttribute("is-enable", IsEnable),
                    new XAttribute("group-name", GroupName ?? ""),
                    new XAttribute("name", Name ?? ""),
                    new XAttribute("description", Description ?? ""),
                    new XAttribute("type", (byte)WorkType)
                };
            }
        }

        /////////////////////
        // Constructor
        /////////////////////

        /// <summary>
        /// 생성자 - 복사
        /// </summary>
        /// <param name="item">복사할 대상</param>
        protected _WorkBase(_WorkBase item) :
            this()
        {
            // A null source gives a fresh Id and WorkType None. IsEnable stays false and the
            // strings stay null, unlike _ItemBase, which enables and empties them.
            _Update(item);
        }
        /// <summary>
        /// 생성자 - Xml 로 부터 복원
        /// </summary>
        /// <param name="element">복원 할 XElement</param>
        protected _WorkBase(string version, XElement element) :
            this()
        {
            _Set(version, element);
        }
        /// <summary>
        /// Private 생성자 - 생성 작업
        /// </summary>
        private _WorkBase()
        {
            // Do nothings
        }

        /// <summary>
        /// 데이터 갱신
        /// </summary>
        /// <param name="item">갱신 대상</param>
        private void _Update(_WorkBase item)
        {
            if (item != null)
            {
                this.Id = item.Id;
                this.IsEnable = item.IsEnable;
                this.GroupName = item.GroupName;
                this.Name = item.Name;
                this.Description = item.Description;
                this.WorkType = item.WorkType;
            }
            else
            {
                this.Id = Guid.NewGuid();
                this.WorkType = ScheduleWorkTypes.None;
            }
        }
        /// <summary>
        /// 데이터 설정 - 버전 1
        /// </summary>
        /// <param name="version">버전</param>
        /// <param name="element">설정 할 XElement</param>
        private void _SetVer1(string version, XElement element)
        {
            // Assignments run in order. If one throws, the later fields keep their defaults and
            // the error is swallowed here.
            try
            {
                // No new Guid is generated on this path. If parsing fails before this, Id stays
                // Guid.Empty.
                this.Id = ElementParsor.Guid(element.Attribute("id"));
                this.IsEnable = ElementParsor.Boolean(element.Attribute("is-enable"));
                this.GroupName = ElementParsor.String(element.Attribute("group-name"));
                this.Name = ElementParsor.String(element.Attribute("name"));
                this.Description = ElementParsor.String(element.Attribute("description"));
                // The cast to byte is unchecked by default, so a stored type of 300 reads back as
                // 44 before the enum cast.
                this.WorkType = (ScheduleWorkTypes)((byte)ElementParsor.Int32(element.Attribute("type")));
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
            // A null element leaves every field at its default, including Id as Guid.Empty.
            if (element != null)
            {
                _SetVer1(version, element);
            }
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
            // The hook runs after the listeners and also runs when nobody is subscribed.
            _OnPropertyChangedOverride(name, value);
        }
        
        /// <summary>
        /// Xml 의 Element 로 변환
        /// </summary>
        /// <returns>XmlElement 로 변환 된 데이터</returns>
        public virtual XElement SummaryToXml
        {
            get
            {
                // The base writes attributes only. Derived classes can override this to add child
                // content.
                return new XElement(ELEMENT_NAME,
                            _SummaryToXmlAttributes
                    );
            }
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
