/*
 * Wraps an ITag source behind _ModelBase and gives tag rows either for one IO code or for all
 * tags. The source's null-on-failure results become a null return, with the reason in this model's
 * ErrorMessage. The base constructor calls _Initialize, and a source exists only when DatabaseType
 * is "xdb". Otherwise _Tag stays null, and every call fails with "Item".
 */
using System.Data;
using System;
using Braritor.IO.Base;
using Braritor.IO.Base.Database.XDB;
namespace Braritor.IO.Base.Database
{
    public class TagModel : _ModelBase
    {
        #region 필드 (1)

        private ITag _Tag;

        #endregion 필드

        #region 생성자 (1)

        /// <summary>
        ///   <para>Initializes a new instance of the</para>
        ///   <para>TagModel class.</para>
        /// </summary>
        public TagModel(string databaseType, string connectionString)
            : base(databaseType, connectionString)
        { }

        #endregion 생성자

        #region 메서드 (5)

        // 공용 메서드 (3)

        public DataTable GetItems(Guid ioCode)
        {
            try
            {
                // _Tag is set only by _Initialize for xdb. Any other type ends up here.
                if (_Tag == null) throw new System.NullReferenceException("Item");
                var data = _Tag.GetItems(ioCode);
                // The source's ErrorMessage is rethrown so the single catch path records it on
                // this model.
                if (data == null)
                    throw new System.Exception(_Tag.ErrorMessage);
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
                if (_Tag == null) throw new System.NullReferenceException("Item");
                var data = _Tag.GetItems();
                if (data == null)
                    throw new System.Exception(_Tag.ErrorMessage);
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
                // DatabaseType is already lower-cased, so matching on "xdb" also accepts other
                // casings.
                case "xdb": _Tag = new Tag(ConnectionString); break;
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
