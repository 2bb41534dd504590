/*
 * Converts tag alarm records to and from a byte layout. GetBytes writes a fixed header
 * (identifiers, refer fields, timestamp, recording type), then a body built by _GetBodyData.
 * _SetData reads the same header, then hands the remainder to _SetBodyData. The body reader stops
 * quietly at the first field that does not fit, leaving later properties at their defaults. Text
 * fields are a 4-byte byte count followed by UTF-16 bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Braritor.Data
{
    public class _TagAlarmData : _TagAlarmTraceLogBase
    {
        //
        //표현 타입
        //
        public FormatTypes RecordingType { get; private set; }

        protected _TagAlarmData(_TagAlarmData item)
            : base(item)
        {
            // A null item leaves RecordingType at its default, matching the base copy constructor,
            // which also skips copying.
            if (item != null) RecordingType = item.RecordingType;
        }

        protected _TagAlarmData(FormatTypes recordingType)
        {
            RecordingType = recordingType;
        }

        protected _TagAlarmData(FormatTypes recordingType, byte[] data)
            : this(recordingType)
        {
            // If data is null or shorter than the header, only recordingType is set and the record
            // keeps its newly generated UniqueId.
            _SetData(data);
        }

        private void _SetData(byte[] data)
        {
            int index = 0;
            // 62 is the header size: 16 + 16 + 1 + 16 + 4 + 8 + 1 bytes, for three Guids, the
            // refer type, the refer index, the double timestamp and the recording type.
            if (data != null && data.Length >= 62)
            {
                _SetUniqueId(new Guid(data.Skip(index).Take(16).ToArray()));
                index += 16;
                _SetPlantCode(new Guid(data.Skip(index).Take(16).ToArray()));
                index += 16;
                _SetReferType(data[index]);
                index += 1;
                _SetReferCode(new Guid(data.Skip(index).Take(16).ToArray()));
                index += 16;
                _SetReferIndex(BitConverter.ToUInt32(data, index));
                index += 4;
                // The timestamp is stored as double milliseconds since DATE_OFFSET. For example,
                // 1500.0 becomes DATE_OFFSET ticks plus 15,000,000 ticks, which is 1.5 seconds
                // later. The cast to long drops any fraction of a tick.
                _SetDateTime((long)(_TraceLogBase.DATE_OFFSET_TICKS + BitConverter.ToDouble(data, index) * TICK_TO_MILLI));
                index += 8;
                // The stored recording type replaces the one passed to the constructor.
                RecordingType = (FormatTypes)data[index];
                index += 1;
                if (data != null && data.Length > 46)
                {
                    switch (RecordingType)
                    {
                        // The body is everything after byte 62. If it is empty, _SetBodyData
                        // returns at its first check.
                        default: _SetBodyData(data.Skip(index).ToArray()); break;
                    }
                }
            }
        }

        protected void _SetBodyData(byte[] data)
        {
            int index = 0;
            if (!_HasBytes(data, index, 1)) return;
            _SetValueType((FormatTypes)data[index]);
            index += 1;
            if (_HasBytes(data, index, 4))
            {
                int valueLength = BitConverter.ToInt32(data, index);
                index += 4;
                // A negative length or one that runs past the end stops parsing here. CheckValue,
                // Priority, ItemType and OptionData then keep their current values.
                if (!_HasBytes(data, index, valueLength)) return;
                // A zero length leaves CurrentValue untouched, so an empty string written by
                // _GetBodyData reads back as null on a new record.
                if (valueLength > 0) _SetCurrentValue(Encoding.Unicode.GetString(data, index, valueLength));
                index += valueLength;
            }
            if (_HasBytes(data, index, 4))
            {
                int valueLength = BitConverter.ToInt32(data, index);
                index += 4;
                if (!_HasBytes(data, index, valueLength)) return;
                if (valueLength > 0) _SetCheckValue(Encoding.Unicode.GetString(data, index, valueLength));
                index += valueLength;
            }
            // Priority (2 bytes) and ItemType (1 byte) are read only when all 3 bytes are present,
            // so one is never set without the other.
            if (_HasBytes(data, index, 3))
            {
                _SetPriority(BitConverter.ToInt16(data, index));
                index += 2;
                _SetItemType((TraceLogItemTypes)data[index]);
                index += 1;
            }
            if (_HasBytes(data, index, 4))
            {
                int optionLength = BitConverter.ToInt32(data, index);
                index += 4;
                if (!_HasBytes(data, index, optionLength)) return;
                if (optionLength > 0) _SetOptionData(Encoding.Unicode.GetString(data, index, optionLength));
                index += optionLength;
            }
        }

        private static bool _HasBytes(byte[] data, int index, int count)
        {
            // The remaining length is compared instead of adding index and count, so a very large
            // count cannot overflow int. For example, index 10 with count int.MaxValue simply
            // returns false.
            return data != null && index >= 0 && count >= 0 && index <= data.Length && count <= data.Length - index;
        }

        /// <summary>
        /// Writes the same field order _SetBodyData reads. The option argument is written in place
        /// of the OptionData property, so the caller decides what is stored.
        /// </summary>
        protected byte[] _GetBodyData(string option)
        {
            List<byte> listData = new List<byte>(64);
            switch (RecordingType)
            {
                default:
                    listData.Add((byte)ValueType);
                    // Four zero bytes encode length 0. They also stand for null.
                    if (string.IsNullOrEmpty(CurrentValue)) listData.AddRange(new byte[4]);
                    else
                    {
                        // The prefix is the UTF-16 byte count, not the character count. For
                        // example, "AB" writes 4 and then 4 bytes.
                        listData.AddRange(BitConverter.GetBytes(Encoding.Unicode.GetByteCount(CurrentValue)));
                        listData.AddRange(Encoding.Unicode.GetBytes(CurrentValue));
                    }
                    if (string.IsNullOrEmpty(CheckValue)) listData.AddRange(new byte[4]);
                    else
                    {
                        listData.AddRange(BitConverter.GetBytes(Encoding.Unicode.GetByteCount(CheckValue)));
                        listData.AddRange(Encoding.Unicode.GetBytes(CheckValue));
                    }
                    // Priority is a short, so exactly 2 bytes are written, matching the ToInt16
                    // read.
                    listData.AddRange(BitConverter.GetBytes(Priority));
                    listData.Add((byte)ItemType);
                    if (string.IsNullOrEmpty(option)) listData.AddRange(new byte[4]);
                    else
                    {
                        listData.AddRange(BitConverter.GetBytes(Encoding.Unicode.GetByteCount(option)));
                        listData.AddRange(Encoding.Unicode.GetBytes(option));
                    }
                    break;
            }
            return listData.ToArray();
        }

        /// <summary>
        /// The header order here must match _SetData field for field. Reordering either side breaks
        /// round-tripping.
        /// </summary>
        public byte[] GetBytes(string option)
        {
            List<byte> listData = new List<byte>(64);
            listData.AddRange(UniqueId.ToByteArray());
            listData.AddRange(PlantCode.ToByteArray());
            listData.Add(ReferType);
            listData.AddRange(ReferCode.ToByteArray());
            listData.AddRange(BitConverter.GetBytes(ReferIndex));
            // The subtraction ignores DateTimeKind. A value 1.5 seconds after DATE_OFFSET is
            // written as 1500.0.
            listData.AddRange(BitConverter.GetBytes((DateTime - _TraceLogBase.DATE_OFFSET).TotalMilliseconds));
            listData.Add((byte)RecordingType);
            switch (RecordingType)
            {
                default: listData.AddRange(_GetBodyData(option)); break;
            }
            return listData.ToArray();
        }
    }
}
