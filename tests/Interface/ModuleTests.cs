/*
 * Drives the module held by the shared Link fixture from both sides: tests push frames in with
 * Link.Send or Server.Send and wait for its events, or call its methods and wait for the frames
 * Server collects. xUnit builds the fixture once for the class but a new class instance per test,
 * so the constructor registers the two tags again on the same module before every test. Event
 * handlers added by a test stay attached afterwards. Each handler completes its
 * TaskCompletionSource with TrySetResult, so a later firing into an earlier test's source does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Braritor.Interface;
using Braritor.Interface.Data;
using Braritor.IO.Base;
using Xunit;

namespace Braritor.Tests.Interface
{
    /// <summary>
    /// 한 연결을 나눠 쓰는 모듈의 수신/송신 (RSA 키 생성이 느리므로); 태그 42 "t42" 와 5 "lamp" 가 등록되어 있다
    /// </summary>
    public class ModuleTests : IClassFixture<Link>
    {
        private readonly Link _Link;

        /// <summary>
        /// Runs before every test on the shared fixture. Index 42 is registered as "t42" with the
        /// bidirectional-index tag type and index 5 as "lamp"; the update, error and change tests
        /// below depend on both.
        /// </summary>
        public ModuleTests(Link link)
        {
            this._Link = link;
            link.Module.SetTag(42, "t42", InterfaceTagTypes.BidirectionalIndex);
            link.Module.SetTag(5, "lamp", "d");
        }

        /// <summary>
        /// UpdateEx / ChangeEx 의 데이타: 명수, 이름, 포맷, 길이(2), 데이타
        /// </summary>
        private static byte[] _Ex(string name, InterfaceFormatTypes formatType, byte[] data)
        {
            // The name-length byte counts characters, so it matches the UTF-8 byte count only for
            // ASCII names like the ones used here. The two length bytes follow BitConverter's
            // machine order. For example, _Ex("lamp", Boolean, {1}) gives 4, 'l','a','m','p', the
            // format byte, 1, 0, 1.
            return new[] { (byte)name.Length }.Concat(Encoding.UTF8.GetBytes(name)).Concat(new[] { (byte)formatType })
                .Concat(BitConverter.GetBytes((ushort)data.Length)).Concat(data).ToArray();
        }

        private static _IOTagItemBase _IOItem(string name, int index)
        {
            // A one-row table with the five columns passed to _IOTagItemBase lets an IO tag item
            // be built without a database. The row holds the given name and index, number 1, a
            // fresh code and polling on.
            var table = new DataTable();
            table.Columns.Add("extern_tag_name", typeof(string));
            table.Columns.Add("extern_index", typeof(int));
            table.Columns.Add("extern_number", typeof(byte));
            table.Columns.Add("io_code", typeof(Guid));
            table.Columns.Add("is_use_polling", typeof(bool));
            return new _IOTagItemBase(table.Rows.Add(name, index, (byte)1, Guid.NewGuid(), true));
        }

        /// <summary>
        /// Each row gives little-endian raw bytes and the text item.Value should show. For example,
        /// UInt16 {0x34,0x12} is 0x1234 = 4660, Int8 0xFF is -1, Float {0,0,0,0x40} is 2.0, and
        /// String {0x61,0,0x62,0} is UTF-16 "ab".
        /// </summary>
        [Theory]
        [InlineData(InterfaceFormatTypes.UInt8, new byte[] { 200 }, "200")]
        [InlineData(InterfaceFormatTypes.Int8, new byte[] { 0xFF }, "-1")]
        [InlineData(InterfaceFormatTypes.UInt16, new byte[] { 0x34, 0x12 }, "4660")]
        [InlineData(InterfaceFormatTypes.Int16, new byte[] { 0xFE, 0xFF }, "-2")]
        [InlineData(InterfaceFormatTypes.UInt32, new byte[] { 1, 0, 0, 0x80 }, "2147483649")]
        [InlineData(InterfaceFormatTypes.Int32, new byte[] { 0xFD, 0xFF, 0xFF, 0xFF }, "-3")]
        [InlineData(InterfaceFormatTypes.UInt64, new byte[] { 0, 0, 0, 0, 1, 0, 0, 0 }, "4294967296")]
        [InlineData(InterfaceFormatTypes.Int64, new byte[] { 0xFC, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, "-4")]
        [InlineData(InterfaceFormatTypes.Float, new byte[] { 0, 0, 0, 0x40 }, "2")]
        [InlineData(InterfaceFormatTypes.Double, new byte[] { 0, 0, 0, 0, 0, 0, 0x08, 0x40 }, "3")]
        [InlineData(InterfaceFormatTypes.Boolean, new byte[] { 1 }, "1")]
        [InlineData(InterfaceFormatTypes.Bit, new byte[] { 1 }, "1")]
        [InlineData(InterfaceFormatTypes.String, new byte[] { 0x61, 0, 0x62, 0 }, "ab")]
        public void UpdateForRegisteredIndex_ConvertedValueUpdatesIOTagItem(InterfaceFormatTypes formatType, byte[] data, string expected)
        {
            var item = _IOItem("t42", 42);
            var received = new TaskCompletionSource<uint>();
            this._Link.Module.ReceivedValueForIndex += (index, format, value) =>
            {
                // Update runs inside try so that the finally still completes the wait if it
                // throws. The test then fails on the value check instead of waiting for a result
                // that never comes.
                try
                {
                    item.Update(format, value);
                }
                finally
                {
                    received.TrySetResult(index);
                }
            };

            this._Link.Send(InterfaceCommands.Update, 42, formatType, data);

            // The event reports the index, so checking 42 shows the frame was applied to the tag
            // that was sent.
            Assert.Equal(42u, Link.Wait(received));
            Assert.Equal(expected, item.Value);
        }

        /// <summary>
        /// Rows: index 43 is not registered; SmartBit is refused for index 42; name "t43" is not
        /// registered; and "lamp" with no data bytes fails the length check. Both value events also
        /// complete the source, with Success, so an update that gets accepted fails the assert
        /// instead of leaving the wait without a result.
        /// </summary>
        [Theory]
        [InlineData(InterfaceCommands.Update, 43u, null, InterfaceFormatTypes.UInt8, new byte[] { 1 }, ErrorCodes.NotExistIndex)]
        [InlineData(InterfaceCommands.Update, 42u, null, InterfaceFormatTypes.SmartBit, new byte[] { 1 }, ErrorCodes.NotSupportedFormat)]
        [InlineData(InterfaceCommands.UpdateEx, 0u, "t43", InterfaceFormatTypes.UInt8, new byte[] { 1 }, ErrorCodes.NotExistName)]
        [InlineData(InterfaceCommands.UpdateEx, 0u, "lamp", InterfaceFormatTypes.UInt8, new byte[0], ErrorCodes.MessageLength)]
        public void UpdateNotToBeTaken_ErrorCode(InterfaceCommands command, uint index, string name, InterfaceFormatTypes formatType, byte[] data, ErrorCodes expected)
        {
            var result = new TaskCompletionSource<ErrorCodes>();
            this._Link.Module.ErrorCode += (code, text) => result.TrySetResult(code);
            this._Link.Module.ReceivedValueForIndex += (i, format, value) => result.TrySetResult(ErrorCodes.Success);
            this._Link.Module.ReceivedValue += (n, format, value) => result.TrySetResult(ErrorCodes.Success);

            // A null name selects the plain index frame. Otherwise the name, format and data are
            // packed by _Ex and sent as a Bytes payload with code 0.
            if (name == null)
                this._Link.Send(command, index, formatType, data);
            else
                this._Link.Send(command, 0, InterfaceFormatTypes.Bytes, _Ex(name, formatType, data));

            Assert.Equal(expected, Link.Wait(result));
        }

        [Fact]
        public void UpdateExByName_ReceivedValue()
        {
            var received = new TaskCompletionSource<string>();
            this._Link.Module.ReceivedValue += (name, format, value) => received.TrySetResult(name + ":" + format + ":" + value);

            this._Link.Send(InterfaceCommands.UpdateEx, 0, InterfaceFormatTypes.Bytes, _Ex("lamp", InterfaceFormatTypes.Boolean, new byte[] { 1 }));

            // The expected text shows the format as its enum name and the Boolean byte 1 delivered
            // as a bool value.
            Assert.Equal("lamp:Boolean:True", Link.Wait(received));
        }

        [Fact]
        public void Sync_DataSync()
        {
            var synced = new TaskCompletionSource<string>();
            this._Link.Module.DataSync += (system, code, data) => synced.TrySetResult(system + ":" + code + ":" + string.Join(",", data));

            // The sync code travels in the frame's code field. The event reports the sender's
            // system, the code as a SyncCodes value and the raw data; the expected string gives
            // the system as 7.
            this._Link.Send(InterfaceCommands.Sync, (uint)SyncCodes.ReqTagData, InterfaceFormatTypes.Bytes, new byte[] { 1, 2 });

            Assert.Equal("7:ReqTagData:1,2", Link.Wait(synced));
        }

        [Fact]
        public void ModuleRequest_InformationListsTheModulesSet()
        {
            // A second SetModule with an existing name returns ExistName and, as the JSON below
            // shows, leaves the first information unchanged.
            Assert.Equal(ErrorCodes.Success, this._Link.Module.SetModule("dde", "DDE link"));
            Assert.Equal(ErrorCodes.Success, this._Link.Module.SetModule("opc", "OPC link"));
            Assert.Equal(ErrorCodes.ExistName, this._Link.Module.SetModule("dde", "again"));

            this._Link.Send(InterfaceCommands.Module, 5, InterfaceFormatTypes.Bytes, new byte[] { 9, 8 });

            // The reply must be a single Information frame carrying the request's code 5. Its data
            // starts with the two request bytes echoed back, followed by UTF-16 JSON from offset
            // 2.
            var data = Assert.Single(this._Link.Server.Wait(m => m.Command == (byte)InterfaceCommands.Information && m.Code == 5)).Data;
            Assert.Equal(new byte[] { 9, 8 }, data.Take(2));
            var json = JsonDocument.Parse(Encoding.Unicode.GetString(data, 2, data.Length - 2)).RootElement;
            Assert.Equal("m1", json.GetProperty("name").GetString());
            Assert.Equal("7", json.GetProperty("type").GetString());
            // Modules are listed in the order they were set, each as its name plus its
            // information.
            Assert.Equal(new[] { "dde:DDE link", "opc:OPC link" },
                json.GetProperty("module").EnumerateArray().Select(m => m.GetProperty("name").GetString() + ":" + m.GetProperty("information").GetString()));
        }

        [Theory]
        [InlineData(Link.SYSTEM, true)]
        [InlineData(Module.ADR_BROADCAST, true)]
        [InlineData(8, false)]
        public void OtherCommand_ExtendDataForOwnOrBroadcastSystemOnly(byte system, bool delivered)
        {
            // Each run sends two frames. The first goes straight from the server with the row's
            // system number and a code equal to that number; it is the one under test. The second,
            // with code 1000 + system, is expected in every row and completes the wait. The test
            // relies on frames being handled in the order sent, so once the second has arrived the
            // list shows whether the first was delivered.
            var codes = new List<uint>();
            var last = new TaskCompletionSource<bool>();
            this._Link.Module.ExtendData += (sys, command, code, format, data) =>
            {
                if (code == system || code == 1000 + system)
                    codes.Add(code);
                if (code == 1000 + system && command == (byte)InterfaceCommands.Extend && format == InterfaceFormatTypes.Json && data[0] == 3)
                    last.TrySetResult(true);
            };

            this._Link.Server.Send(system, (byte)InterfaceCommands.Extend, system, InterfaceFormatTypes.Json, new byte[] { 3 });
            this._Link.Send(InterfaceCommands.Extend, 1000u + system, InterfaceFormatTypes.Json, new byte[] { 3 });

            Assert.True(Link.Wait(last));
            // The own-system and broadcast rows expect both codes; the row with 8 expects only the
            // second.
            Assert.Equal(delivered ? new uint[] { system, 1000u + system } : new uint[] { 1000u + system }, codes);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Synchronize130Items_TwoSyncFrames(bool byName)
        {
            var code = (uint)(byName ? SyncCodes.TagDataEx : SyncCodes.TagData);
            // The 130 items carry indices 0..129, or names "t0".."t129", each with its own number
            // as a UInt16 value.
            var items = Enumerable.Range(0, 130).Select(i => byName
                ? (SyncItem)new NameSyncItem("t" + i, InterfaceFormatTypes.UInt16, BitConverter.GetBytes((ushort)i))
                : new IndexSyncItem((uint)i, InterfaceFormatTypes.UInt16, BitConverter.GetBytes((ushort)i))).ToList();

            if (byName)
                this._Link.Module.SynchronizeOnName(items);
            else
                this._Link.Module.SynchronizeOnIndex(items);

            var frames = this._Link.Server.Wait(m => m.Command == (byte)InterfaceCommands.Sync && m.Code == code, 2);
            Assert.Equal(2, frames.Count);
            // The module is expected to split at 128 items. The first frame holds items 0..127
            // back to back in GetBytes form, and the second holds items 128 and 129.
            Assert.Equal(items.Take(128).SelectMany(i => i.GetBytes()), frames[0].Data);
            Assert.Equal(items.Skip(128).SelectMany(i => i.GetBytes()), frames[1].Data);
        }

        [Fact]
        public void Change_SendsChangeExWithTheValueInItsFormat()
        {
            // Extra tags for Change; "lamp" comes from the constructor.
            this._Link.Module.SetTag(1, "a", "a");
            this._Link.Module.SetTag(3, "s", "s");
            this._Link.Module.SetTag(4, "p", "p");

            this._Link.Module.Change("lamp", true);
            this._Link.Module.Change("a", 2.0);
            this._Link.Module.Change("s", "ab");
            this._Link.Module.Change("s", new byte[] { 5 });
            this._Link.Module.Change("p", 1, 2, 3);

            // One ChangeEx frame is expected per Change, in call order, with the format picked
            // from the argument: bool as Boolean 1, double as Double, string as UTF-16 String,
            // byte[] as Bytes, and three numbers as Json.
            var frames = this._Link.Server.Wait(m => m.Command == (byte)InterfaceCommands.ChangeEx, 5);
            Assert.Equal(5, frames.Count);
            Assert.Equal(_Ex("lamp", InterfaceFormatTypes.Boolean, new byte[] { 1 }), frames[0].Data);
            Assert.Equal(_Ex("a", InterfaceFormatTypes.Double, BitConverter.GetBytes(2.0)), frames[1].Data);
            Assert.Equal(_Ex("s", InterfaceFormatTypes.String, Encoding.Unicode.GetBytes("ab")), frames[2].Data);
            Assert.Equal(_Ex("s", InterfaceFormatTypes.Bytes, new byte[] { 5 }), frames[3].Data);
            // In the Json frame, bytes 0..2 are name length 1, 'p' and the format, and bytes 3..4
            // are the length, so the UTF-16 JSON starts at offset 5. The JSON must hold the key
            // list "k" and, under "i", each key's "v" as the text of the matching argument.
            Assert.Equal(new byte[] { 1, (byte)'p', (byte)InterfaceFormatTypes.Json }, frames[4].Data.Take(3));
            Assert.Contains("\"k\":[\"lat\",\"lng\",\"alt\"]", Encoding.Unicode.GetString(frames[4].Data, 5, frames[4].Data.Length - 5));
            var post = JsonDocument.Parse(Encoding.Unicode.GetString(frames[4].Data, 5, frames[4].Data.Length - 5)).RootElement.GetProperty("i");
            Assert.Equal("1,2,3", string.Join(",", new[] { "lat", "lng", "alt" }.Select(k => post.GetProperty(k).GetProperty("v").GetString())));
        }
    }
}
