/*
 * Holds a repeat schedule and computes the next due time from it: RepeatType picks the rule, and
 * Week, Month, Day, Hour, Minute, Second, BaseTime and Minutes supply its settings. _SetNextTime
 * writes the result into the shared _Time only after the previous due time has passed, and CanCall
 * combines that time with the _IsDoing flag. Subclasses such as TimeRepeater poll CanCall and call
 * _SetNextTime after each run, and diagnostic text goes out through Message.
 */
using System;

namespace Braritor.Util
{
    public class TimeRepeaterBase
    {
        /// <summary>
        /// 설정할 Tag의 이름입니다.
        /// </summary>
        public string Name { get; set; }

        private Time _BaseTime = new Time(0, 0, 0, 0);
        /// <summary>
        /// 시간 반복일때 기준이 되는 시간입니다.
        /// </summary>
        public Time BaseTime
        {
            get { return _BaseTime; }
            // The comparison goes through Time.Equals, which ignores milliseconds, so a value that
            // differs only in milliseconds is not stored.
            set { if (!_BaseTime.Equals(value)) { _BaseTime = value; } }
        }

        /// <summary>
        /// Compared with DayOfWeek as an integer, where 0 is Sunday and 6 is Saturday.
        /// </summary>
        private int _Week;
        /// <summary>
        /// 주차
        /// </summary>
        public int Week
        {
            get { return _Week; }
            set { if (_Week != value) { _Week = value; } }
        }

        private int _Year;
        /// <summary>
        /// 년도
        /// </summary>
        public int Year
        {
            get { return _Year; }
            set { if (_Year != value) { _Year = value; } }
        }

        private int _Month;
        /// <summary>
        /// 월
        /// </summary>
        public int Month
        {
            get { return _Month; }
            set { if (_Month != value) { _Month = value; } }
        }

        private int _Day;
        /// <summary>
        /// 일자
        /// </summary>
        public int Day
        {
            get { return _Day; }
            set { if (_Day != value) { _Day = value; } }
        }

        private int _Hour;
        /// <summary>
        /// 시간
        /// </summary>
        public int Hour
        {
            get { return _Hour; }
            set { if (_Hour != value) { _Hour = value; } }
        }

        private int _Minute;
        /// <summary>
        /// 분
        /// </summary>
        public int Minute
        {
            get { return _Minute; }
            set { if (_Minute != value) { _Minute = value; } }
        }

        private int _Second;
        /// <summary>
        /// 초
        /// </summary>
        public int Second
        {
            get { return _Second; }
            set { if (_Second != value) { _Second = value; } }
        }

        /// <summary>
        /// Step in minutes for the BaseTime rule; zero or less means once a day at BaseTime.
        /// </summary>
        private int _Minutes;
        /// <summary>
        /// 반복할 분입니다.
        /// </summary>
        public int Minutes
        {
            get { return _Minutes; }
            set { if (_Minutes != value) { _Minutes = value; } }
        }

        private RepeatTypes _RepeatType;
        /// <summary>
        /// 반복 옵션입니다.
        /// </summary>
        public RepeatTypes RepeatType
        {
            get { return _RepeatType; }
            set { if (_RepeatType != value) { _RepeatType = value; } }
        }

        /// <summary>
        /// 메소드를 호출할 수 있는지 예부를 반환합니다.
        /// </summary>
        public bool CanCall => !_IsDoing && _Time < DateTime.Now;

        /// <summary>
        /// 문자열의 Message를 생성합니다.
        /// </summary>
        public Action<string> Message;

        /// <summary>
        /// 현재 메소드를 실행 중입니다.
        /// </summary>
        protected bool _IsDoing = true;
        /// <summary>
        /// The next due time; it starts at a fixed date in the past, so the first _SetNextTime call
        /// computes a real one.
        /// </summary>
        protected DateTime _Time;

        /// <summary>
        /// TimeRepeater의 생성자입니다.
        /// </summary>
        public TimeRepeaterBase()
        {
            _BaseTime = new Time(0, 0, 0, 0);
            Year = 0;
            Month = 0;
            Day = 0;
            // A fresh schedule uses 01:00:00 for the day-based rules, and it stays busy until a
            // subclass clears _IsDoing.
            Hour = 1;
            Minute = 0;
            Second = 0;

            _IsDoing = true;
            _ResetTime();
        }

        /// <summary>
        /// Picks Day in the current month, or, when Day is zero, negative or beyond the month's
        /// end, the last day of this month or the next, at Hour:Minute:Second.
        /// </summary>
        private DateTime _GetNextMonthly(DateTime now)
        {
            // 월의 마지막 날을 반환
            var datetime = new DateTime(now.Year, now.Month, 1, Hour, Minute, Second).AddMonths(1).AddDays(-1);
            if (Day <= 0 || datetime.Day < Day) //지정된 날이 없거나 지정된 날이 현재 달 보다 크다면 다름달로 설정
            {
                // With Day 0 and this month's last day already passed, the first of the month plus
                // two months minus one day gives the last day of next month, such as 28 or 29 for
                // February.
                datetime = (now < datetime) ? datetime : new DateTime(now.Year, now.Month, 1, Hour, Minute, Second).AddMonths(2).AddDays(-1);
                // Day 31 in a 30-day month keeps that month's last day, because Day replaces it
                // only when the chosen month is long enough.
                if (Day != 0 && datetime.Day >= Day)    //해당 달에 지정된 Day가 있다면 지정된 일로 설정
                    datetime = new DateTime(datetime.Year, datetime.Month, Day, Hour, Minute, Second);
            }
            else
            {
                datetime = new DateTime(now.Year, now.Month, Day, Hour, Minute, Second);
            }

            // AddMonths clamps to the end of the month, so Day 30 already passed in January rolls
            // to the last day of February.
            return (now < datetime) ? datetime : datetime.AddMonths(1);
        }

        /// <summary>
        /// Month is clamped to 1 through 12, and a Day missing from that month, such as 30 for
        /// February, falls back to the month's last day; if that time has already passed this year,
        /// the result moves one year on.
        /// </summary>
        private DateTime _GetNextAnnually(DateTime now)
        {
            // 월의 마지막 날을 반환
            var month = (Month > 12) ? 12 : ((Month < 1) ? 1 : Month);
            var datetime = new DateTime(now.Year, month, 1, Hour, Minute, Second).AddMonths(1).AddDays(-1);
            if (Day > 0 && datetime.Day >= Day)
                datetime = new DateTime(now.Year, month, Day, Hour, Minute, Second);

            return (now < datetime) ? datetime : datetime.AddYears(1);
        }


        /// <summary>
        /// 설정한 반환형에 따라 다음 실행 시간을 설정합니다.
        /// </summary>
        protected void _SetNextTime()
        {
            try
            {
                var now = DateTime.Now;
                var datetime = DateTime.Now;
                // A due time that is still ahead is left untouched, so calls made before it is
                // reached do not push it further out.
                if (_Time < now)
                {
                    switch (RepeatType)
                    {
                        case RepeatTypes.Weekly:
                            // On a Wednesday (3) with Week 1, the gap 7 - 3 + 1 = 5 lands on next
                            // Monday, and Week 5 adds 2 days to reach Friday; on the same weekday,
                            // today is used only if Hour:Minute:Second is still ahead.
                            if (Week < (int)now.DayOfWeek)
                                datetime = now.AddDays(7 - (int)now.DayOfWeek + Week);
                            else if ((int)now.DayOfWeek < Week)
                                datetime = now.AddDays(Week - (int)now.DayOfWeek);
                            else
                                datetime = (now < new DateTime(now.Year, now.Month, now.Day, Hour, Minute, Second)) ? now : now.AddDays(7);

                            _Time = new DateTime(datetime.Year, datetime.Month, datetime.Day, Hour, Minute, Second);
                            break;
                        case RepeatTypes.Hour:
                            // Only Minute and Second apply, within the current hour: at 11:35 with
                            // Minute 20, the 11:20 slot is past, so the result is 12:20.
                            datetime = (now < new DateTime(now.Year, now.Month, now.Day, now.Hour, Minute, Second)) ? now : now.AddHours(1);
                            _Time = new DateTime(datetime.Year, datetime.Month, datetime.Day, datetime.Hour, Minute, Second);
                            break;
                        case RepeatTypes.Daily:
                            datetime = (now < new DateTime(now.Year, now.Month, now.Day, Hour, Minute, Second)) ? now : now.AddDays(1);
                            _Time = new DateTime(datetime.Year, datetime.Month, datetime.Day, Hour, Minute, Second);
                            break;
                        case RepeatTypes.Monthly:
                            _Time = _GetNextMonthly(now);
                            break;
                        case RepeatTypes.Annually:
                            _Time = _GetNextAnnually(now);
                            break;
                        case RepeatTypes.BaseTime:
                            datetime = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                            // BaseTime 09:00 (540) with Minutes 30 at 10:47 (647) gives (647 -
                            // 540) / 30 = 3 whole steps; adding one step gives 540 + 120 = 660,
                            // which is 11:00. Before 09:00, the result is 09:00 today.
                            if (BaseTime.TotalMinute <= now.Hour * 60 + now.Minute)
                            {
                                datetime = (0 < Minutes) // 반복할 분이 없으면 다음 날의 기준 시간
                                    ? datetime.AddMinutes((BaseTime.TotalMinute + ((now.Hour * 60 + now.Minute - BaseTime.TotalMinute) / Minutes + 1) * Minutes))
                                    : datetime.AddDays(1).AddMinutes(BaseTime.TotalMinute);
                            }
                            else
                            {
                                datetime = datetime.AddMinutes(BaseTime.TotalMinute);
                            }
                            // Hour and minute come from the computed slot, but the seconds always
                            // come from Second.
                            _Time = new DateTime(datetime.Year, datetime.Month, datetime.Day, datetime.Hour, datetime.Minute, Second);
                            break;
                        case RepeatTypes.TenMinute: // ex) 현재: 11:35, 11:50
                            // Rounds the current minute down to a multiple of ten and adds Minute:
                            // at 11:37 with Minute 5, the 11:35 slot is past, so 10 minutes are
                            // added and 11:47 rounds to 11:45.
                            datetime = (now < new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute / 10 * 10 + Minute, Second)) ? now : now.AddMinutes(10);
                            _Time = new DateTime(datetime.Year, datetime.Month, datetime.Day, datetime.Hour, datetime.Minute / 10 * 10 + Minute, Second);
                            break;
                        case RepeatTypes.NotUse:
                        default:
                            // A far-future date keeps CanCall false, so an unused repeater never
                            // fires.
                            _Time = new DateTime(9999, 12, 31, 23, 59, 59, 999);
                            break;
                    }

                    _OnTraceMessage("{0}, Set next time = {1}", Name, _Time.ToString("yyyy.MM.dd HH:mm:ss"));
                }
            }
            catch (Exception e)
            {
                // Settings the DateTime constructor rejects, such as an hour outside 0 to 23,
                // throw inside the switch; the error is only logged, and _Time keeps its old
                // value.
                _OnTraceMessage("{0} Set next time error - {1}", Name, e.Message);
            }
        }

        /// <summary>
        /// 시간을 초기화 합니다.
        /// </summary>
        protected void _ResetTime()
        {
            _Time = new DateTime(1985, 5, 18, 1, 11, 0);
        }


        /// <summary>
        /// 문자열 메시지 펑션 포인터 처리
        /// </summary>
        protected void _OnTraceMessage(string message, params object[] args)
        {
            // Nothing is sent when no Message handler is attached.
            Message?.Invoke((args != null) ? string.Format(message, args) : message);
        }
    }
}
