/*
 * Holds a time of day as separate hour, minute, second and millisecond fields with no range
 * checks, and derives whole-minute and whole-second totals from them. The ordering operators
 * compare TotalSecond and Equals compares the HH:mm:ss text, so both ignore milliseconds;
 * AddMinutes and the BaseTime rule in TimeRepeaterBase work from TotalMinute.
 */
using System;

namespace Braritor.Util
{
    public struct Time
    {
        private int _Hour;
        private int _Minute;
        private int _Second;
        private int _Millisecond;

        public int Hour => _Hour;
        public int Minute => _Minute;
        public int Second => _Second;
        public int Millisecond => _Millisecond;
        public int TotalMinute => Hour * 60 + Minute;
        /// <summary>
        /// Milliseconds are left out, so 01:02:03.900 totals 3723 seconds.
        /// </summary>
        public int TotalSecond => (Hour * 60 + Minute) * 60 + Second;

        public Time(int hour, int minute, int second)
        {
            _Hour = hour;
            _Minute = minute;
            _Second = second;
            _Millisecond = 0;
        }

        public Time(int hour, int minute, int second, int millisecond)
        {
            _Hour = hour;
            _Minute = minute;
            _Second = second;
            _Millisecond = millisecond;
        }

        /// <summary>
        /// Time 구조체의 생성자입니다.
        /// </summary>
        /// <param name="time">Time을 복사합니다.</param>
        public Time(Time time)
        {
            _Hour = time.Hour;
            _Minute = time.Minute;
            _Second = time.Second;
            _Millisecond = time.Millisecond;
        }

        /// <summary>
        /// minute을 추가합니다.
        /// </summary>
        /// <param name="minute">더할 분을 입력합니다.</param>
        /// <returns>입력 시간이 추가되었습니다.</returns>
        public Time AddMinutes(int minute)
        {
            // Carries whole minutes into hours but does not wrap at midnight: 23:50 plus 20
            // minutes gives 1450 minutes, stored as 24:10.
            var minutes = TotalMinute + minute;
            return new Time(minutes / 60, minutes % 60, Second, Millisecond);
        }

        /// <summary>
        /// 시간을 기본 설정합니다.
        /// </summary>
        private void SetDefault()
        {
            _Hour = 0;
            _Minute = 0;
            _Second = 0;
            _Millisecond = 0;
        }

        public override string ToString()
        {
            return $"{Hour:d2}:{Minute:d2}:{Second:d2}";
        }

        public override bool Equals(object obj)
        {
            // Two times that differ only in milliseconds compare equal, because ToString prints no
            // milliseconds.
            return (obj is Time) ? ToString() == obj.ToString() : false;
        }

        /// <summary>
        /// 새로운 시간 구조(00:00:00)를 반환합니다.
        /// </summary>
        public static Time New => new Time(0, 0, 0);

        public static Time Now
        {
            get
            {
                var temp = DateTime.Now;
                // Unlike the other factories, this keeps the current millisecond.
                return new Time(temp.Hour, temp.Minute, temp.Second, temp.Millisecond);
            }
        }

        /// <summary>
        /// 문자열 데이터("hh:mm:ss")를 Time 구조체로 전환합니다.
        /// </summary>
        /// <param name="timeString">변환할 문자열 데이터입니다.</param>
        /// <returns>Time 구조체를 반환합니다.</returns>
        public static Time Parse(string timeString)
        {
            // Null or empty text yields midnight instead of throwing.
            if (string.IsNullOrEmpty(timeString)) return new Time(0, 0, 0, 0);

            string[] temp = timeString.Split(new char[] { ':' });
            // Fewer than three colon-separated parts give midnight, and parts after the third are
            // ignored. A non-numeric part makes int.Parse throw, and the millisecond is always
            // zero.
            return (temp == null || temp.Length < 3) ? new Time(0, 0, 0, 0)
                                    : new Time(int.Parse(temp[0]), int.Parse(temp[1]), int.Parse(temp[2]), 0);
        }

        public static bool operator <(Time time1, Time time2)
        {
            // Compares whole seconds, so two times in the same second are neither less nor greater
            // than each other.
            return time1.TotalSecond < time2.TotalSecond;
        }
        public static bool operator <=(Time time1, Time time2)
        {
            return time1.TotalSecond <= time2.TotalSecond;
        }
        public static bool operator >(Time time1, Time time2)
        {
            return time1.TotalSecond > time2.TotalSecond;
        }
        public static bool operator >=(Time time1, Time time2)
        {
            return time1.TotalSecond >= time2.TotalSecond;
        }
    }
}
