/*
 * Holds the configuration of one tag (identity, type, grouping, reference, echo, initial value,
 * logging, alarm and external-link settings) as properties that raise PropertyChanged on every
 * real change. Each setter forwards the property name and new value to _OnPropertyChanged, which
 * notifies subscribers and then calls the virtual _OnPropertyChangedOverride; ControlItem uses
 * that hook to run its value, logging and alarm handling. An item is built in one of three ways:
 * the parameterless constructor assigns defaults, and the copy and XML constructors first run it
 * and then overwrite the defaults. SummaryToXml writes the settings back as attributes whose names
 * match those read in _SetVer1, and Bytes2Double turns a raw byte buffer of a given FormatTypes
 * into a double.
 */
using System;
using System.Xml.Linq;
using System.ComponentModel;
using Braritor.Util;


namespace Braritor.Data.Tag
{
    /// <summary>
    /// 태그 항목
    /// </summary>
    public class _ItemBase : INotifyPropertyChanged
    {
        #region 상수

        /// <summary>
        /// Element name used by SummaryToXml for the serialized tag.
        /// </summary>
        public const string XML_NAME = "Tag";
        #endregion


        #region 속성, ConfigManager 용 필드

        #region - 고유코드

        /// <summary>
        /// Backing fields like this one are assigned only through their properties, in the
        /// constructors as well, so every stored change passes through _OnPropertyChanged.
        /// </summary>
        private Guid _UniqueId;

        /// <summary>
        /// 고유 코드
        /// </summary>
        public Guid UniqueId
        {
            get { return _UniqueId; }
            set
            {
                // Every setter in this class uses this guard: the field is stored and a
                // notification raised only when the new value differs, so assigning the current
                // value again does nothing. Guid, int, enum and string comparisons here are by
                // value, so an equal but separate string does not notify.
                if (_UniqueId != value)
                {
                    _UniqueId = value;
                    _OnPropertyChanged("UniqueId", value);
                }
            }
        }
        #endregion


        #region - 식별코드

        private int _Id;

        /// <summary>
        /// 식별 코드
        /// </summary>
        public int Id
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
        #endregion


        #region - 사용여부

        private bool _IsEnable;

        /// <summary>
        /// 사용 여부
        /// </summary>
        public bool IsEnable
        {
            get { return _IsEnable; }
            set
            {
                // ControlItem reacts to a "value" change only while this is true, so turning it
                // off stops its ValueChanged, data-log and alarm handling without unsubscribing
                // anything.
                if (_IsEnable != value)
                {
                    _IsEnable = value;
                    _OnPropertyChanged("IsEnable", value);
                }
            }
        }
        #endregion


        #region - 태그종류

        private TagItemTypes _ItemType;

        /// <summary>
        /// 태그 종류
        /// </summary>
        public TagItemTypes ItemType
        {
            get { return _ItemType; }
            set
            {
                if (_ItemType != value)
                {
                    _ItemType = value;
                    _OnPropertyChanged("ItemType", value);
                }
            }
        }
        #endregion


        #region - 입출력구분

        private IOTypes _IOType;

        /// <summary>
        /// 입출력 구분
        /// </summary>
        public IOTypes IOType
        {
            get { return _IOType; }
            set
            {
                if (_IOType != value)
                {
                    _IOType = value;
                    _OnPropertyChanged("IOType", value);
                }
            }
        }
        #endregion


        #region - 읽기쓰기구분

        private RWTypes _RWType;

        /// <summary>
        /// 읽기/쓰기 구분
        /// </summary>
        public RWTypes RWType
        {
            get { return _RWType; }
            set
            {
                if (_RWType != value)
                {
                    _RWType = value;
                    _OnPropertyChanged("RWType", value);
                }
            }
        }
        #endregion


        #region - 그룹명

        private string _GroupName;

        /// <summary>
        /// 그룹명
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
        #endregion


        #region - 이름

        private string _Name;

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
        #endregion


        #region - 설명

        private string _Description;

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
        #endregion


        #region - 단축명

        private string _Label;

        /// <summary>
        /// 단축명
        /// </summary>
        public string Label
        {
            get { return _Label; }
            set
            {
                if (_Label != value)
                {
                    _Label = value;
                    _OnPropertyChanged("Label", value);
                }
            }
        }
        #endregion


        #region - 단위

        private string _Unit;

        /// <summary>
        /// 단위
        /// </summary>
        public string Unit
        {
            get { return _Unit; }
            set
            {
                if (_Unit != value)
                {
                    _Unit = value;
                    _OnPropertyChanged("Unit", value);
                }
            }
        }
        #endregion


        #region - 참조구분

        /// <summary>
        /// Stored as a single byte. _SetVer1 reads it as Int32 and casts it to byte.
        /// </summary>
        private byte _ReferType;

        /// <summary>
        /// 참조 구분
        /// </summary>
        public byte ReferType
        {
            get { return _ReferType; }
            set
            {
                if (_ReferType != value)
                {
                    _ReferType = value;
                    _OnPropertyChanged("ReferType", value);
                }
            }
        }
        #endregion


        #region - 참조코드

        private Guid _ReferCode;

        /// <summary>
        /// 참조코드
        /// </summary>
        public Guid ReferCode
        {
            get { return _ReferCode; }
            set
            {
                if (_ReferCode != value)
                {
                    _ReferCode = value;
                    _OnPropertyChanged("ReferCode", value);
                }
            }
        }
        #endregion


        #region - 인덱스

        /// <summary>
        /// Unsigned. The DataRow path in ControlItem and _SetVer1 both convert from a signed or
        /// parsed source before assigning.
        /// </summary>
        private uint _Index;

        /// <summary>
        /// 인덱스
        /// </summary>
        public uint Index
        {
            get { return _Index; }
            set
            {
                if (_Index != value)
                {
                    _Index = value;
                    _OnPropertyChanged("Index", value);
                }
            }
        }
        #endregion


        #region - 조작권한

        private int _ControlLevel;

        /// <summary>
        /// 조작 권한
        /// </summary>
        public int ControlLevel
        {
            get { return _ControlLevel; }
            set
            {
                if (_ControlLevel != value)
                {
                    _ControlLevel = value;
                    _OnPropertyChanged("ControlLevel", value);
                }
            }
        }
        #endregion


        #region - 되먹임사용

        private bool _IsUseEcho;

        /// <summary>
        /// 되먹임 사용
        /// </summary>
        public bool IsUseEcho
        {
            get { return _IsUseEcho; }
            set
            {
                if (_IsUseEcho != value)
                {
                    _IsUseEcho = value;
                    _OnPropertyChanged("IsUseEcho", value);
                }
            }
        }
        #endregion


        #region - 초기값 사용

        private bool _InitIsUse;

        /// <summary>
        /// 초기값 사용
        /// </summary>
        public bool InitIsUse
        {
            get { return _InitIsUse; }
            set
            {
                if (_InitIsUse != value)
                {
                    _InitIsUse = value;
                    _OnPropertyChanged("InitIsUse", value);
                }
            }
        }
        #endregion


        #region - 초기시작값 사용

        private bool _InitUseLast;

        /// <summary>
        /// 초기시작값 사용
        /// </summary>
        public bool InitUseLast
        {
            get { return _InitUseLast; }
            set
            {
                if (_InitUseLast != value)
                {
                    _InitUseLast = value;
                    _OnPropertyChanged("InitUseLast", value);
                }
            }
        }
        #endregion


        #region - 초기값

        private string _InitValue;

        /// <summary>
        /// 초기값
        /// </summary>
        public string InitValue
        {
            get { return _InitValue; }
            set
            {
                if (_InitValue != value)
                {
                    _InitValue = value;
                    _OnPropertyChanged("InitValue", value);
                }
            }
        }
        #endregion


        #region - 자료기록사용

        private bool _LogIsUse;

        /// <summary>
        /// 자료기록 사용
        /// </summary>
        public bool LogIsUse
        {
            get { return _LogIsUse; }
            set
            {
                if (_LogIsUse != value)
                {
                    _LogIsUse = value;
                    _OnPropertyChanged("LogIsUse", value);
                }
            }
        }
        #endregion


        #region - 자료기록간격

        /// <summary>
        /// ControlItem compares this against elapsed milliseconds since the last recorded change,
        /// so 0 lets a record happen on any change that passes the minimum check.
        /// </summary>
        private int _LogInterval;

        /// <summary>
        /// 자료기록간격
        /// </summary>
        public int LogInterval
        {
            get { return _LogInterval; }
            set
            {
                if (_LogInterval != value)
                {
                    _LogInterval = value;
                    _OnPropertyChanged("LogInterval", value);
                }
            }
        }
        #endregion


        #region - 자료기록최소값

        private double _LogMinimum;

        /// <summary>
        /// 자료기록최소값
        /// </summary>
        public double LogMinimum
        {
            get { return _LogMinimum; }
            set
            {
                // For double, NaN != NaN is true, so assigning NaN here notifies every time, even
                // when the field already holds NaN.
                if (_LogMinimum != value)
                {
                    _LogMinimum = value;
                    _OnPropertyChanged("LogMinimum", value);
                }
            }
        }
        #endregion


        #region - 경보사용

        private bool _AlarmIsUse;

        /// <summary>
        /// 경보 사용
        /// </summary>
        public bool AlarmIsUse
        {
            get { return _AlarmIsUse; }
            set
            {
                if (_AlarmIsUse != value)
                {
                    _AlarmIsUse = value;
                    _OnPropertyChanged("AlarmIsUse", value);
                }
            }
        }
        #endregion


        #region - 경보우선순위

        private short _AlarmPriority;

        /// <summary>
        /// 경보우선순위
        /// </summary>
        public short AlarmPriority
        {
            get { return _AlarmPriority; }
            set
            {
                if (_AlarmPriority != value)
                {
                    _AlarmPriority = value;
                    _OnPropertyChanged("AlarmPriority", value);
                }
            }
        }
        #endregion


        #region - 경보감시간격

        private int _AlarmInterval;

        /// <summary>
        /// 경보감시간격
        /// </summary>
        public int AlarmInterval
        {
            // Read by ControlItem._CheckAlarm as a millisecond gap. The alarm state is
            // re-evaluated only once more than this many milliseconds have passed since the last
            // check.
            get { return _AlarmInterval; }
            set
            {
                if (_AlarmInterval != value)
                {
                    _AlarmInterval = value;
                    _OnPropertyChanged("AlarmInterval", value);
                }
            }
        }
        #endregion


        #region - 경보최소값

        private double _AlarmMinimum;

        /// <summary>
        /// 경보최소값
        /// </summary>
        public double AlarmMinimum
        {
            get { return _AlarmMinimum; }
            set
            {
                if (_AlarmMinimum != value)
                {
                    _AlarmMinimum = value;
                    _OnPropertyChanged("AlarmMinimum", value);
                }
            }
        }
        #endregion


        #region - 경보등급

        private int _AlarmLevel;

        /// <summary>
        /// 경보등급
        /// </summary>
        public int AlarmLevel
        {
            get { return _AlarmLevel; }
            set
            {
                if (_AlarmLevel != value)
                {
                    _AlarmLevel = value;
                    _OnPropertyChanged("AlarmLevel", value);
                }
            }
        }
        #endregion
        #region - 경보발생반복횟수

        private int _AlarmRepeat;

        /// <summary>
        /// 경보발생반복횟수
        /// </summary>
        public int AlarmRepeat
        {
            get { return _AlarmRepeat; }
            set
            {
                if (_AlarmRepeat != value)
                {
                    _AlarmRepeat = value;
                    _OnPropertyChanged("AlarmRepeat", value);
                }
            }
        }
        #endregion


        #region - 경보반복발생간격

        private int _AlarmRepeatInterval;

        /// <summary>
        /// 경보반복발생간격
        /// </summary>
        public int AlarmRepeatInterval
        {
            get { return _AlarmRepeatInterval; }
            set
            {
                if (_AlarmRepeatInterval != value)
                {
                    _AlarmRepeatInterval = value;
                    _OnPropertyChanged("AlarmRepeatInterval", value);
                }
            }
        }

        #endregion


        #region - 외부연동사용

        private bool _ExternIsUse;

        /// <summary>
        /// 외부연동 사용
        /// </summary>
        public bool ExternIsUse
        {
            get { return _ExternIsUse; }
            set
            {
                if (_ExternIsUse != value)
                {
                    _ExternIsUse = value;
                    _OnPropertyChanged("ExternIsUse", value);
                }
            }
        }
        #endregion


        #region - 외부연동태그이름

        /// <summary>
        /// Defaults to the text "0" rather than null, so _ExternAttributes always has a string to
        /// write unless it is set to null later.
        /// </summary>
        private string _ExternTagName;

        /// <summary>
        /// 외부연동 태그명
        /// </summary>
        public string ExternTagName
        {
            get { return _ExternTagName; }
            set
            {
                if (_ExternTagName != value)
                {
                    _ExternTagName = value;
                    _OnPropertyChanged("ExternTagName", value);
                }
            }
        }
        #endregion


        #region - 외부연동Index

        private uint _ExternIndex;

        /// <summary>
        /// 외부연동 Index
        /// </summary>
        public uint ExternIndex
        {
            get { return _ExternIndex; }
            set
            {
                if (_ExternIndex != value)
                {
                    _ExternIndex = value;
                    _OnPropertyChanged("ExternIndex", value);
                }
            }
        }
        #endregion


        #region - 외부연동번호

        private byte _ExternNumber;

        /// <summary>
        /// 외부 연동 번호
        /// </summary>
        public byte ExternNumber
        {
            get { return _ExternNumber; }
            set
            {
                if (_ExternNumber != value)
                {
                    _ExternNumber = value;
                    _OnPropertyChanged("ExternNumber", value);
                }
            }
        }
        #endregion
        #endregion


        #region 생성자

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="item"></param>
        protected _ItemBase(_ItemBase item)
            : this()
        {
            // this() runs first, so every property already holds its default before _Update
            // copies. A null item therefore leaves a default item with its own fresh UniqueId.
            _Update(item);
        }

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="version"></param>
        /// <param name="element"></param>
        protected _ItemBase(string version, XElement element)
            : this()
        {
            // this() runs first, so any property that _SetVer1 does not reach keeps its default.
            // ControlItem's DataRow constructor arrives here with both arguments null, which
            // leaves every default in place before it fills the properties from the row.
            _Set(version, element);
        }

        /// <summary>
        /// 생성자
        /// </summary>
        protected _ItemBase()
        {
            // Assigning through the setters means each value that differs from the field's initial
            // value (Guid.Empty, 0, false or null) goes through _OnPropertyChanged. No
            // PropertyChanged handler can be attached yet, so only the virtual
            // _OnPropertyChangedOverride is reached, and it runs before any derived constructor
            // body.
            UniqueId = Guid.NewGuid();
            // Equal to the field's initial 0, so the guard skips it and nothing is raised. The
            // same happens for the false and zero assignments further down.
            Id = 0;

            IsEnable = true;

            ItemType = TagItemTypes.Unknown;
            IOType = IOTypes.InOut;
            RWType = RWTypes.ReadWrite;

            GroupName = "No Group";
            Name = "Tag Name";
            Description = "Tag Description";
            Label = "Tag Label";
            Unit = "";

            ReferType = 0xFF;
            // A second Guid.NewGuid() call, separate from the one for UniqueId.
            ReferCode = Guid.NewGuid();
            Index = 1;
            ControlLevel = 100;

            IsUseEcho = true;

            // With both flags false, ControlItem never raises WriteLastValue, because it requires
            // InitIsUse and InitUseLast to be true together.
            InitIsUse = false;
            InitUseLast = false;
            InitValue = "0.0";


            // Logging starts disabled, so ControlItem.__OnWriteValue raises nothing until LogIsUse
            // is set.
            LogIsUse = false;
            LogInterval = 0;
            LogMinimum = 0;

            AlarmIsUse = false;
            AlarmPriority = 10000;
            AlarmInterval = 0;
            AlarmMinimum = 0;
            AlarmLevel = 100;
            AlarmRepeat = 1;
            AlarmRepeatInterval = 10000;

            ExternIsUse = false;
            ExternTagName = "0";
            ExternIndex = 0;
            ExternNumber = 227;
        }

        /// <summary>
        /// 다른 항목의 정보를 복사
        /// </summary>
        /// <param name="item"></param>
        private void _Update(_ItemBase item)
        {
            // A null source copies nothing and leaves the defaults from the parameterless
            // constructor.
            if (item != null)
            {
                // The source's UniqueId replaces the Guid generated in the default constructor, so
                // the copy and the original report the same UniqueId.
                UniqueId = item.UniqueId;
                Id = item.Id;

                IsEnable = item.IsEnable;

                ItemType = item.ItemType;
                IOType = item.IOType;
                RWType = item.RWType;

                GroupName = item.GroupName;
                Name = item.Name;
                Description = item.Description;
                Label = item.Label;
                Unit = item.Unit;

                ReferType = item.ReferType;
                ReferCode = item.ReferCode;
                Index = item.Index;
                ControlLevel = item.ControlLevel;

                IsUseEcho = item.IsUseEcho;

                InitIsUse = item.InitIsUse;
                InitUseLast = item.InitUseLast;
                InitValue = item.InitValue;

                LogIsUse = item.LogIsUse;
                LogInterval = item.LogInterval;
                LogMinimum = item.LogMinimum;

                AlarmIsUse = item.AlarmIsUse;
                AlarmPriority = item.AlarmPriority;
                AlarmInterval = item.AlarmInterval;
                AlarmMinimum = item.AlarmMinimum;
                AlarmLevel = item.AlarmLevel;
                AlarmRepeat = item.AlarmRepeat;
                AlarmRepeatInterval = item.AlarmRepeatInterval;

                ExternIsUse = item.ExternIsUse;
                ExternTagName = item.ExternTagName;
                ExternIndex = item.ExternIndex;
                ExternNumber = item.ExternNumber;
            }
        }

        /// <summary>
        /// XML Version 1 정보 설정
        /// </summary>
        private void _SetVer1(XElement element)
        {
            // All reads share one try. If any attribute read or cast throws, the exception is
            // dropped: properties assigned before it keep their XML values and the rest keep the
            // constructor defaults.
            try
            {
                UniqueId = element.Attribute("unique-id").Guid();
                Id = element.Attribute("id").Int32();

                IsEnable = element.Attribute("is-enable").Boolean();

                // The three enums are written as byte by _SummaryAttributes and read back here as
                // Int32 before the cast, so the attribute names and values line up for a round
                // trip.
                ItemType = (TagItemTypes)element.Attribute("item-type").Int32();
                IOType = (IOTypes)element.Attribute("io-type").Int32();
                RWType = (RWTypes)element.Attribute("rw-type").Int32();

                GroupName = element.Attribute("group-name").String();
                Name = element.Attribute("name").String();
                Description = element.Attribute("description").String();
                Label = element.Attribute("label").String();
                Unit = element.Attribute("unit").String();

                ReferType = (byte)element.Attribute("refer-type").Int32();
                ReferCode = element.Attribute("refer-code").Guid();
                Index = element.Attribute("index").UInt32();
                ControlLevel = element.Attribute("control-level").Int32();

                IsUseEcho = element.Attribute("is-use-echo").Boolean();

                InitIsUse = element.Attribute("init-is-use").Boolean();
                InitUseLast = element.Attribute("init-use-last").Boolean();
                InitValue = element.Attribute("init-value").String();

                LogIsUse = element.Attribute("log-is-use").Boolean();
                LogInterval = element.Attribute("log-interval").Int32();
                LogMinimum = element.Attribute("log-minimum").Double();

                AlarmIsUse = element.Attribute("alarm-is-use").Boolean();
                AlarmPriority = (short)element.Attribute("alarm-priority").Int32();
                AlarmInterval = element.Attribute("alarm-interval").Int32();
                AlarmMinimum = element.Attribute("alarm-minimum").Double();
                AlarmLevel = element.Attribute("alarm-level").Int32();
                AlarmRepeat = element.Attribute("alarm-repeat").Int32();
                AlarmRepeatInterval = element.Attribute("alarm-repeat-interval").Int32();

                // These four attribute names are the ones _ExternAttributes writes, so the
                // external-link settings are read in the same pass as the summary.
                ExternIsUse = element.Attribute("extern-is-use").Boolean();
                ExternTagName = element.Attribute("extern-tag-name").String();
                ExternIndex = element.Attribute("extern-index").UInt32();
                ExternNumber = (byte)element.Attribute("extern-number").Int32();

            }
            catch (Exception) { }
        }
        /// <summary>
        /// XML 정보 설정
        /// </summary>
        /// <param name="element"></param>
        private void _Set(string version, XElement element)
        {
            try
            {
                // A null element skips reading entirely, which is how the DataRow path in
                // ControlItem keeps the defaults. The outer catch also covers anything _SetVer1
                // lets escape.
                if (element != null)
                {
                    // The switch has only a default branch, so every version string, null
                    // included, is read with the version 1 layout.
                    switch (version)
                    {
                        default:
                            {
                                _SetVer1(element);
                            }
                            break;
                    }
                }
            }
            catch (Exception) { }
        }
        #endregion


        #region 이벤트

        /// <summary>
        /// 속성 변경 이벤트
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion


        #region Private 도우미 메서드

        /// <summary>
        /// 속성값 변경 이벤트 발생기
        /// </summary>
        /// <param name="name">속성 명</param>
        /// <param name="value">속성 값 (이벤트아규먼트에서는 사용하지 않음)</param>
        protected void _OnPropertyChanged(string name, object value)
        {
            /// 속성값 변경에 대한 이벤트 발생
            ///
            PropertyChanged?.Invoke(this,
                new PropertyChangedEventArgs(name));

            /// override 연결
            ///
            _OnPropertyChangedOverride(name, value);
        }
        #endregion


        #region Protected helper method

        /// <summary>
        /// 요약정보들을을 Attributes 로 변환
        /// </summary>
        /// <returns></returns>
        protected XAttribute[] _SummaryAttributes()
        {
            // Attribute names mirror those read in _SetVer1. The enum values are narrowed to byte,
            // and the five descriptive strings fall back to an empty string when null. The
            // remaining values are passed as they are.
            return new XAttribute[]
            {
                new XAttribute("unique-id", UniqueId),
                new XAttribute("id", Id),

                new XAttribute("is-enable", IsEnable),

                new XAttribute("item-type", (byte)ItemType),
                new XAttribute("io-type", (byte)IOType ),
                new XAttribute("rw-type", (byte)RWType),

                new XAttribute("name", Name??""),
                new XAttribute("description", Description??""),
                new XAttribute("group-name", GroupName??""),
                new XAttribute("label", Label??""),
                new XAttribute("unit", Unit??""),

                new XAttribute("refer-type", ReferType),
                new XAttribute("refer-code", ReferCode),
                new XAttribute("index", Index),
                new XAttribute("control-level", ControlLevel),

                new XAttribute("is-use-echo", IsUseEcho),

                new XAttribute("init-is-use", InitIsUse),
                new XAttribute("init-use-last", InitUseLast),
                new XAttribute("init-value", InitValue),

                new XAttribute("log-is-use", LogIsUse),
                new XAttribute("log-interval", LogInterval),
                new XAttribute("log-minimum", LogMinimum),

                new XAttribute("alarm-is-use", AlarmIsUse),
                new XAttribute("alarm-priority", AlarmPriority),
                new XAttribute("alarm-interval", AlarmInterval),
                new XAttribute("alarm-minimum", AlarmMinimum),
                new XAttribute("alarm-level", AlarmLevel),
                new XAttribute("alarm-repeat", AlarmRepeat),
                new XAttribute("alarm-repeat-interval", AlarmRepeatInterval),
            };
        }

        /// <summary>
        /// 외부 연동 정보를 Attributes 로 변환
        /// </summary>
        /// <returns></returns>
        protected XAttribute[] _ExternAttributes()
        {
            // The external-link attributes are kept in their own array. SummaryToXml passes both
            // arrays to XElement, which adds each array member as an individual attribute.
            return new XAttribute[]
            {
                new XAttribute("extern-is-use", ExternIsUse),
                new XAttribute("extern-tag-name", ExternTagName),
                new XAttribute("extern-index", ExternIndex),
                new XAttribute("extern-number", ExternNumber),
            };
        }
        #endregion


        #region 개체 도우미 메서드

        /// <summary>
        /// 요약 정보를 XElement 로 반환
        /// </summary>
        /// <returns></returns>
        public virtual XElement SummaryToXml()
        {
            // Produces a "Tag" element carrying the summary attributes followed by the external
            // ones. It is virtual, so derived items can add to or replace this output.
            return new XElement(XML_NAME,
                _SummaryAttributes(),
                _ExternAttributes());
        }
        #endregion


        #region Event Handler

        /// <summary>
        /// 속성값 변경 이벤트 발생시 override 연결 용
        /// </summary>
        /// <param name="name">속성 명</param>
        /// <param name="value">속성 값 (이벤트아규먼트에서는 사용하지 않음)</param>
        protected virtual void _OnPropertyChangedOverride(string name, object value)
        {
        }
        #endregion


        #region 정적 메서드

        /// <summary>
        /// 지정된 형식의 바이트 배열을 실수로 변환
        /// bool 은 0 이 아닌값
        /// </summary>
        /// <param name="formatType">변환 전 형식</param>
        /// <param name="data">바이트 배열</param>
        /// <returns>변환된 실수</returns>
        public static double Bytes2Double(FormatTypes formatType, byte[] data)
        {
            // ControlItem declares a static method with the same signature and body. Every case
            // reads from offset 0 using BitConverter, which follows the machine's byte order. A
            // null buffer, or one shorter than the chosen type, throws instead of returning.
            switch (formatType)
            {
            // The first byte is reinterpreted as signed: 0xFF becomes (sbyte)-1 and returns -1.0,
            // whereas the UInt8 case below returns 255.0 for the same byte.
            case FormatTypes.Int8: return (sbyte)data[0];
            // On a little-endian machine, bytes {0x34, 0x12} give 0x1234, which is 4660.0.
            case FormatTypes.Int16: return BitConverter.ToInt16(data, 0);
            case FormatTypes.Int32: return BitConverter.ToInt32(data, 0);
            case FormatTypes.Int64: return BitConverter.ToInt64(data, 0);
            case FormatTypes.UInt8: return data[0];
            case FormatTypes.UInt16: return BitConverter.ToUInt16(data, 0);
            case FormatTypes.UInt32: return BitConverter.ToUInt32(data, 0);
            // Values above 2^53 cannot all be held exactly in a double: 2^53 + 1 comes back as
            // 2^53.
            case FormatTypes.UInt64: return BitConverter.ToUInt64(data, 0);
            // The float is widened to double without change, so 0.1f returns 0.100000001490116…,
            // not 0.1.
            case FormatTypes.Float: return BitConverter.ToSingle(data, 0);
            case FormatTypes.Double: return BitConverter.ToDouble(data, 0);
            // The raw first byte is returned without normalizing: 0x00 gives 0.0, but 0x02 gives
            // 2.0 rather than 1.0.
            case FormatTypes.Boolean: return data[0];
            }

            // Reached only for a format not listed above. NaN lets a caller tell that case apart
            // from a real zero with double.IsNaN.
            return double.NaN;
        }
        #endregion
    }
}
