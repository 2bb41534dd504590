using System.ComponentModel;
using System.Xml.Linq;
using Braritor.Util;

namespace Braritor.Data.Report
{
    /// <summary>
    /// 발송 시점 정보 기본 클래스
    /// </summary>
    public class _Config : INotifyPropertyChanged
    {
        /////////////////////
        // Fields
        /////////////////////

        private bool _IsUse;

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
        /// 사용 여부
        /// </summary>
        public bool IsUse
        {
            get { return _IsUse; }
            set
            {
                // Notifications fire only on a real change, so assigning the current value,
                // including false at start, raises nothing.
                if (_IsUse != value)
                {
                    _IsUse = value;
                    _OnPropertyChanged("IsUse", value);
                }
            }
        }
        /// <summary>
        /// Xml 의 Element 로 변환 시 Attribute 목록
        /// </summary>
        protected XAttribute[] _DefaultAttributes
        {
            get
            {
                // A new array is built on every get. "is-use" must match the name read in the
                // XElement constructor.
                return new XAttribute[] {
                    new XAttribute("is-use", IsUse),
                };
            }
        }
        
        /// <summary>
        /// 생성자
        /// </summary>
        protected _Config()
        {
            // Do nothings
        }
        /// <summary>
        /// 생성자 - 복사
        /// </summary>
        /// <param name="config">복사할 항목</param>
        protected _Config(_Config config) :
            this()
        {
            // A null source leaves IsUse at its default of false.
            if(config != null)
            {
                this.IsUse = config.IsUse;
            }
        }
        /// <summary>
        /// 생성자 - XElement 로 설정
        /// </summary>
        /// <param name="element">복사할 상세</param>
        protected _Config(XElement element) :
            this()
        {
            // The element must not be null, because Attribute is called on it directly.
            this.IsUse = ElementParsor.Boolean(element.Attribute("is-use"));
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
        /// 하위 클래스 재정의 함수
        /// </summary>
        /// <param name="name">변경 된 Property 명</param>
        protected virtual void _OnPropertyChangedOverride(string name, object value)
        {
            // Do nothings
        }
    }
}
