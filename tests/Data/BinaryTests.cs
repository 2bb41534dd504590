/*
 * Round-trips the Braritor.Data record types through bytes, dynamic objects and JSON, and checks
 * the change notices of the composite and list collections. AlarmLog fills every alarm field
 * through the protected setters, and GetBytes serializes it. The byte constructor then parses the
 * buffer back, either whole or cut short. The other nested classes are empty subclasses that give
 * the tests instances of the base types.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Braritor.Data;
using Xunit;

namespace Braritor.Tests.Data
{
    public class BinaryTests
    {
        /// <summary>
        /// The byte constructor parses a buffer, and the DateTime constructor sets every field so
        /// that GetBytes has a value to write for each one.
        /// </summary>
        class AlarmLog : _TagAlarmData
        {
            public AlarmLog(FormatTypes recordingType, byte[] data) : base(recordingType, data) { }

            public AlarmLog(FormatTypes recordingType, DateTime time) : base(recordingType)
            {
                _SetDateTime(time.Ticks);
                _SetPlantCode(Guid.NewGuid());
                _SetReferType(4);
                _SetReferCode(Guid.NewGuid());
                _SetReferIndex(17);
                _SetValueType(FormatTypes.Double);
                _SetCurrentValue("12.5");
                _SetCheckValue("10");
                _SetPriority(2);
                _SetItemType(TraceLogItemTypes.High);
            }
        }

        class Composite : _CompositeBaseData { }
        class CompositeTag : _CompositeTagBaseData { }
        class ListData : _ListBaseData { }

        [Fact]
        public void TagAlarmData_GetBytes_ParsesBack()
        {
            var log = new AlarmLog(FormatTypes.Double, new DateTime(2024, 3, 5, 6, 7, 8, 9));

            // Unknown is passed as the recording type so the asserts can show that Double is read
            // back from the bytes.
            var back = new AlarmLog(FormatTypes.Unknown, log.GetBytes("option"));

            Assert.Equal(TraceLogTypes.TagAlarm, back.TraceType);
            Assert.Equal(log.UniqueId, back.UniqueId);
            Assert.Equal(log.PlantCode, back.PlantCode);
            Assert.Equal((byte)4, back.ReferType);
            Assert.Equal(log.ReferCode, back.ReferCode);
            Assert.Equal(17u, back.ReferIndex);
            // The 1 ms tolerance lets the round trip drop precision below a millisecond.
            Assert.Equal(log.DateTime, back.DateTime, TimeSpan.FromMilliseconds(1));
            Assert.Equal(FormatTypes.Double, back.RecordingType);
            Assert.Equal(FormatTypes.Double, back.ValueType);
            Assert.Equal("12.5", back.CurrentValue);
            Assert.Equal("10", back.CheckValue);
            Assert.Equal((short)2, back.Priority);
            Assert.Equal(TraceLogItemTypes.High, back.ItemType);
            Assert.Equal("option", back.OptionData);
        }

        [Fact]
        public void TagAlarmData_ShortData_IsIgnored()
        {
            var log = new AlarmLog(FormatTypes.Double, DateTime.Now);
            var bytes = log.GetBytes(null);

            // A 61-byte buffer is expected to be ignored entirely: UniqueId stays the new one,
            // ReferCode stays Guid.Empty and RecordingType keeps the constructor's Int8.
            var header = new AlarmLog(FormatTypes.Int8, bytes.Take(61).ToArray());
            // 62 + 1 + 4 + 8 + 4 + 2 = 81 bytes, and the asserts expect ReferCode and CurrentValue
            // to be read from them, while CheckValue, Priority and OptionData stay null or 0.
            var body = new AlarmLog(FormatTypes.Int8, bytes.Take(62 + 1 + 4 + 8 + 4 + 2).ToArray());

            Assert.NotEqual(log.UniqueId, header.UniqueId);
            Assert.Equal(Guid.Empty, header.ReferCode);
            Assert.Equal(FormatTypes.Int8, header.RecordingType);
            Assert.Equal(log.ReferCode, body.ReferCode);
            Assert.Equal("12.5", body.CurrentValue);
            Assert.Null(body.CheckValue);
            Assert.Equal((short)0, body.Priority);
            Assert.Null(body.OptionData);
        }

        [Fact]
        public void PostTag_FromBytes_ToJson()
        {
            // Three doubles sit back to back in BitConverter's machine byte order, 24 bytes in
            // all, and are read as latitude, longitude and altitude.
            var data = BitConverter.GetBytes(37.5).Concat(BitConverter.GetBytes(127.25)).Concat(BitConverter.GetBytes(12d)).ToArray();

            var tag = new PostTag(data);

            Assert.Equal(127.25, tag.Longitude);
            // Each coordinate is written as a JSON string, and 12d prints as "12" with no decimal
            // point.
            Assert.Equal("{\"lat\":\"37.5\",\"lng\":\"127.25\",\"alt\":\"12\"}", tag.ToJson());
        }

        [Fact]
        public void PostTag_FromDynamic_ReadsTheStrings_ButNotTooDeepOrIncomplete()
        {
            dynamic data = new ExpandoObject();
            data.lat = "37.5";
            data.lng = "127.25";
            data.alt = "12";
            dynamic partial = new ExpandoObject();
            partial.lat = "1";

            // With 2 the strings are parsed, and with 3 the tag is expected to equal
            // PostTag.Empty. A dynamic holding only lat leaves Longitude at 0.
            PostTag tag = new PostTag(data, 2);
            PostTag deep = new PostTag(data, 3);
            PostTag broken = new PostTag(partial, 0);

            Assert.Equal(37.5, tag.Latitude);
            Assert.Equal(12d, tag.Altitude);
            Assert.Equal(PostTag.Empty.ToJson(), deep.ToJson());
            Assert.Equal(0d, broken.Longitude);
        }

        [Fact]
        public void CompositeAddRemove_RaiseItems()
        {
            var composite = new Composite();
            var tag = new CompositeTag();
            var names = new List<string>();
            // Collecting the names shows that Add and Remove each raise exactly one "Items"
            // notice.
            composite.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            composite.Add(tag);
            Assert.Same(tag, Assert.Single(composite.Items));
            composite.Remove(tag);

            Assert.Empty(composite.Items);
            Assert.Equal(new[] { "Items", "Items" }, names);
        }

        [Fact]
        public void ListAddRemove_RaiseItems()
        {
            var list = new ListData();
            var tag = new _ListTagBaseData { Name = "t" };
            var names = new List<string>();
            list.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            // The list keeps the same contract as the composite: one "Items" notice per Add and
            // one per Remove.
            list.Add(tag);
            Assert.Same(tag, Assert.Single(list.Items));
            list.Remove(tag);

            Assert.Empty(list.Items);
            Assert.Equal(new[] { "Items", "Items" }, names);
        }
    }
}
