/*
 * Inserts rows straight into tbl_io_driver, tbl_tag, tbl_io_driver_map and tbl_io_driver_map_tag
 * through TestSetup.Execute, reads them back through IODriverModel, TagModel and IOMapModel, and
 * checks which rows come back and how the item classes read their columns. Each inserted driver,
 * tag or map row is keyed by a fresh Guid, and _Rows picks rows by that Guid. Tests therefore
 * never count a whole table, so rows other tests put into the same tables do not change the
 * result. The last test gives the models an unknown type or a closed port and expects every read
 * to return null and leave ErrorMessage set.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Braritor.Data;
using Braritor.Data.Tag;
using Braritor.IO.Base;
using Braritor.IO.Base.Database;
using Xunit;

namespace Braritor.Tests.Database
{
    public class XdbModelTests
    {
        /// <summary>
        /// Lets the tests build a ControlItem directly from a tag DataRow through the base
        /// constructor.
        /// </summary>
        private sealed class _TagItem : ControlItem
        {
            public _TagItem(DataRow row) : base(row) { }
        }

        /// <summary>
        /// Inserts one driver with a new unique_id and returns that id. The flag is written as 1 or
        /// 0, the name is always 'drv', and the defaults serve tests that only care about the
        /// enabled state.
        /// </summary>
        private static Guid _Driver(bool enable, byte system = 1, byte type = 2, string service = "svc", string topic = "tp")
        {
            var code = Guid.NewGuid();
            TestSetup.Execute(string.Format(
                "INSERT INTO tbl_io_driver (unique_id, is_enable, name, driver_system, driver_type, service_name, topic_name) VALUES ('{0}', {1}, 'drv', {2}, {3}, '{4}', '{5}')",
                code, enable ? 1 : 0, system, type, service, topic));
            return code;
        }

        /// <summary>
        /// Inserts one tag for the given IO. Columns not listed here are left to the table, and
        /// polling is written as 1 or 0.
        /// </summary>
        private static void _Tag(Guid io, string name, int index, byte number, bool polling)
        {
            TestSetup.Execute(string.Format(
                "INSERT INTO tbl_tag (io_code, extern_tag_name, extern_index, extern_number, is_use_polling) VALUES ('{0}', '{1}', {2}, {3}, {4})",
                io, name, index, number, polling ? 1 : 0));
        }

        /// <summary>
        /// The table is asserted non-null first, so a model that returned null fails here rather
        /// than inside LINQ. The result is an empty array when no row matches, and
        /// Field&lt;Guid&gt; requires the column to hold Guids.
        /// </summary>
        private static DataRow[] _Rows(DataTable table, string column, Guid code)
        {
            Assert.NotNull(table);
            return table.Rows.Cast<DataRow>().Where(r => r.Field<Guid>(column) == code).ToArray();
        }

        [Fact]
        public void IODriverModel_GetItems_ReturnsEnabledDriversOnly_WithColumnsTheViewModelReads()
        {
            // 0xE3 and 5 differ from the helper defaults and from each other, so swapped
            // driver_system and driver_type columns would fail the check.
            var enabled = _Driver(true, 0xE3, 5, "svc-a", "topic-a");
            var disabled = _Driver(false);

            // The parameterless GetItems must leave out the disabled driver inserted just before.
            var items = new IODriverModel("xdb", TestSetup.ConnectionString).GetItems();

            var row = Assert.Single(_Rows(items, "unique_id", enabled));
            Assert.Empty(_Rows(items, "unique_id", disabled));
            Assert.True(row.Field<bool>("is_enable"));
            Assert.Equal("drv", row.Field<string>("name"));
            // Both values are compared as one tuple of bytes, and Field<byte> requires both
            // columns to come back as byte.
            Assert.Equal(((byte)0xE3, (byte)5), (row.Field<byte>("driver_system"), row.Field<byte>("driver_type")));
            Assert.Equal("svc-a", row.Field<string>("service_name"));
            Assert.Equal("topic-a", row.Field<string>("topic_name"));
        }

        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        public void IODriverModel_GetItemsByCode_ReturnsThatDriverWhenEnabled(bool enable, int count)
        {
            // A second, enabled driver is inserted so the test shows that GetItems(code) filters
            // by code and does not just return every enabled driver.
            var code = _Driver(enable);
            _Driver(true);

            // The type is given as "XDB" here and as "xdb" elsewhere, so the test expects the
            // model to accept either case.
            var items = new IODriverModel("XDB", TestSetup.ConnectionString).GetItems(code);

            Assert.NotNull(items);
            // Checking the full row count, not just matching rows, proves the other enabled driver
            // was excluded. A disabled driver gives an empty table, not null.
            Assert.Equal(count, items.Rows.Count);
            Assert.Equal(count, _Rows(items, "unique_id", code).Length);
        }

        [Fact]
        public void TagModel_GetItems_ReturnsThatIOsTags_ReadByIOTagItemBase()
        {
            var io = Guid.NewGuid();
            var other = Guid.NewGuid();
            _Tag(io, "T1", 7, 3, true);
            _Tag(io, "T2", 8, 4, false);
            // T3 belongs to another IO and must not appear in GetItems(io).
            _Tag(other, "T3", 9, 5, true);
            var model = new TagModel("xdb", TestSetup.ConnectionString);

            // Rows are wrapped in _IOTagItemBase and sorted by Index, so the order the database
            // returns them in does not matter.
            var tags = model.GetItems(io).Rows.Cast<DataRow>().Select(r => new _IOTagItemBase(r)).OrderBy(t => t.Index).ToArray();

            // ToString is expected as index, dot, name: index 7 with name T1 gives "7.T1".
            Assert.Equal(new[] { "7.T1", "8.T2" }, tags.Select(t => t.ToString()));
            Assert.Equal(new byte[] { 3, 4 }, tags.Select(t => t.Number));
            Assert.Equal(new[] { true, false }, tags.Select(t => t.IsUsePolling));
            Assert.All(tags, t => Assert.Equal(io, t.IOCode));
            // Without a code GetItems returns tags of every IO, so each IO is counted separately.
            var all = model.GetItems();
            Assert.Equal(2, _Rows(all, "io_code", io).Length);
            Assert.Single(_Rows(all, "io_code", other));
        }

        [Fact]
        public void IOMapModel_GetItemsAndGetTags_ReadByIOMapTagItemBase()
        {
            Guid io = Guid.NewGuid(), mapTag = Guid.NewGuid(), tagTag = Guid.NewGuid();
            // Both map rows use mapTag, but D101 belongs to a different new IO. The single map_tag
            // row W7 uses tagTag, so GetItems and GetTags must read separate tables and filter by
            // io_code.
            TestSetup.Execute(string.Format(
                "INSERT INTO tbl_io_driver_map (address, tag_code, io_code) VALUES ('D100', '{0}', '{1}'), ('D101', '{0}', '{2}');" +
                "INSERT INTO tbl_io_driver_map_tag (address, tag_code, io_code) VALUES ('W7', '{3}', '{1}')",
                mapTag, io, Guid.NewGuid(), tagTag));
            var model = new IOMapModel("xdb", TestSetup.ConnectionString);

            // Assert.Single fails if the D101 row leaks through the IO filter.
            var item = new _IOMapTagItemBase(Assert.Single(model.GetItems(io).Rows.Cast<DataRow>()));
            var tag = new _IOMapTagItemBase(Assert.Single(model.GetTags(io).Rows.Cast<DataRow>()));

            Assert.Equal(("D100", mapTag), (item.Address, item.TagCode));
            Assert.Equal(("W7", tagTag), (tag.Address, tag.TagCode));
        }

        [Fact]
        public void ControlItem_FromTagRow_TakesEveryColumn()
        {
            Guid io = Guid.NewGuid(), refer = Guid.NewGuid();
            // Every column gets a value other than the usual default, and name, description and
            // group_name carry surrounding spaces, so each property has to read its own column.
            TestSetup.Execute(string.Format(
                "INSERT INTO tbl_tag (is_enable, refer_type, refer_code, _index, type, io_type, rw_type, echo_using, group_number, log_is_use, log_interval, log_minimum, " +
                "init_is_use, init_use_last, init_value, alarm_is_use, alarm_priority, alarm_interval, name, description, group_name, extern_number, extern_index, io_code) " +
                "VALUES (0, 2, '{0}', 5, 18, 1, 2, 1, 40, 1, 1000, 0.5, 1, 1, '1.5', 1, -3, 250, '  Level  ', ' Tank level ', ' G1 ', 200, 12, '{1}')",
                refer, io));
            // The row is read back through TagModel, so it carries the column types the item class
            // actually receives.
            var row = Assert.Single(new TagModel("xdb", TestSetup.ConnectionString).GetItems(io).Rows.Cast<DataRow>());

            var item = new _TagItem(row);

            Assert.Equal(row.Field<int>("id"), item.Id);
            // The id comes from the database, not from the insert.
            Assert.True(item.Id > 0);
            Assert.False(item.IsEnable);
            // _index 5 is read as an unsigned Index.
            Assert.Equal((2, refer, 5u), (item.ReferType, item.ReferCode, item.Index));
            // The inserted type, io_type and rw_type codes are expected to come out as these enum
            // members.
            Assert.Equal((TagItemTypes.Analog, IOTypes.In, RWTypes.Write), (item.ItemType, item.IOType, item.RWType));
            // echo_using maps to IsUseEcho and group_number maps to ControlLevel.
            Assert.Equal((true, 40), (item.IsUseEcho, item.ControlLevel));
            Assert.Equal((true, 1000, 0.5), (item.LogIsUse, item.LogInterval, item.LogMinimum));
            Assert.Equal((true, true, "1.5"), (item.InitIsUse, item.InitUseLast, item.InitValue));
            Assert.Equal((true, (short)-3, 250), (item.AlarmIsUse, item.AlarmPriority, item.AlarmInterval));
            // The padded text values must come back trimmed.
            Assert.Equal(("Level", "Tank level", "G1"), (item.Name, item.Description, item.GroupName));
            // extern_number 200 still fits a byte, and extern_index is read as unsigned.
            Assert.Equal(((byte)200, 12u), (item.ExternNumber, item.ExternIndex));
        }

        [Theory]
        [InlineData("mssql", false)]
        [InlineData(null, false)]
        [InlineData("xdb", true)]
        public void Models_UnknownTypeOrUnreachableDatabase_GiveNullWithErrorMessage(string type, bool unreachable)
        {
            var connection = TestSetup.ConnectionString;
            if (unreachable)
            {
                // Port 0 lets the OS choose a free port. Stopping the listener at once leaves a
                // port where nothing listens, so the connection is refused.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                // Connection Timeout=1 keeps each failing attempt short.
                connection = string.Format("Server=127.0.0.1;Port={0};Database=braritor;User ID=braritor;Password=braritor;Connection Timeout=1", port);
            }
            var code = Guid.NewGuid();
            var driver = new IODriverModel(type, connection);
            var tag = new TagModel(type, connection);
            var map = new IOMapModel(type, connection);

            // Every read method must return null instead of throwing, both for an unsupported or
            // null type and for an unreachable database.
            Assert.Null(driver.GetItems());
            Assert.Null(driver.GetItems(code));
            Assert.Null(tag.GetItems(code));
            Assert.Null(tag.GetItems());
            Assert.Null(map.GetItems(code));
            Assert.Null(map.GetTags(code));
            // Each model must also leave a non-empty ErrorMessage explaining the failure.
            Assert.All(new[] { driver.ErrorMessage, tag.ErrorMessage, map.ErrorMessage }, m => Assert.False(string.IsNullOrEmpty(m)));
        }
    }
}
