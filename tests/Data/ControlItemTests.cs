/*
 * Drives Tag.ControlItem through Probe, a subclass built from a one-row DataTable or from XML.
 * Probe counts the ValueChanged, WriteValue and WriteLastValue events, and records the alarm types
 * given to the notify hook. It answers the base's alarm-state and minimum-change questions with
 * fields that each test sets. Its Value setter hands every assignment to _OnPropertyChanged, where
 * the tests expect the base to choose which events and hooks run. Row supplies a default row whose
 * columns a test overrides by name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Linq;
using Braritor.Data;
using Braritor.Data.Tag;
using Xunit;

namespace Braritor.Tests.Data
{
    public class ControlItemTests
    {
        public class Probe : ControlItem
        {
            private double _Value;

            /// <summary>
            /// Starts at Release; the alarm tests switch it to High and back to watch the hook.
            /// </summary>
            public TraceLogItemTypes Checked = TraceLogItemTypes.Release;
            public bool MinimumChanged = true;
            public List<TraceLogItemTypes> Alarms = new List<TraceLogItemTypes>();
            public int Changes, Writes, LastWrites;

            /// <summary>
            /// The handlers are added in the body, after the base constructor has run, so nothing
            /// the base raises while loading is counted.
            /// </summary>
            public Probe(DataRow row) : base(row) { _Count(); }
            public Probe(XElement element) : base(element) { _Count(); }

            void _Count()
            {
                ValueChanged += i => Changes++;
                WriteValue += i => Writes++;
                WriteLastValue += i => LastWrites++;
            }

            public double Value
            {
                get { return _Value; }
                // Every assignment is reported, even one that repeats the current value.
                set { _Value = value; _OnPropertyChanged("Value", value); }
            }

            protected override TraceLogItemTypes IsCheckedAlarm => Checked;
            protected override bool IsMinimumChanged => MinimumChanged;
            protected override void _OnNotifyAlarmOverride(TraceLogItemTypes type, DateTime datetime) => Alarms.Add(type);
        }

        static readonly Guid Code = Guid.NewGuid();

        /// <summary>
        /// Each column takes the runtime type of its boxed value, so byte, short, int and Guid
        /// columns reach the constructor with the exact types they are read as.
        /// </summary>
        static Probe Row(params (string Name, object Value)[] set)
        {
            var values = new Dictionary<string, object>
            {
                ["id"] = 7, ["is_enable"] = true, ["refer_type"] = (byte)2, ["refer_code"] = Code, ["_index"] = 3,
                ["type"] = (short)TagItemTypes.Analog, ["io_type"] = (byte)IOTypes.In, ["rw_type"] = (byte)RWTypes.Read,
                ["echo_using"] = true, ["group_number"] = 50, ["log_is_use"] = true, ["log_interval"] = 0, ["log_minimum"] = 1.0,
                ["init_is_use"] = true, ["init_use_last"] = true, ["init_value"] = "0", ["alarm_is_use"] = true,
                ["alarm_priority"] = (short)5, ["alarm_interval"] = -60000, ["name"] = " Tank1 ", ["description"] = " level ",
                ["group_name"] = " g1 ", ["extern_number"] = (byte)9, ["extern_index"] = 4
            };
            // Overrides are applied before the columns are made, so an override can change a
            // column's type as well as its value.
            foreach (var s in set) values[s.Name] = s.Value;
            var table = new DataTable();
            foreach (var v in values) table.Columns.Add(v.Key, v.Value.GetType());
            var row = table.NewRow();
            foreach (var v in values) row[v.Key] = v.Value;
            table.Rows.Add(row);
            return new Probe(row);
        }

        [Fact]
        public void FromDataRow_TakesTheColumns_AndTrimsTheNames()
        {
            var item = Row();

            Assert.Equal(7, item.Id);
            Assert.Equal(Code, item.ReferCode);
            Assert.Equal(3u, item.Index);
            Assert.Equal(TagItemTypes.Analog, item.ItemType);
            Assert.Equal(RWTypes.Read, item.RWType);
            Assert.Equal(50, item.ControlLevel);
            Assert.Equal((short)5, item.AlarmPriority);
            // The row holds " Tank1 ", " level " and " g1 ", and the item is expected to trim
            // them.
            Assert.Equal("Tank1", item.Name);
            Assert.Equal("level", item.Description);
            Assert.Equal("g1", item.GroupName);
            Assert.Equal(4u, item.ExternIndex);
            // The row has no sync column, so SyncCount is expected to start at _DEFAULT_SYNC_TIME.
            Assert.Equal(ControlItem._DEFAULT_SYNC_TIME, item.SyncCount);
            Assert.Equal(FormatTypes.Double, item.FormatType);
        }

        [Theory]
        [InlineData(true, true, false, 1)]
        [InlineData(true, false, false, 0)]
        [InlineData(false, true, false, 0)]
        [InlineData(true, true, true, 0)]
        public void UpdateSyncCount_ExpiresAfterTheCount_AndWritesTheLastValueOnce(bool initIsUse, bool initUseLast, bool recorded, int lastWrites)
        {
            // Only one case expects a WriteLastValue when the count runs out: init used with the
            // last value, and the last value not yet recorded. Every other case writes none.
            var item = Row(("init_is_use", initIsUse), ("init_use_last", initUseLast));
            item.SetRecordedLastValue(recorded);
            // With a count of 1 after ResetSyncCount(null), a single UpdateSyncCount call is
            // expected to reach timeover and return true.
            item.SetSynchronizeCount(1);
            item.ResetSyncCount(null);

            Assert.False(item.IsSyncTimeover);
            Assert.Equal(0, item.LastWrites);
            Assert.True(item.UpdateSyncCount());
            Assert.True(item.IsSyncTimeover);
            Assert.Equal(lastWrites, item.LastWrites);
        }

        [Fact]
        public void ValueChange_RaisesValueChanged_WriteValue_AndWriteLastValue()
        {
            var item = Row();

            // The default row has logging on, interval 0 and minimum changed, so one assignment
            // raises all three events once.
            item.Value = 1;

            Assert.Equal(1, item.Changes);
            Assert.Equal(1, item.Writes);
            Assert.Equal(1, item.LastWrites);
        }

        [Theory]
        [InlineData(false, 0, true, 1, 0)]
        [InlineData(true, 0, false, 1, 0)]
        [InlineData(true, 60000, true, 2, 1)]
        public void WriteValue_NeedsLoggingMinimumChangeAndInterval(bool logIsUse, int interval, bool minimumChanged, int changes, int writes)
        {
            // ValueChanged fires on every assignment, but a write needs logging on and a minimum
            // change. With interval 60000, only the first of two changes is written.
            var item = Row(("log_is_use", logIsUse), ("log_interval", interval));
            item.MinimumChanged = minimumChanged;

            for (int i = 1; i <= changes; i++) item.Value = i;

            Assert.Equal(changes, item.Changes);
            Assert.Equal(writes, item.Writes);
        }

        [Fact]
        public void UnchangedValue_MarksTheLastValueRecordedUnlessInitUseLast()
        {
            // With init_use_last off and no minimum change, the value is expected to be marked
            // recorded anyway.
            var item = Row(("init_use_last", false));
            item.MinimumChanged = false;

            item.Value = 1;

            Assert.True(item.IsRecordedLastValue);
        }

        [Theory]
        [InlineData(true, -60000, "High,Release")]
        [InlineData(true, 0, "")]
        [InlineData(false, -60000, "")]
        public void AlarmHook_RunsWhenTheCheckedStateChanges(bool alarmIsUse, int interval, string expected)
        {
            // With alarms on and interval -60000, the hook sees High once even though Value is set
            // twice while High, and then Release once. Interval 0 or alarms off leave the hook
            // uncalled.
            var item = Row(("alarm_is_use", alarmIsUse), ("alarm_interval", interval));

            item.Checked = TraceLogItemTypes.High;
            item.Value = 1;
            item.Value = 2;
            item.Checked = TraceLogItemTypes.Release;
            item.Value = 3;

            Assert.Equal(expected, string.Join(",", item.Alarms));
        }

        [Fact]
        public void Disabled_ValueChange_DoesNothing()
        {
            // A disabled item is expected to raise no event and call no hook, even with an alarm
            // state set.
            var item = Row(("is_enable", false));
            item.Checked = TraceLogItemTypes.High;

            item.Value = 1;

            Assert.Equal(0, item.Changes + item.Writes + item.LastWrites + item.Alarms.Count);
        }

        /// <summary>
        /// Bytes are read little-endian: FE FF as Int16 is -2, and FF FF as UInt16 is 65535. UInt64
        /// with only the top bit set is 2^63. Boolean gives the raw byte 7, not 1, while String and
        /// Unknown give NaN.
        /// </summary>
        [Theory]
        [InlineData(FormatTypes.Int8, new byte[] { 0xFF }, -1d)]
        [InlineData(FormatTypes.Int16, new byte[] { 0xFE, 0xFF }, -2d)]
        [InlineData(FormatTypes.Int32, new byte[] { 0xFD, 0xFF, 0xFF, 0xFF }, -3d)]
        [InlineData(FormatTypes.Int64, new byte[] { 0xFC, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, -4d)]
        [InlineData(FormatTypes.UInt8, new byte[] { 0xFF }, 255d)]
        [InlineData(FormatTypes.UInt16, new byte[] { 0xFF, 0xFF }, 65535d)]
        [InlineData(FormatTypes.UInt32, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 4294967295d)]
        [InlineData(FormatTypes.UInt64, new byte[] { 0, 0, 0, 0, 0, 0, 0, 0x80 }, 9223372036854775808d)]
        [InlineData(FormatTypes.Float, new byte[] { 0, 0, 0xC0, 0x3F }, 1.5d)]
        [InlineData(FormatTypes.Double, new byte[] { 0, 0, 0, 0, 0, 0, 2, 0x40 }, 2.25d)]
        [InlineData(FormatTypes.Boolean, new byte[] { 7 }, 7d)]
        [InlineData(FormatTypes.String, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, double.NaN)]
        [InlineData(FormatTypes.Unknown, new byte[] { 1 }, double.NaN)]
        public void Bytes2Double_ReadsEachFormat(FormatTypes format, byte[] data, double expected)
        {
            // Both static helpers must agree on every format.
            Assert.Equal(expected, ControlItem.Bytes2Double(format, data));
            Assert.Equal(expected, _ItemBase.Bytes2Double(format, data));
        }
    }
}
