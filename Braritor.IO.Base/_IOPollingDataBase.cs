/*
 * Holds one polling definition copied from a DataRow. Fields cover the data type, the base address
 * and count, LS base, slot and domain values, a Modbus function code and a user format string.
 * Every value except the Modbus function must be present with exactly the stored type. The
 * constructor reads each column once, and the properties cannot change afterwards.
 */
using System;
using System.Data;

namespace Braritor.IO.Base
{
    public class _IOPollingDataBase
    {
        public bool IsEnable { get; private set; }

        public byte DataType { get; private set; }

        public int BaseAddress { get; private set; }

        public int Count { get; private set; }

        public int LsBaseNumber { get; private set; }

        public int LsSlotNumber { get; private set; }

        public byte LsDomainType { get; private set; }

        public byte ModbusFunction { get; private set; }

        public string UserDefineFormat { get; private set; }

        #region 생성자
        protected _IOPollingDataBase() { }

        /// <summary>
        ///   <para>Initializes a new instance of the</para>
        ///   <para>_IOPollingDataBase class.</para>
        /// </summary>
        public _IOPollingDataBase(DataRow row)
            : this()
        {
            IsEnable = row.Field<bool>("is_enable");
            DataType = row.Field<byte>("data_type");
            BaseAddress = row.Field<int>("base_address");
            Count = row.Field<int>("count");
            LsBaseNumber = row.Field<int>("ls_base_number");
            LsSlotNumber = row.Field<int>("ls_slot_number");
            LsDomainType = row.Field<byte>("ls_domain_type");
            // Any exception reading modbus_function falls back to 3. Examples are a missing
            // column, a null value or a value not stored as a byte.
            try
            {
                ModbusFunction = row.Field<byte>("modbus_function");
            }
            catch
            {
                ModbusFunction = 3;
            }
            // user_define_format must be non-null. Trim removes leading and trailing whitespace.
            UserDefineFormat = row.Field<string>("user_define_format").Trim();
        }
        #endregion
    }
}
