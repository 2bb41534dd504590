using System;
using System.Globalization;
using Braritor.Util;
using Xunit;

namespace Braritor.Tests.Util
{
    public class TimeRepeaterTests
    {
        private static TimeRepeater _New(RepeatTypes type)
        {
            return new TimeRepeater
            {
                Name = "r" + Guid.NewGuid().ToString("N"), RepeatType = type, Hour = 13, Minute = 7, Second = 0,
                BaseTime = new Time(1, 10, 0), Minutes = 30,
            };
        }

        /// <summary>Initialize 뒤 Message로 알린 다음 시간이 now(직전 또는 직후)에서 구한 값과 같은지 본다.</summary>
        private static void _AssertNext(TimeRepeater repeater, Func<DateTime, DateTime> expected)
        {
            string message = null;
            repeater.Message = m => message = m;
            var before = DateTime.Now;
            repeater.Initialize();
            var after = DateTime.Now;

            var prefix = repeater.Name + ", Set next time = ";
            Assert.StartsWith(prefix, message);
            var next = DateTime.ParseExact(message.Substring(prefix.Length), "yyyy.MM.dd HH:mm:ss", CultureInfo.CurrentCulture);
            Assert.Contains(next, new[] {expected(before), expected(after)});
        }

        /// <summary>k = 0, 1, ... 의 후보 중 now 뒤의 첫 시간</summary>
        private static DateTime _First(DateTime now, Func<int, DateTime> candidate)
        {
            var k = 0;
            while (candidate(k) <= now)
            {
                k++;
            }

            return candidate(k);
        }

        [Fact]
        public void Weekly_NextDayOfWeek()
        {
            for (var week = 0; week < 7; week++)
            {
                var repeater = _New(RepeatTypes.Weekly);
                repeater.Week = week;
                _AssertNext(repeater, now =>
                {
                    var days = (week - (int)now.DayOfWeek + 7) % 7;
                    return now.Date.AddDays(days == 0 ? 7 : days).Add(new TimeSpan(13, 7, 0));
                });
            }
        }

        [Theory]
        [InlineData(RepeatTypes.NotUse, 0, 0)]
        [InlineData(RepeatTypes.Hour, 0, 0)]
        [InlineData(RepeatTypes.Daily, 0, 0)]
        [InlineData(RepeatTypes.Monthly, 0, 0)]
        [InlineData(RepeatTypes.Monthly, 0, 15)]
        [InlineData(RepeatTypes.Monthly, 0, 31)]
        [InlineData(RepeatTypes.Annually, 6, 31)]
        [InlineData(RepeatTypes.Annually, 13, 15)]
        [InlineData(RepeatTypes.BaseTime, 0, 0)]
        [InlineData(RepeatTypes.TenMinute, 0, 0)]
        public void Initialize_WritesNextTime(RepeatTypes type, int month, int day)
        {
            var repeater = _New(type);
            repeater.Month = month;
            repeater.Day = day;

            _AssertNext(repeater, now =>
            {
                var hms = new TimeSpan(13, 7, 0);
                switch (type)
                {
                    case RepeatTypes.Hour:
                        return now.Date.AddHours(now.Hour + 1).AddMinutes(7);
                    case RepeatTypes.Daily:
                        return _First(now, k => now.Date.AddDays(k).Add(hms));
                    case RepeatTypes.Monthly:
                        return _First(now, k =>
                        {
                            var m = new DateTime(now.Year, now.Month, 1).AddMonths(k);
                            var last = DateTime.DaysInMonth(m.Year, m.Month);
                            return m.AddDays((day <= 0 ? last : Math.Min(day, last)) - 1).Add(hms);
                        });
                    case RepeatTypes.Annually:
                        return _First(now, k =>
                        {
                            var m = new DateTime(now.Year + k, Math.Clamp(month, 1, 12), 1);
                            var last = DateTime.DaysInMonth(m.Year, m.Month);
                            return m.AddDays((0 < day && day <= last ? day : last) - 1).Add(hms);
                        });
                    case RepeatTypes.BaseTime:
                        return _First(now, k => now.Date.AddMinutes(70 + 30 * k));
                    case RepeatTypes.TenMinute:
                        return _First(now, k => now.Date.AddHours(now.Hour).AddMinutes(now.Minute / 10 * 10 + 7 + 10 * k));
                    default:
                        return new DateTime(9999, 12, 31, 23, 59, 59);
                }
            });
        }
    }
}
