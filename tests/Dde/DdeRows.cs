/*
 * Builds driver and tag rows for the DDE tests and starts items in the same order the ViewModel
 * uses, with every callback writing one line to a shared log list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Braritor.IO.Base;
using Braritor.IO.Base.Database;

namespace Braritor.Tests.Dde
{
    /// <summary>
    /// DDE 항목 테스트 데이타: tbl_io_driver 행과 태그를 넣고 프로그램처럼 항목을 시작
    /// </summary>
    internal static class DdeRows
    {
        public const string Topic = "topic";

        /// <summary>
        /// Format "N" gives 32 hex digits without dashes, so each test registers its own DDE
        /// service name.
        /// </summary>
        public static string NewService() => "svc-" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// Inserts a driver with this service and the fixed topic, plus one tag per name, then
        /// returns its row as read by IODriverModel so the item sees the columns the program passes
        /// it.
        /// </summary>
        public static DataRow Driver(string service, params string[] tags)
        {
            var code = Guid.NewGuid();
            TestSetup.Execute(string.Format(
                "INSERT INTO tbl_io_driver (unique_id, name, service_name, topic_name) VALUES ('{0}', 'dde', '{1}', '{2}')", code, service, Topic));
            for (var i = 0; i < tags.Length; i++)
            {
                Tag(code, tags[i]);
            }
            return new IODriverModel("xdb", TestSetup.ConnectionString).GetItems(code).Rows[0];
        }

        public static void Tag(Guid io, string name)
        {
            // extern_index is always 1; only the tag name differs between tags.
            TestSetup.Execute(string.Format("INSERT INTO tbl_tag (io_code, extern_tag_name, extern_index) VALUES ('{0}', '{1}', 1)", io, name));
        }

        /// <summary>
        /// ViewModel 순서: 콜백, Initialize, LoadTagData, ValueChanged, Start
        /// </summary>
        public static T Start<T>(T item, List<string> log) where T : IIOItem
        {
            item.Reading = (s, t, name, data) => log.Add("read " + name);
            item.Writing = (s, t, name, data) => log.Add("write " + name);
            item.PropertyChanged = (s, name, value) => log.Add(name + "=" + value);
            item.Initialize();
            item.LoadTagData("xdb", TestSetup.ConnectionString);
            // ValueChanged is set on each tag after LoadTagData, because the tags exist only once
            // loaded, and before Start, so no change is missed.
            foreach (var t in item.Tags)
            {
                t.ValueChanged = (tag, value) => log.Add("changed " + tag.Name + "=" + value);
            }
            item.Start();
            return item;
        }
    }
}
