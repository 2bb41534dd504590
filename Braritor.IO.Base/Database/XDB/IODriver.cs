/*
 * Reads enabled rows of tbl_io_driver through _Provider's _Selected, selecting all columns. One
 * overload filters to a single unique_id, and the other returns every enabled driver. A null
 * result or any exception leaves the message in ErrorMessage and returns null. The
 * IIODriver.ErrorMessage member exposes that same message to IODriverModel.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using XDb.Connector;

namespace Braritor.IO.Base.Database.XDB
{
    public class IODriver : _Provider, IIODriver
    {
        #region 생성자
        public IODriver(string connectionString) : base(connectionString) { }
        #endregion

        #region 메서드 (3)

        // 공용 메서드 (2)

        /// <summary>
        /// Item 목록 요청
        /// </summary>
        public DataTable GetItems(Guid ioCode)
        {
            try
            {
                var tableName = "tbl_io_driver";
                var columnName = "*";
                // The bool formats as "True", so the filter reads is_enable=True AND
                // unique_id='…'. The Guid appears in its hyphenated 36-character form inside
                // quotes.
                var where = string.Format("is_enable={0} AND unique_id='{1}'", true, ioCode);
                var data = _Selected(tableName, columnName, where);
                // A null from _Selected is turned into the message "Data" so callers receive a
                // reason.
                if (data == null)
                    throw new Exception("Data");
                return data;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return null;
            }
        }
        /// <summary>
        /// 프로젝트 Item 요청
        /// </summary>
        public DataTable GetItems()
        {
            try
            {
                var tableName = "tbl_io_driver";
                var columnName = "*";
                // Only the enable flag is filtered here, so every enabled driver row is returned.
                var where = string.Format("is_enable={0}", true);
                var data = _Selected(tableName, columnName, where);
                if (data == null)
                    throw new Exception("Data");
                return data;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return null;
            }
        }
        /// <summary>
        /// 오류 메시지
        /// </summary>
        string IIODriver.ErrorMessage => ErrorMessage;

        #endregion
    }
}
