/*
 * Holds a daily report schedule: a begin time, an end time and an interval, each kept as separate
 * hour and minute ints that announce changes through the base class's _OnPropertyChanged. Three
 * constructors fill them: with fixed defaults, by copying another daily config, or from XML
 * attributes. SummaryToXml writes an element named "Daily" that carries the base class's
 * _DefaultAttributes followed by the same six attribute names the XML constructor reads.
 */
using System.Xml.Linq;
using System;
using Braritor.Util;



namespace Braritor.Data.Report
{
    /// <summary>
    /// 매일 출력 설정 정보
    /// </summary>
    public class _DailyConfig : _Config
    {
        #region 보서 변수

        /// <summary>
        /// 시작 시간
        /// </summary>
        private int _BeginHour;

        /// <summary>
        /// 시작 분
        /// </summary>
        private int _BeginMinute;

        /// <summary>
        /// 종료 시간
        /// </summary>
        private int _EndHour;

        /// <summary>
        /// 종료 분
        /// </summary>
        private int _EndMinute;

        /// <summary>
        /// 간격 시간
        /// </summary>
        private int _SpanHour;

        /// <summary>
        /// 간격 분
        /// </summary>
        private int _SpanMinute;

        #endregion

        #region 공개 속성

        /// <summary>
        /// 시간 가져오기 및 설정하기
        /// </summary>
        public int BeginHour
        {
            get { return _BeginHour; }
            set
            {
                // As in the other setters here, only a differing value is stored and announced,
                // and no range is enforced, so 25 or -1 is kept as given.
                if (_BeginHour != value)
                {
                    _BeginHour = value;
                    _OnPropertyChanged(nameof(BeginHour), value);
                }
            }
        }

        /// <summary>
        /// 분 가져오기 및 설정하기
        /// </summary>
        public int BeginMinute
        {
            get { return _BeginMinute; }
            set
            {
                if (_BeginMinute != value)
                {
                    _BeginMinute = value;
                    _OnPropertyChanged(nameof(BeginMinute), value);
                }
            }
        }

        /// <summary>
        /// 종료 시간 가져오기 및 설정하기
        /// </summary>
        public int EndHour
        {
            get { return _EndHour; }
            set
            {
                if (_EndHour != value)
                {
                    _EndHour = value;
                    _OnPropertyChanged(nameof(EndHour), value);
                }
            }
        }

        /// <summary>
        /// 종료 분 가져오기 및 설정하기
        /// </summary>
        public int EndMinute
        {
            get { return _EndMinute; }
            set
            {
                if (_EndMinute != value)
                {
                    _EndMinute = value;
                    _OnPropertyChanged(nameof(EndMinute), value);
                }
            }
        }

        /// <summary>
        /// 간격 시간 가져오기 및 설정하기
        /// </summary>
        public int SpanHour
        {
            get { return _SpanHour; }
            set
            {
                if (_SpanHour != value)
                {
                    _SpanHour = value;
                    _OnPropertyChanged(nameof(SpanHour), value);
                }
            }
        }

        /// <summary>
        /// 간격 분 가져오기 및 설정하기
        /// </summary>
        public int SpanMinute
        {
            get { return _SpanMinute; }
            set
            {
                if (_SpanMinute != value)
                {
                    _SpanMinute = value;
                    _OnPropertyChanged(nameof(SpanMinute), value);
                }
            }
        }

        #endregion

        #region 생성자

        /// <summary>
        /// 기본 생성자
        /// </summary>
        public _DailyConfig()
        {
            // The defaults are 00:00 to 23:59 with a span of 1 hour 0 minutes. The copy
            // constructor repeats these exact values for a null source, so both places must change
            // together.
            BeginHour = 0;
            BeginMinute = 0;
            EndHour = 23;
            EndMinute = 59;
            SpanHour = 1;
            SpanMinute = 0;
        }

        /// <summary>
        /// 복제 생성자
        /// </summary>
        /// <param name="config">기본 정보</param>
        public _DailyConfig(_DailyConfig config)
            : base(config)
        {
            // base(config) has already run with the same argument, so a null config reaches the
            // base constructor too before these defaults are applied.
            if (config == null)
            {
                BeginHour = 0;
                BeginMinute = 0;
                EndHour = 23;
                EndMinute = 59;
                SpanHour = 1;
                SpanMinute = 0;
            }
            else
            {
                // The six ints are copied by value from the source.
                BeginHour = config.BeginHour;
                BeginMinute = config.BeginMinute;
                EndHour = config.EndHour;
                EndMinute = config.EndMinute;
                SpanHour = config.SpanHour;
                SpanMinute = config.SpanMinute;
            }
        }

        /// <summary>
        ///  직력 생성자
        /// </summary>
        /// <param name="element">요소</param>
        public _DailyConfig(XElement element)
            : base(element)
        {
            // There is no try/catch here. A null element throws NullReferenceException at this
            // line unless base(element) has already thrown, and any exception from ElementParsor
            // reaches the caller; in Report._ItemBase that caller is _SetVer1, whose catch absorbs
            // it.
            BeginHour = ElementParsor.Int32(element.Attribute("begin-hour"));
            BeginMinute = ElementParsor.Int32(element.Attribute("begin-minute"));
            EndHour = ElementParsor.Int32(element.Attribute("end-hour"));
            EndMinute = ElementParsor.Int32(element.Attribute("end-minute"));
            SpanHour = ElementParsor.Int32(element.Attribute("span-hour"));
            SpanMinute = ElementParsor.Int32(element.Attribute("span-minute"));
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
                // The attribute names must match those read in the XML constructor, and the
                // element name "Daily" is the child that Report._ItemBase looks up when parsing.
                return new XElement("Daily", new object[]
                {
                    _DefaultAttributes,
                    new XAttribute("begin-hour", BeginHour),
                    new XAttribute("begin-minute", BeginMinute),
                    new XAttribute("end-hour", EndHour),
                    new XAttribute("end-minute", EndMinute),
                    new XAttribute("span-hour", SpanHour),
                    new XAttribute("span-minute", SpanMinute),
                });
            }
        }

        #endregion
    }
}
