/*
 * Checks the global Logger.Trace that TestSetup configures. Message, error and trace calls must
 * each add one line to the daily log file while debug is left out, and the Display event must
 * receive all four with their type letters. A per-run marker filters out lines and events from
 * anything else using the same logger. Handlers are detached in finally so they do not outlive the
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Braritor.Tests.Logger
{
    public class TraceTests
    {
        [Fact]
        public void Insert_WritesOneLinePerMessageErrorAndTrace_SkipsDebugInFile_DisplaysAll()
        {
            var marker = Guid.NewGuid().ToString("N");
            var displayed = new List<string>();
            // Additions are locked so that concurrent Display calls cannot corrupt the list.
            Action<string, string> display = (type, message) =>
            {
                if (message.Contains(marker))
                {
                    lock (displayed) displayed.Add(type + ":" + message);
                }
            };

            global::Logger.Trace.Display += display;
            try
            {
                global::Logger.Trace.Message("{0} message {1}", marker, 1);
                global::Logger.Trace.Error(marker + " error");
                global::Logger.Trace.Debug(marker + " debug");
                global::Logger.Trace.Insert(global::Logger.Trace.T, marker + " trace");
            }
            finally
            {
                global::Logger.Trace.Display -= display;
            }

            // The log file is named by today's date as yyMMdd.log, in the folder TestSetup gives
            // the logger.
            var file = Path.Combine(TestSetup.LogPath, DateTime.Now.ToString("yyMMdd") + ".log");
            string[] lines;
            // FileShare.ReadWrite lets the file be opened while the logger may still hold it open
            // for writing.
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                lines = reader.ReadToEnd().Split('\n').Where(l => l.Contains(marker)).ToArray();
            }

            Assert.Equal(3, lines.Length);
            Assert.Contains(lines, l => l.Contains("[P] " + marker + " message 1"));
            Assert.Contains(lines, l => l.Contains("[E] " + marker + " error"));
            Assert.Contains(lines, l => l.Contains("[T] " + marker + " trace"));
            // Display order must follow call order, debug included, with P, E, D and T as the type
            // letters.
            Assert.Equal(new[] { "P:" + marker + " message 1", "E:" + marker + " error", "D:" + marker + " debug", "T:" + marker + " trace" }, displayed);
        }

        [Fact]
        public void NotifyValue_ReachesNotification()
        {
            var source = new object();
            object received = null;
            Action<object, string, object> notification = (s, name, value) =>
            {
                // Comparing by reference keeps only the notification raised for this source
                // object.
                if (s == source) received = name + "=" + value;
            };

            global::Logger.Trace.Notification += notification;
            try
            {
                global::Logger.Trace.NotifyValue(source, "Tank1", 3.5);
            }
            finally
            {
                global::Logger.Trace.Notification -= notification;
            }

            Assert.Equal("Tank1=3.5", received);
        }
    }
}
