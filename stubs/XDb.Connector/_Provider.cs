// Stand-in for the maker's XDB connector (XDb.Connector), which is not served:
// only what the XDB providers of Braritor.IO.Base call, handed on to MySqlConnector against MariaDB.
using System;
using System.Data;
using MySqlConnector;

namespace XDb.Connector
{
    /// <summary>
    /// XDB 데이터 제공자 (대체 구현)
    /// </summary>
    public class _Provider
    {
        #region 필드

        /// <summary>
        /// 연결 문자열
        /// </summary>
        private readonly string _ConnectionString;

        #endregion

        #region 프로퍼티

        /// <summary>
        /// 오류 메시지
        /// </summary>
        public string ErrorMessage { get; protected set; }

        #endregion

        #region 생성자

        public _Provider(string connectionString)
        {
            this._ConnectionString = connectionString;
        }

        #endregion

        #region 메서드

        /// <summary>
        /// SELECT columns FROM table [WHERE where] 결과를 반환합니다. 실패하면 null.
        /// </summary>
        protected DataTable _Selected(string table, string columns, string where = null)
        {
            try
            {
                var query = string.Format("SELECT {0} FROM {1}", columns, table);
                if (!string.IsNullOrEmpty(where))
                    query += " WHERE " + where;

                using (var connection = new MySqlConnection(this._ConnectionString))
                using (var command = new MySqlCommand(query, connection))
                using (var adapter = new MySqlDataAdapter(command))
                {
                    var data = new DataTable(table);
                    adapter.Fill(data);
                    return data;
                }
            }
            catch (Exception ex)
            {
                this.ErrorMessage = ex.Message;
                return null;
            }
        }

        #endregion
    }
}
