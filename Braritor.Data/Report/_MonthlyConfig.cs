using System.Xml.Linq;
using System;
using Braritor.Util;



namespace Braritor.Data.Report
{
    /// <summary>
    /// 매달 출력 설정 정보
    /// </summary>
    public class _MonthlyConfig : _Config
    {
        #region 보서 변수

        /// <summary>
        /// 시간
        /// </summary>
        private int _Hour;

        /// <summary>
        /// 분
        /// </summary>
        private int _Minute;

        #endregion

        #region 공개 속성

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

        #endregion

        #region 생성자

        /// <summary>
        /// 기본 생성자
        /// </summary>
        public _MonthlyConfig()
        {
            // The backing fields already hold 0, so these assignments raise no change
            // notification.
            Hour = 0;
            Minute = 0;
        }

        /// <summary>
        /// 복제 생성자
        /// </summary>
        /// <param name="config">기본 정보</param>
        public _MonthlyConfig(_MonthlyConfig config)
            : base(config)
        {
            // A null source yields 0:00; the null is still passed to the base constructor.
            if (config == null)
            {
                Hour = 0;
                Minute = 0;
            }
            else
            {
                Hour = config.Hour;
                Minute = config.Minute;
            }
        }

        /// <summary>
        ///  직력 생성자
        /// </summary>
        /// <param name="element">요소</param>
        public _MonthlyConfig(XElement element)
            : base(element)
        {
            // Reads the same "hour" and "minute" attribute names that SummaryToXml writes, so a
            // saved config loads back unchanged. No range check is applied here.
            Hour = ElementParsor.Int32(element.Attribute("hour"));
            Minute = ElementParsor.Int32(element.Attribute("minute"));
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
                // The base default attributes come first, followed by this class's hour and
                // minute.
                return new XElement("Monthly", new object[]
                {
                    _DefaultAttributes,
                    new XAttribute("hour", Hour),
                    new XAttribute("minute", Minute),
                });
            }
        }

        #endregion
    }
}
