/*
 * Base for the database models. It stores a database type and a connection string, and then lets
 * the subclass build its data source. The public constructor sets both properties before calling
 * the virtual _Initialize. This lets overrides such as IODriverModel's read them to choose and
 * construct a provider. ErrorMessage is settable by subclasses, which write failures there instead
 * of throwing.
 */
using System;
using Braritor.IO.Base;
using Braritor.IO.Base.Database.XDB;

namespace Braritor.IO.Base.Database
{
    public class _ModelBase
    {
        #region 프로퍼티 (3)

        private string _DatabaseType;

        #region : 데이터베이스 형식

        /// <summary>
        ///   <para>i.e. "MSSQL", "XDB", "OFCS", "SQLite"</para>
        /// </summary>
        public string DatabaseType
        {
            // The value is lower-cased on every read, so subclasses can compare against lower-case
            // names only. A null type stays null.
            get => _DatabaseType?.ToLower();
            private set
            {
                if (_DatabaseType != value)
                    _DatabaseType = value;
            }
        }
        #endregion

        #region : 연결 문자열

        /// <summary>
        /// 연결 문자열
        /// </summary>
        public string ConnectionString { get; private set; }
        #endregion

        #region : 오류 메시지
        public string ErrorMessage { get; protected set; }

        #endregion

        #endregion 프로퍼티

        #region 생성자 (1)

        /// <summary>
        /// Hidden so that a model cannot be created without a type and a connection string.
        /// </summary>
        private _ModelBase() { }

        /// <summary>
        ///   <para>Initializes a new instance of the</para>
        ///   <para>_ModelBase class.</para>
        /// </summary>
        public _ModelBase(string databaseType, string connectionString)
            : this()
        {
            DatabaseType = databaseType;
            ConnectionString = connectionString;
            // This virtual call runs the subclass override from the base constructor, before the
            // subclass constructor body. The assignments above must come first because the
            // override reads them.
            _Initialize();
        }

        #endregion 생성자

        #region 메서드 (1)

        // 보호된, 재정의 가능한, 메서드 (1)

        protected virtual void _Initialize() { }

        #endregion 메서드
    }
}
