/*
 * Wraps an IIODriver source behind _ModelBase and turns its null-on-failure results into a null
 * return, with the reason copied into this model's ErrorMessage. The base constructor calls
 * _Initialize, which creates the driver only when DatabaseType is "xdb". For any other type
 * _IODriver stays null, so both GetItems overloads fail with the message "Item". Callers should
 * check for a null DataTable and then read ErrorMessage.
 */
using System.Data;
using System;
using Braritor.IO.Base;
using Braritor.IO.Base.Database.XDB;
namespace Braritor.IO.Base.Database
{
    public class IODriverModel : _ModelBase
    {
        #region 필드 (1)

        private IIODriver _IODriver;

        #endregion 필드

        #region 생성자 (1)

        /// <summary>
        ///   <para>Initializes a new instance of the</para>
        ///   <para>IODriverModel class.</para>
        /// </summary>
        public IODriverModel(string databaseType, string connectionString)
            : base(databaseType, connectionString)
        { }

        #endregion 생성자

        #region 메서드 (5)

        // 공용 메서드 (3)

        public DataTable GetItems(Guid ioCode)
        {
            try
            {
                // This is reached for every database type except xdb, because _Initialize creates
                // no driver for the others.
                if (_IODriver == null) throw new System.NullReferenceException("Item");
                var data = _IODriver.GetItems(ioCode);
                // The driver reports failure by returning null and setting its own ErrorMessage.
                // That text is rethrown so the catch below copies it into this model.
                if (data == null)
                    throw new System.Exception(_IODriver.ErrorMessage);
                return data;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return null;
            }
        }

        public DataTable GetItems()
        {
            try
            {
                if (_IODriver == null) throw new System.NullReferenceException("Item");
                var data = _IODriver.GetItems();
                if (data == null)
                    throw new System.Exception(_IODriver.ErrorMessage);
                return data;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return null;
            }
        }

        #endregion 메서드

        protected override void _Initialize()
        {
            switch (DatabaseType)
            {
                // DatabaseType is lower-cased by _ModelBase, so "XDB" also matches. The listed
                // types fall through to default and leave _IODriver null.
                case "xdb": _IODriver = new IODriver(ConnectionString); break;
                case "mssql":
                case "sqlite":
                case "ado":
                case "ocfs":
                default:
                    break;
            }
        }
    }
}
