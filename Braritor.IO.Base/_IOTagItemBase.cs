/*
 * Holds one tag's current value as text and is built from a DataRow with name, index, number, IO
 * code and polling flag. Values arrive by two paths. The protected _Changed stores and announces
 * the text only when it differs from the stored value. The public Update formats a typed value by
 * InterfaceFormatTypes and always stores and announces it. Both paths go through _SetValue, which
 * keeps the replaced text in _ValueOld. Listeners can use the INotifyPropertyChanged event, which
 * names "Value", or the ValueChanged and ValueUpdated delegates, which carry the new text.
 */
using System;
using System.ComponentModel;
using System.Data;
using Braritor.Interface;

namespace Braritor.IO.Base
{
    public class _IOTagItemBase : INotifyPropertyChanged
    {
        #region 필드 (3)

        private string _ValueOld;

        /// <summary>
        /// This is the backing text for Value. It stays null until the first _Changed or Update
        /// call.
        /// </summary>
        private string _ValueNew;

        #endregion 필드

        #region 이벤트 (3)

        /// <summary>
        /// <p>Value 항목값이 변경되면 발생됩니다.</p>
        /// <p param="_IOTagItemBase">this</p>
        /// p>param="">변경된 값</p>
        /// </summary>
        public Action<_IOTagItemBase, string> ValueChanged;

        /// <summary>
        /// <p>Update로 업데이트 명령후 실행됩니다.</p>
        /// <p param="_IOTagItemBase">this</p>
        /// </summary>
        public Action<_IOTagItemBase, string> ValueUpdated;

        #endregion 이벤트

        #region 프라퍼티 (6)

        /// <summary>
        /// : 출력 변수를 반환합니다.
        /// </summary>
        public string Value
        {
            get
            {
                return _ValueNew;
            }
        }

        /// <summary>
        /// : 출력 변수를 Double형 반환합니다.
        /// </summary>
        public double Value2Double
        {
            get
            {
                // The text is parsed with the current culture. A null or non-numeric value gives
                // 0, so a real 0 looks the same as an unparsable one.
                if (double.TryParse(Value, out double d))
                    return d;
                else
                    return 0;
            }
        }

        /// <summary>
        /// : Item index 
        /// </summary>
        public uint Index { get; private set; }

        /// <summary>
        /// : Item name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// : Item number
        /// </summary>
        public byte Number { get; private set; }

        public Guid IOCode { get; private set; }

        public bool IsUsePolling { get; private set; }

        #endregion 프라퍼티

        #region 생성자 (1)

        private _IOTagItemBase() { }

        /// <summary>
        ///   <para>Initializes a new instance of the</para>
        ///   <para>_IOTagItemBase class.</para>
        /// </summary>
        public _IOTagItemBase(DataRow row) : this()
        {
            Name = row.Field<string>("extern_tag_name");
            // The column is read as int and cast to uint, so a value of -1 wraps to 4294967295
            // instead of failing.
            Index = (uint)row.Field<int>("extern_index");
            // The column must hold a byte, because Field<byte> does not convert from other integer
            // types.
            Number = row.Field<byte>("extern_number");
            IOCode = row.Field<Guid>("io_code");
            IsUsePolling = row.Field<bool>("is_use_polling");
        }

        #endregion 생성자

        /// <summary>
        /// : 변수 값을 설정합니다.
        /// <param name="value">값</param>
        /// <param name="force">강제모드</param>
        /// <returns>출력됨(true) or 출력안됨(false)</returns>
        /// </summary>
        private bool _SetValue(string value, bool force)
        {
            // The check uses ordinal string equality, and force skips it. For example, with "5"
            // stored, passing "5" with force false changes nothing and returns false.
            if (force || _ValueNew != value)
            {
                _ValueOld = _ValueNew;
                _ValueNew = value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// : 값이 변경된경우 호출됩니다.
        /// <param name="value">변경된 값</param>
        /// <returns>NONE</returns>
        /// </summary>
        protected void _Changed(string value)
        {
            // Notifications go out only when _SetValue reports a change. Repeating the same value
            // raises neither PropertyChanged nor ValueChanged.
            if (_SetValue(value, false))
            {
                _OnPropertyChanged("Value", value);
                ValueChanged?.Invoke(this, value);
            }
        }

        /// <summary>
        /// The value argument is dropped because PropertyChangedEventArgs carries only the name.
        /// Handlers must read Value to get the new text.
        /// </summary>
        protected void _OnPropertyChanged(string name, object value) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        #region : Item 데이터를 강제로 출력합니다.

        /// <summary>
        /// Item 데이터를 강제로 출력합니다.
        /// </summary>
        /// <param name="formatType">InterfaceFormatTypes</param>
        /// <param name="data">data</param>
        /// <returns>None</returns>
        public void Update(InterfaceFormatTypes formatType, object data)
        {
            // If formatType matches no case, the stored text stays "0.0". Each case unboxes data
            // to exactly that type, so a boxed int passed as Int16 throws InvalidCastException to
            // the caller.
            string val = "0.0";
            switch (formatType)
            {
                case InterfaceFormatTypes.Int8: val = ((sbyte)data).ToString(); break;
                case InterfaceFormatTypes.Int16: val = ((System.Int16)data).ToString(); break;
                case InterfaceFormatTypes.Int32: val = ((System.Int32)data).ToString(); break;
                case InterfaceFormatTypes.Int64: val = ((System.Int64)data).ToString(); break;
                case InterfaceFormatTypes.UInt8: val = ((System.Byte)data).ToString(); break;
                case InterfaceFormatTypes.UInt16: val = ((System.UInt16)data).ToString(); break;
                case InterfaceFormatTypes.UInt32: val = ((System.UInt32)data).ToString(); break;
                case InterfaceFormatTypes.UInt64: val = ((System.UInt64)data).ToString(); break;
                // Single and Double are formatted with the current culture, the same culture
                // Value2Double parses with.
                case InterfaceFormatTypes.FP32: val = ((System.Single)data).ToString(); break;
                case InterfaceFormatTypes.FP64: val = ((System.Double)data).ToString(); break;
                case InterfaceFormatTypes.Boolean:
                // Boolean and Bit both store true as "1" and false as "0".
                case InterfaceFormatTypes.Bit: val = ((bool)data ? 1 : 0).ToString(); break;
                case InterfaceFormatTypes.ASCII: val = (data.ToString()); break;
                // SmartBit expects a boxed byte and stores it as its decimal text.
                case InterfaceFormatTypes.SmartBit: val = ((Byte)data).ToString(); break;
            }
            // Because force is true, the value is stored and announced even when it is unchanged.
            // Unlike _Changed, this path raises ValueUpdated and not ValueChanged.
            _SetValue(val, true);
            _OnPropertyChanged("Value", val);
            ValueUpdated?.Invoke(this, val);
        }
        #endregion

        #region 재정의 (1)

        /// <summary>
        ///   <para>Item 연결 리스트에 출력되는 문자열</para>
        /// </summary>
        public override string ToString()
        {
            // This joins Index and Name with a dot. For example, Index 3 and Name "Temp" give
            // "3.Temp".
            return string.Format("{0}.{1}", Index, Name);
        }

        #endregion 재정의

        /// <summary>
        /// _OnPropertyChanged raises this for both _Changed and Update. ValueChanged and
        /// ValueUpdated are plain delegate fields rather than events, so outside code can replace
        /// or invoke them.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
