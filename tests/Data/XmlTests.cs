/*
 * Checks that the XML-backed configuration types of Braritor.Data read back what SummaryToXml
 * writes and fall back to defaults when attributes or elements are absent. It also checks that
 * their copy constructors take every value. Each nested subclass forwards only a copy constructor
 * and an XML constructor, so the tests can reach both base paths. Report and schedule copies must
 * own their nested objects rather than share them. The tag test reads a tag item's XML through
 * ControlItem.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Braritor.Data;
using Braritor.Data.Accumulate;
using Braritor.Data.Schedule;
using Xunit;
using AccItem = Braritor.Data.Accumulate._ItemBase;
using AlarmConfig = Braritor.Data.Alarm.Config;
using ReportItem = Braritor.Data.Report._ItemBase;
using ScheduleItem = Braritor.Data.Schedule._ItemBase;
using TagItem = Braritor.Data.Tag._ItemBase;

namespace Braritor.Tests.Data
{
    public class XmlTests
    {
        class Acc : AccItem
        {
            public Acc(Acc item) : base(item) { }
            /// <summary>
            /// Every XML constructor here passes the same string "1" as the base's first argument.
            /// </summary>
            public Acc(XElement element) : base("1", element) { }
        }

        class Alarm : AlarmConfig
        {
            public Alarm(Alarm config) : base(config) { }
            public Alarm(XElement element) : base("1", element) { }
        }

        class Rep : ReportItem
        {
            public Rep(Rep item) : base(item) { }
            public Rep(XElement element) : base("1", element) { }
        }

        class Sched : ScheduleItem
        {
            public Sched(Sched item) : base(item) { }
            public Sched(XElement element) : base("1", element) { }
        }

        class Cal : _CalendarItemBase
        {
            public Cal(Cal item) : base(item) { }
            public Cal(XElement element) : base("1", element) { }
        }

        class Tag : TagItem
        {
            public Tag() { }
            public Tag(Tag item) : base(item) { }
        }

        /// <summary>
        /// Comparing the ToString() text means element order, attribute order and value formatting
        /// must all match, not just the values.
        /// </summary>
        static void SameXml(XElement expected, XElement actual)
        {
            Assert.Equal(expected.ToString(), actual.ToString());
        }

        static Acc NewAcc()
        {
            var source = Guid.NewGuid();
            // The item is built, written and parsed again, so NewAcc returns an item that came
            // through the XML constructor. Second is left unset here.
            var xml = new Acc((Acc)null) { IsEnable = true, GroupName = "g", Name = "n", Description = "d", Type = AccumulateTypes.Pulse, StateValue = true, SourceTagName = "src", TargetTagName = "dst", ResetType = ResetTypes.Weekly, Week = 3, Year = 1, Month = 2, Day = 4, Hour = 5, Minute = 6 }.SummaryToXml;
            // A fresh Guid for tag-source-ref-id lets the round trip show that SourceTagRefId is
            // read.
            xml.SetAttributeValue("tag-source-ref-id", source);
            return new Acc(xml);
        }

        [Fact]
        public void Accumulate_SummaryToXml_ReadsBack()
        {
            var item = NewAcc();
            // Writing the parsed item again must give the same text, so nothing is lost or
            // reformatted on a second pass.
            var back = new Acc(item.SummaryToXml);

            SameXml(item.SummaryToXml, back.SummaryToXml);
            Assert.Equal(AccumulateTypes.Pulse, back.Type);
            Assert.Equal(ResetTypes.Weekly, back.ResetType);
            Assert.NotEqual(Guid.Empty, back.SourceTagRefId);
            Assert.Equal(4, back.Day);
        }

        [Fact]
        public void Accumulate_Copy_TakesEveryValue_NullGivesNewDefaults()
        {
            var item = NewAcc();
            // Second is set after parsing, so only the copy constructor can carry it over.
            item.Second = 9;
            var copy = new Acc(item);

            SameXml(item.SummaryToXml, copy.SummaryToXml);
            Assert.Equal(9, copy.Second);

            // A null source gives a new non-empty Id, Addition as the type and today's weekday
            // number as Week.
            var empty = new Acc((Acc)null);
            Assert.NotEqual(Guid.Empty, empty.Id);
            Assert.Equal(AccumulateTypes.Addition, empty.Type);
            Assert.Equal((int)DateTime.Now.DayOfWeek, empty.Week);
        }

        [Fact]
        public void Accumulate_MissingAttributes_FallBackToParserDefaults()
        {
            // Only name is given, so Id, IsEnable, Type, SourceTagName and Week come back as
            // Guid.Empty, false, Unknown, null and 0. These differ from the null-copy defaults of
            // Addition and today's weekday.
            var item = new Acc(new XElement(AccItem.ELEMENT_NAME, new XAttribute("name", "only")));

            Assert.Equal("only", item.Name);
            Assert.Equal(Guid.Empty, item.Id);
            Assert.False(item.IsEnable);
            Assert.Equal(AccumulateTypes.Unknown, item.Type);
            Assert.Null(item.SourceTagName);
            Assert.Equal(0, item.Week);
        }

        static Alarm NewAlarm()
        {
            // As with NewAcc, the settings pass through SummaryToXml and the XML constructor
            // before the tests use them.
            var xml = new Alarm((Alarm)null) { IsUseAlarm = true, IsUseAlarmBeep = true, WarningBeep = "w.wav", CautionBeep = "c.wav", IsUseAlarmPopup = true }.SummaryToXml;
            return new Alarm(xml);
        }

        [Fact]
        public void AlarmConfig_SummaryToXml_ReadsBack()
        {
            var config = NewAlarm();
            var back = new Alarm(config.SummaryToXml);

            SameXml(config.SummaryToXml, back.SummaryToXml);
            // The Id made by the null copy survives two XML passes.
            Assert.NotEqual(Guid.Empty, back.Id);
            Assert.True(back.IsUseAlarmPopup);
            Assert.Equal("c.wav", back.CautionBeep);
        }

        [Fact]
        public void AlarmConfig_MissingElements_FallBackToDefaults()
        {
            // There is only a Beep element carrying is-use. The test expects that flag to be read
            // and every other setting, including an empty Id, to stay at its default.
            var config = new Alarm(new XElement("Alarm", new XElement("Beep", new XAttribute("is-use", true))));

            Assert.Equal(Guid.Empty, config.Id);
            Assert.False(config.IsUseAlarm);
            Assert.True(config.IsUseAlarmBeep);
            Assert.Null(config.WarningBeep);
            Assert.False(config.IsUseAlarmPopup);
        }

        [Fact]
        public void AlarmConfig_CopyTakesTheId_UpdateTakesTheSettingsButNotTheId()
        {
            var source = NewAlarm();
            // The copy constructor takes the source's Id. Update on target copies the five
            // settings but keeps target's own Id.
            var copy = new Alarm(source);
            var target = new Alarm((Alarm)null);
            var id = target.Id;
            string changed = null;
            // Names accumulate as "Name;" so that Contains can check that Update raised a notice
            // named by WARNING_BEEP_NAME.
            target.PropertyChanged += (s, e) => changed += e.PropertyName + ";";

            target.Update(source);

            foreach (var config in new[] { copy, target })
            {
                Assert.True(config.IsUseAlarm);
                Assert.True(config.IsUseAlarmBeep);
                Assert.Equal("w.wav", config.WarningBeep);
                Assert.Equal("c.wav", config.CautionBeep);
                Assert.True(config.IsUseAlarmPopup);
            }
            Assert.Equal(source.Id, copy.Id);
            Assert.Equal(id, target.Id);
            Assert.Contains(AlarmConfig.WARNING_BEEP_NAME, changed);
        }

        static Rep NewReport()
        {
            // Monthly.IsUse and the remaining daily fields stay at their defaults, so the round
            // trip also covers unset values.
            var item = new Rep((Rep)null) { GroupName = "g", Name = "n", Description = "d", IsEnable = false };
            item.Daily.IsUse = true;
            item.Daily.BeginHour = 6;
            item.Daily.SpanMinute = 30;
            item.Monthly.Hour = 7;
            item.Monthly.Minute = 8;
            item.Annually.IsUse = true;
            item.Annually.Day = 15;
            return item;
        }

        [Fact]
        public void Report_SummaryToXml_ReadsBackDailyMonthlyAnnually()
        {
            var item = NewReport();
            var back = new Rep(item.SummaryToXml);

            SameXml(item.SummaryToXml, back.SummaryToXml);
            Assert.Equal(30, back.Daily.SpanMinute);
            Assert.Equal(7, back.Monthly.Hour);
            Assert.True(back.Annually.IsUse);
            Assert.Equal(15, back.Annually.Day);
        }

        [Fact]
        public void Report_MissingConfigs_KeepTheDefaultConfigs()
        {
            // With no config elements the defaults stay: daily end 23:59 and a span of 1 hour,
            // monthly hour 0, annual day 31.
            var item = new Rep(new XElement(ReportItem.ELEMENT_NAME, new XAttribute("name", "n")));

            Assert.Equal("n", item.Name);
            Assert.Equal(23, item.Daily.EndHour);
            Assert.Equal(59, item.Daily.EndMinute);
            Assert.Equal(1, item.Daily.SpanHour);
            Assert.Equal(0, item.Monthly.Hour);
            Assert.Equal(31, item.Annually.Day);
        }

        [Fact]
        public void Report_Copy_MakesNewConfigsWithTheSameValues()
        {
            var item = NewReport();
            var copy = new Rep(item);

            SameXml(item.SummaryToXml, copy.SummaryToXml);
            // The copy builds new Daily and Annually objects with equal values rather than sharing
            // the source's.
            Assert.NotSame(item.Daily, copy.Daily);
            Assert.NotSame(item.Annually, copy.Annually);
        }

        static Sched NewSchedule()
        {
            // Hour 3 is the only hour set, so reading back 7 there shows that the hour list keeps
            // its positions.
            var data = new DateData((DateData)null) { ExceptHoliday = true, ExceptSunday = true, ExceptSaturday = true, IsControlBlock = true, TotalMinute = 90 };
            data.Hours[3].IsEnable = true;
            data.Hours[3].Value = 7;
            var work = new DateWork((_WorkBase)null) { IsEnable = true, Name = "w", WorkType = ScheduleWorkTypes.Daily, Data = data };
            var item = new _WorkItemBase((_WorkItemBase)null) { IsEnable = true, Name = "i", TagName = "Tank1", WorkType = ScheduleWorkTypes.Daily, Work = work };
            var schedule = new Sched((Sched)null) { GroupName = "g", Name = "s", Description = "d" };
            schedule.Add(item);
            // The second item has no Work, so a null Work must survive both the XML round trip and
            // the copy.
            schedule.Add(new _WorkItemBase((_WorkItemBase)null) { Name = "no work" });
            return schedule;
        }

        [Fact]
        public void Schedule_SummaryToXml_ReadsBackItemsWorkAndDateData()
        {
            var schedule = NewSchedule();
            var back = new Sched(schedule.SummaryToXml);

            SameXml(schedule.SummaryToXml, back.SummaryToXml);
            Assert.Equal(2, back.Count);
            var work = Assert.IsType<DateWork>(back[0].Work);
            Assert.Equal(ScheduleWorkTypes.Daily, work.WorkType);
            Assert.True(work.Data.ExceptSaturday);
            Assert.Equal(90, work.Data.TotalMinute);
            Assert.Equal(7, work.Data.Hours[3].Value);
            Assert.Null(back[1].Work);
        }

        [Fact]
        public void Schedule_WorkWithoutData_GetsTheEmptyDateData()
        {
            // The work element has a Period type but no data element.
            var xml = new XElement(ScheduleItem.ELEMENT_NAME,
                new XElement(_WorkItemBase.ELEMENT_NAME, new XElement(_WorkBase.ELEMENT_NAME, new XAttribute("type", (byte)ScheduleWorkTypes.Period))));

            // A Period work is still expected to come back as DateWork. Its DateData holds
            // MAX_COUNT hours, all present and disabled, with every minute off.
            var work = Assert.IsType<DateWork>(Assert.Single(new Sched(xml)).Work);

            Assert.Equal(ScheduleWorkTypes.Period, work.WorkType);
            Assert.Equal(DateData.MAX_COUNT, work.Data.Hours.Count(h => h != null && !h.IsEnable && h.Minutes.All(m => !m)));
            Assert.False(work.Data.ExceptHoliday);
        }

        [Fact]
        public void DateData_FromMissingElementOrHours_GetsEmptyHours()
        {
            // Neither a null element nor one with a single Hour gives fewer than MAX_COUNT hours.
            // The single Hour fills index 0 and the rest stay empty.
            var none = new DateData("1", null);
            var one = new DateData("1", new XElement("Data", new XElement("Hour", new XAttribute("value", 5))));

            Assert.Equal(DateData.MAX_COUNT, none.SummaryToXml.Elements("Hour").Count());
            Assert.Equal(5, one.Hours[0].Value);
            Assert.All(one.Hours.Skip(1), h => Assert.False(h.IsEnable || h.Minutes.Any(m => m)));
            Assert.Equal(DateData.MAX_COUNT, one.SummaryToXml.Elements("Hour").Count());
        }

        [Fact]
        public void Schedule_Copy_CopiesEveryItemAndItsWork()
        {
            var schedule = NewSchedule();
            var copy = new Sched(schedule);

            SameXml(schedule.SummaryToXml, copy.SummaryToXml);
            // Items, their Work and the Work's DateData are each expected to be new objects in the
            // copy.
            Assert.NotSame(schedule[0], copy[0]);
            Assert.NotSame(schedule[0].Work, copy[0].Work);
            var data = ((DateWork)copy[0].Work).Data;
            Assert.NotSame(((DateWork)schedule[0].Work).Data, data);
            // Changing the copy's hour 3 must leave the source's 7, so the hour objects are not
            // shared either.
            data.Hours[3].Value = 1;
            Assert.Equal(7, ((DateWork)schedule[0].Work).Data.Hours[3].Value);
            Assert.Null(copy[1].Work);
        }

        [Fact]
        public void Calendar_SummaryToXml_ReadsBack()
        {
            // Start and End are plain strings and are expected back unchanged.
            var item = new Cal((Cal)null) { IsEnable = true, Name = "new year", Type = CalendarTypes.Holiday, RepeatType = RepeatTypes.LuniYear, IsLunar = true, Start = "01/01", End = "01/02" };
            var back = new Cal(item.SummaryToXml);

            SameXml(item.SummaryToXml, back.SummaryToXml);
            Assert.Equal(RepeatTypes.LuniYear, back.RepeatType);
            Assert.Equal("01/02", back.End);
        }

        [Fact]
        public void Calendar_WithoutStartAndEnd_SummaryToXmlWritesThemEmpty()
        {
            // A null copy and an element without start or end are both expected to write the two
            // attributes as empty strings. Casting a missing attribute to string would give null,
            // so the attributes must be present.
            foreach (var item in new[] { new Cal((Cal)null), new Cal(new XElement("Calendar", new XAttribute("name", "n"))) })
            {
                var xml = item.SummaryToXml;

                Assert.Equal("", (string)xml.Attribute("start"));
                Assert.Equal("", (string)xml.Attribute("end"));
            }
        }

        [Fact]
        public void Tag_SummaryToXml_ReadsBackThroughControlItem_WithEchoAndExtern()
        {
            // The Tag sets its echo, init, log, alarm and extern fields so that their attributes
            // appear in the XML.
            var tag = new Tag { Id = 12, ItemType = TagItemTypes.Analog, IOType = IOTypes.In, RWType = RWTypes.Read, Name = "Tank1", Unit = "m", Index = 4, IsUseEcho = true, InitIsUse = true, InitValue = "3", LogIsUse = true, LogInterval = 1000, LogMinimum = 2, AlarmIsUse = true, AlarmPriority = 3, AlarmMinimum = 5, AlarmRepeat = 2, ExternIsUse = true, ExternTagName = "X1", ExternIndex = 9, ExternNumber = 1 };

            // ControlItemTests.Probe reads the Tag's XML, and writing it again must give the same
            // text, so ControlItem and the tag base share one XML layout. The parsed item starts
            // with the default sync count and is not timed out.
            var back = new ControlItemTests.Probe(tag.SummaryToXml());

            SameXml(tag.SummaryToXml(), back.SummaryToXml());
            Assert.True(back.IsUseEcho);
            Assert.True(back.ExternIsUse);
            Assert.Equal(tag.UniqueId, back.UniqueId);
            Assert.Equal(TagItemTypes.Analog, back.ItemType);
            Assert.Equal(Braritor.Data.Tag.ControlItem._DEFAULT_SYNC_TIME, back.SyncCount);
            Assert.False(back.IsSyncTimeover);
        }

        [Fact]
        public void Tag_Copy_TakesEveryValue()
        {
            var tag = new Tag { Id = 5, Name = "n", IsUseEcho = false, ExternIsUse = true, AlarmRepeatInterval = 7 };
            // The source's false IsUseEcho is expected in the copy as well.
            var copy = new Tag(tag);

            SameXml(tag.SummaryToXml(), copy.SummaryToXml());
            Assert.False(copy.IsUseEcho);
        }
    }
}
