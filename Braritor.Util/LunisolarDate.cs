using System;
using System.Globalization;

namespace Braritor.Util
{
    /// <summary>
    /// Holds a solar date and its Korean lunisolar date. LunarDate is kept as a "yyyy-MM-dd" string
    /// in which the month is the named month, with any leap month folded back onto the month before
    /// it.
    /// </summary>
    public class LunisolarDate
    {
        private DateTime _SolarDate;
        /// <summary>
        /// 양력
        /// </summary>
        public DateTime SolarDate
        {
            get { return _SolarDate; }
            private set { if (_SolarDate != value) { _SolarDate = value; } }
        }

        private string _LunarDate;
        /// <summary>
        /// 음력
        /// </summary>
        public string LunarDate
        {
            get { return _LunarDate; }
            private set { if (_LunarDate != value) { _LunarDate = value; } }
        }

        private bool _IsLeapYear;
        /// <summary>
        /// 윤년 여부
        /// </summary>
        public bool IsLeapYear
        {
            get { return _IsLeapYear; }
            private set { if (_IsLeapYear != value) { _IsLeapYear = value; } }
        }

        private bool _IsLeapMonth;
        /// <summary>
        /// 윤달 여부
        /// </summary>
        public bool IsLeapMonth
        {
            get { return _IsLeapMonth; }
            private set { if (_IsLeapMonth != value) { _IsLeapMonth = value; } }
        }

        /// <summary>
        /// 양력의 년
        /// </summary>
        public int YearOfSolar => SolarDate.Year;
        /// <summary>
        /// 양력의 월
        /// </summary>
        public int MonthOfSolar => SolarDate.Month;
        /// <summary>
        /// 양력의 일
        /// </summary>
        public int DayOfSolar => SolarDate.Day;

        /// <summary>
        /// 음력의 년
        /// </summary>
        public int YearOfLunar => int.Parse(_YearOfLunar);
        /// <summary>
        /// 음력의 월
        /// </summary>
        public int MonthOfLunar => int.Parse(_MonthOfLunar);
        /// <summary>
        /// 음력의 일
        /// </summary>
        public int DayOfLunar => int.Parse(_DayOfLunar);

        /// <summary>
        /// Indexes 0 to 2 rely on the "yyyy-MM-dd" form built by _GetLuniSolar. Each read splits
        /// and parses the string again.
        /// </summary>
        private string _YearOfLunar => LunarDate.Split(new char[] { '-' })[0];
        private string _MonthOfLunar => LunarDate.Split(new char[] { '-' })[1];
        private string _DayOfLunar => LunarDate.Split(new char[] { '-' })[2];

        /// <summary>
        /// LunisolarDate 생성자
        /// </summary>
        public LunisolarDate() : this(DateTime.Now) { }

        /// <summary>
        /// LunisolarDate 생성자
        /// </summary>
        /// <param name="datetime">양력 데이터</param>
        public LunisolarDate(DateTime datetime) : this(datetime.Year, datetime.Month, datetime.Day)
        {
        }
        /// <summary>
        /// LunisolarDate 생성자
        /// </summary>
        /// <param name="year">양력의 년</param>
        /// <param name="month">양력의 월</param>
        /// <param name="day">양력의 일</param>
        public LunisolarDate(int year, int month, int day)
        {
            // Reset here because _GetLuniSolar only sets IsLeapMonth when the year has a leap
            // month at or before this month.
            IsLeapMonth = false;
            // Only the date part is kept, so any time of day passed through the DateTime overloads
            // is dropped.
            SolarDate = new DateTime(year, month, day);
            // Must run after SolarDate is set. It also sets IsLeapYear and IsLeapMonth as side
            // effects.
            LunarDate = _GetLuniSolar(SolarDate);
        }

        /// <summary>
        /// 현재 날짜를 반환합니다.
        /// </summary>
        public static LunisolarDate Now => new LunisolarDate();

        /// <summary>
        /// 양력으로부터 날짜 데이터를 반환합니다.
        /// </summary>
        /// <param name="year">양력의 년</param>
        /// <param name="month">양력의 월</param>
        /// <param name="day">양력의 일</param>
        /// <returns>날짜 데이터를 반환합니다.</returns>
        public static LunisolarDate FromSolarDate(int year, int month, int day)
        {
            return new LunisolarDate(year, month, day);
        }

        /// <summary>
        /// 양력으로부터 날짜 데이터를 반환합니다.
        /// </summary>
        /// <param name="datetime">DateTime 값을 입력합니다.</param>
        /// <returns>날짜 데이터를 반환합니다.</returns>
        public static LunisolarDate FromSolarDate(DateTime datetime)
        {
            return new LunisolarDate(datetime);
        }

        /// <summary>
        /// 양력으로부터 날짜 데이터를 반환합니다.
        /// </summary>
        /// <param name="date">yyyy-MM-dd 이나 yyyy/MM/dd 형식의 문자열을 전달 받습니다.</param>
        /// <returns>날짜 데이터를 반환합니다.</returns>
        public static LunisolarDate FromSolarDate(string date)
        {
            // Accepts '/' or '-' as the separator. Fewer than three parts throws, extra parts are
            // ignored, and int.Parse throws on non-digits.
            var temp = date.Replace('/', '-').Split(new char[] { '-' });
            string year = temp[0];
            string month = temp[1];
            string day = temp[2];
            return new LunisolarDate(int.Parse(year), int.Parse(month), int.Parse(day));
        }

        public static LunisolarDate FromLunarDate(int year, int month, int day, bool isLeap)
        {
            var calendar = new KoreanLunisolarCalendar();
            var y = year;
            var mm = month;
            var dd = day;
            var leap = calendar.GetLeapMonth(y);
            // KoreanLunisolarCalendar numbers the months 1 to 13 in a leap year, and GetLeapMonth
            // gives the calendar index of the leap month (0 if there is none). With leap = 5, the
            // leap month follows month 4: named 4 with isLeap becomes 5, plain 4 stays 4, and 6
            // becomes 7. isLeap only matters for the month right before leap.
            if (0 < leap && leap - 1 <= mm) //윤달이 포함된 경우 한달 추가
            {
                if (leap - 1 == month) //선택한 달이 윤달인 경우에
                    mm = isLeap ? mm + 1 : mm;  //윤달이 아니면 1개월 추가
                else
                    mm++;   //윤달이 다른 경우이므로 1개월 추가
            }
            // Throws when the day exceeds the month length or the year is outside the calendar's
            // supported range.
            var datatime = calendar.ToDateTime(y, mm, dd, 0, 0, 0, 0);
            return new LunisolarDate(datatime);
        }
        public static LunisolarDate FromLunarDate(string year, string month, string day, bool isLeap)
        {
            return FromLunarDate(int.Parse(year), int.Parse(month), int.Parse(day), isLeap);
        }

        public static LunisolarDate FromLunarDate(string date, bool isLeap)
        {
            var baseYear = date.Replace('/', '-').Split(new char[] { '-' })[0];
            // The year is taken from the string's first part.
            return FromLunarDate(date, isLeap, int.Parse(baseYear));
        }
        public static LunisolarDate FromLunarDate(string date, bool isLeap, int baseYear)
        {
            var temp = date.Replace('/', '-').Split(new char[] { '-' });
            var year = temp[0];
            var month = temp[1];
            var day = temp[2];

            // baseYear, not the string's year part, decides the lunar year.
            return FromLunarDate(baseYear, int.Parse(month), int.Parse(day), isLeap);
        }

        /// <summary>
        /// 음력을 구합니다.
        /// </summary>
        /// <param name="datetime">양력을 선택합니다.</param>
        /// <returns>년-월-일 구조로 된 스트링입니다.</returns>
        private string _GetLuniSolar(DateTime datetime)
        {
            KoreanLunisolarCalendar calendar = new KoreanLunisolarCalendar();
            var year = calendar.GetYear(datetime);
            var month = calendar.GetMonth(datetime);
            var day = calendar.GetDayOfMonth(datetime);
            var leap = calendar.GetLeapMonth(year);
            IsLeapYear = (0 < leap); //윤달이 있는 해인 경우에 참.

            // This is the reverse of the FromLunarDate mapping. With leap = 5, calendar month 5
            // gives "04" with IsLeapMonth true, and calendar month 6 gives "05".
            if (0 < leap && leap <= month)
            {
                IsLeapMonth = (month == leap); //현재 달이 윤달인 경우에 참.
                month--;
            }

            // d4 and d2 zero-pad the parts so the fixed split positions used above hold.
            return string.Format($"{year:d4}-{month:d2}-{day:d2}");
        }


    }
}
