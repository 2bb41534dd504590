/*
 * Checks TimeRepeater's scheduling by reading the next run time it reports through Message after
 * Initialize and comparing it with a time worked out from the clock. _First picks the earliest
 * candidate strictly after a moment, and _AssertNext accepts the answer for either of two clock
 * readings. A subclass sets the protected next-time and busy fields so the timer fires at once and
 * a throwing Call can be observed.
 */
using System;
using System.Globalization;
using System.Threading;
using Braritor.Util;
using Xunit;

namespace Braritor.Tests.Util
{
    public class TimeRepeaterTests
    {
        private static TimeRepeater _New(RepeatTypes type)
        {
            // These are shared defaults: a 13:07:00 time of day, and a 01:10:00 base time with a
            // 30-minute step that the BaseTime case reads as 70 + 30k minutes after midnight.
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
            // Reading the clock before and after Initialize lets the check pass if a second
            // boundary is crossed while it runs.
            var before = DateTime.Now;
            repeater.Initialize();
            var after = DateTime.Now;

            var prefix = repeater.Name + ", Set next time = ";
            Assert.StartsWith(prefix, message);
            // The message carries whole seconds only, so expected values must fall on whole
            // seconds too.
            var next = DateTime.ParseExact(message.Substring(prefix.Length), "yyyy.MM.dd HH:mm:ss", CultureInfo.CurrentCulture);
            Assert.Contains(next, new[] {expected(before), expected(after)});
        }

        /// <summary>k = 0, 1, ... 의 후보 중 now 뒤의 첫 시간</summary>
        private static DateTime _First(DateTime now, Func<int, DateTime> candidate)
        {
            var k = 0;
            // The comparison uses <=, so a candidate equal to now is skipped and the next one
            // taken.
            while (candidate(k) <= now)
            {
                k++;
            }

            return candidate(k);
        }

        [Theory]
        [InlineData(13, 7, 0)]
        [InlineData(23, 59, 59)]
        public void Weekly_NextDayOfWeek(int hour, int minute, int second)
        {
            for (var week = 0; week < 7; week++)
            {
                var repeater = _New(RepeatTypes.Weekly);
                repeater.Week = week;
                repeater.Hour = hour;
                repeater.Minute = minute;
                repeater.Second = second;
                _AssertNext(repeater, now =>
                {
                    // Week follows DayOfWeek numbering with Sunday as 0: for week 1 on a
                    // Wednesday, (1 - 3 + 7) % 7 = 5 days ahead, and once that day's time has
                    // passed, k = 1 moves it a week later.
                    var days = (week - (int)now.DayOfWeek + 7) % 7;
                    return _First(now, k => now.Date.AddDays(days + 7 * k).Add(new TimeSpan(hour, minute, second)));
                });
            }
        }

        private class _Armed : TimeRepeater
        {
            public bool IsDoing => _IsDoing;

            /// <summary>다음 시간을 지난 시간으로 두어 Timer가 곧 호출하게 한다.</summary>
            public void Arm()
            {
                _Time = DateTime.Now.AddSeconds(-1);
                _IsDoing = false;
            }
        }

        [Fact]
        public void CallThrows_ClearsBusyAndSetsNextTime()
        {
            using var next = new ManualResetEventSlim();
            var repeater = new _Armed {Name = "t", RepeatType = RepeatTypes.Daily};
            repeater.Call = done => throw new InvalidOperationException("call");
            repeater.Message = m =>
            {
                if (m.Contains("Set next time"))
                {
                    next.Set();
                }
            };
            repeater.Arm();
            repeater.Start();
            try
            {
                // After the failed call, the test waits up to three seconds for the next-time
                // message; by then neither the busy flag nor CanCall may still be set.
                Assert.True(next.Wait(3000));
                Assert.False(repeater.IsDoing);
                Assert.False(repeater.CanCall);
            }
            finally
            {
                // Stopping in finally keeps the timer from outliving the test when an assertion
                // fails.
                repeater.Stop();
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
                        return _First(now, k => now.Date.AddHours(now.Hour + k).AddMinutes(7));
                    case RepeatTypes.Daily:
                        return _First(now, k => now.Date.AddDays(k).Add(hms));
                    case RepeatTypes.Monthly:
                        return _First(now, k =>
                        {
                            var m = new DateTime(now.Year, now.Month, 1).AddMonths(k);
                            var last = DateTime.DaysInMonth(m.Year, m.Month);
                            // A day of zero or less means the month's last day, and a larger day
                            // is capped to it, so day 31 in a 30-day month gives the 30th.
                            return m.AddDays((day <= 0 ? last : Math.Min(day, last)) - 1).Add(hms);
                        });
                    case RepeatTypes.Annually:
                        return _First(now, k =>
                        {
                            // Month is clamped to 1..12, so 13 means December, and a day outside
                            // 1..last falls back to the last day: month 6 with day 31 gives June
                            // 30.
                            var m = new DateTime(now.Year + k, Math.Clamp(month, 1, 12), 1);
                            var last = DateTime.DaysInMonth(m.Year, m.Month);
                            return m.AddDays((0 < day && day <= last ? day : last) - 1).Add(hms);
                        });
                    case RepeatTypes.BaseTime:
                        return _First(now, k => now.Date.AddMinutes(70 + 30 * k));
                    case RepeatTypes.TenMinute:
                        // Minutes round down to the ten and add 7: at 13:24 the first candidate is
                        // 13:27, and at 13:28 it is 13:37.
                        return _First(now, k => now.Date.AddHours(now.Hour).AddMinutes(now.Minute / 10 * 10 + 7 + 10 * k));
                    default:
                        // NotUse has no real next run, so the message is expected to carry this
                        // fixed far-future time.
                        return new DateTime(9999, 12, 31, 23, 59, 59);
                }
            });
        }
    }
}
