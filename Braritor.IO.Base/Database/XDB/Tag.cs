/*
 * Reads tbl_tag with all columns through _Provider's _Selected. GetItems(Guid) filters on io_code,
 * while GetItems() passes no filter and returns every row. A null result becomes the message "Item
 * is null". Any exception is stored in ErrorMessage and null is returned, and TagModel reads that
 * message through ITag.ErrorMessage.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using XDb.Connector;

namespace Braritor.IO.Base.Database.XDB
{
    public class Tag : _Provider, ITag
    {
        #region 생성자
        public Tag(string connectionString) : base(connectionString) { }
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
                var tableName = "tbl_tag";
                var columnName = "*";
                // The Guid is written in hyphenated text form inside quotes, as in io_code='…'.
                var where = string.Format("io_code='{0}'", ioCode);
                var data = _Selected(tableName, columnName, where);
                if (data == null)
                    throw new NullReferenceException("Item is null");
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
                var tableName = "tbl_tag";
                var columnName = "*";
                // This uses the _Selected overload without a where argument, so no enable or code
                // filter is applied.
                var data = _Selected(tableName, columnName);
                if (data == null)
                    throw new NullReferenceException("Item is null");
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
        string ITag.ErrorMessage => ErrorMessage;

        #endregion
    }

}
