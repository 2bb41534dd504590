/*
 * Builds a date and time from a packed byte layout: a two-byte year read with BitConverter, then
 * one byte each for month, day, hour, minute and second. The time bytes are optional and fall back
 * to zero when the array ends early. The fields can be read back as a DateTime or as formatted
 * text.
 */
using System;

namespace Braritor.Util
{
    public class BytesTime
    {
        private byte _Hour;
        private byte _Minute;
        private byte _Second;

        public UInt16 Year { get; set; }
        public Byte Month { get; set; }
        public Byte Day { get; set; }

        public Byte Hour
        {
            get { return _Hour; }
            set
            {
                if (_Hour == value)
                {
                    return;
                }

                _Hour = value;
            }
        }

        public Byte Minute
        {
            get { return _Minute; }
            set
            {
                if (_Minute == value)
                {
                    return;
                }

                _Minute = value;
            }
        }

        public Byte Second
        {
            get { return _Second; }
            set
            {
                if (_Second == value)
                {
                    return;
                }

                _Second = value;
            }
        }

        /// <summary>
        /// Uses the DateTime constructor, which throws when a field is out of range, as with the
        /// all-zero fields a null array leaves behind.
        /// </summary>
        public DateTime GetDateTime
        {
            get { return new DateTime(Year, Month, Day, Hour, Minute, Second); }
        }

        private BytesTime()
        {
        }


        ~BytesTime()
        {
        }


        public BytesTime(byte[] datas) : this(0, datas)
        {
        }

        /// <summary>
        /// With offset 0 and bytes {1, 2, 3, 4} on a little-endian machine, Year is 0x0201 = 513,
        /// Month is 3 and Day is 4, and the missing time bytes give 00:00:00. A null array returns
        /// at once with every field zero.
        /// </summary>
        public BytesTime(int offset, byte[] datas) : this()
        {
            if (datas == null)
            {
                return;
            }

            var startIndex = offset;

            Year = BitConverter.ToUInt16(datas, startIndex);
            startIndex += 2;
            Month = datas[startIndex];
            startIndex++;
            Day = datas[startIndex];
            startIndex++;
            // The length check is against the whole array, so each time byte is read only if it
            // lies inside it. Year, Month and Day have no such check and throw when the array is
            // too short to hold them.
            if (datas.Length > startIndex)
            {
                Hour = datas[startIndex];
            }
            else
            {
                Hour = 0;
            }

            startIndex++;
            if (datas.Length > startIndex)
            {
                Minute = datas[startIndex];
            }
            else
            {
                Minute = 0;
            }

            startIndex++;
            if (datas.Length > startIndex)
            {
                Second = datas[startIndex];
            }
            else
            {
                Second = 0;
            }

            startIndex++;
        }

        public override string ToString()
        {
            // Zero-pads each field, so Year 513, Month 3 and Day 4 with no time bytes give
            // "0513-03-04 00:00:00".
            return string.Format("{0:d4}-{1:d2}-{2:d2} {3:d2}:{4:d2}:{5:d2}", Year, Month, Day, Hour, Minute, Second);
        }
    }
}
