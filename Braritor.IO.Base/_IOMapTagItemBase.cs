/*
 * Holds one row of the driver map, with the address text and the tag code it points to.
 */
using System;
using System.Data;

namespace Braritor.IO.Base
{
    public class _IOMapTagItemBase
    {
        public string Address { get; private set; } = null;

        public Guid TagCode { get; private set; } = Guid.Empty;
        #region 생성자
        private _IOMapTagItemBase() { }

        /// <summary>
        ///   <para>Initializes a new instance of the</para>
        ///   <para>_IOMapTagItemBase class.</para>
        /// </summary>
        public _IOMapTagItemBase(DataRow row)
            : this()
        {
            // Both columns must exist in the row. A null tag_code cannot be read as a non-nullable
            // Guid.
            Address = row.Field<string>("address");
            TagCode = row.Field<Guid>("tag_code");
        }
        #endregion
    }
}
