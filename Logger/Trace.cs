/*
 * Static logging facility: callers set the on/off switch, retention days, folder and encoding,
 * then Message, Debug and Error route through Insert. Insert formats the text, appends P, T and E
 * entries to a daily file under CommonPath when logging is on, and hands every message to the
 * Display callback. DisposingFiles starts a timer that deletes old .log files. The timer callback
 * shares _Time (the next cleanup moment) and _IsDoing (a guard against overlapping runs). Insert
 * and the cleanup both rely on CommonPath having been set by SetPath.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
namespace Logger
{
    public enum LogType : byte
    {
        None            =   0,

        Server          =   1,
        Client          =   2,
        Interface       =   3,
        Tool            =   5,
        Linker          =   6,
        Update          =   7,
        Common          =   8,
        Monitor         =   9,
        Diagnosis       =  10,

        NIServer        =  16,
        NServer         =  11,
        NStation        =  18,
        NPopup          =  19,
    }
    public enum LogMsg : byte
    {
        None            =   0,

        System          =   1,

        Process         =   7,
        Error           =  17,

        Packet          =  19,

        Send            =  20,
        Receive         =  21,

        Trace           = 153,
        Debug           = 160,
    }

    internal class DataFrame
    {
        public DataFrame()
        {
        }
    }
    public static class Trace
    {
        public const string P = "P";
        public const string E = "E";
        public const string T = "T";
        public const string D = "D";

        private static bool _IsDoing;
        public static bool UseLog { get; private set; }
        public static int LogPeriod { get; private set; }
        public static string CommonPath { get; private set; }
        public static Encoding Encoding { get; private set; }

        private static DateTime _Time;
        private static Timer _Timer;

        public static void SetUsing(bool use)
        {
            UseLog = use;
        }
        public static void SetPeriod(int period)
        {
            LogPeriod = period;
        }
        /// <summary>
        /// A path without a drive-qualified ":\" is taken as relative to the application base
        /// directory, so "Logs" becomes BaseDirectory\Logs. The folder is created if it does not
        /// exist.
        /// </summary>
        public static void SetPath(string path)
        {
            if (!path.Contains(":\\"))
            {
                CommonPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            }
            else
            {
                CommonPath = path;
            }

            if (!Directory.Exists(CommonPath)) Directory.CreateDirectory(CommonPath);
        }
        public static void SetEncoding(Encoding encoding)
        {
            Encoding = encoding;
        }

        /// <summary>
        /// Disposes any earlier timer before creating a new one, so there is at most one cleanup
        /// timer. The timer first fires after 1000 ms and then every 100 ms, but a tick does work
        /// only once _Time has passed. Errors while setting it up are swallowed.
        /// </summary>
        public static void DisposingFiles()
        {
            try
            {
                _Timer?.Dispose();
                _Timer = null;

                _IsDoing = false;
                _Time = DateTime.Now;
                _SetNextTime();

                _Timer = new Timer(obj =>
                {
                    try
                    {
                        if (!_IsDoing && _Time < DateTime.Now)
                        {
                            _IsDoing = true;
                            // The next cleanup time is moved forward before scanning, so a failed
                            // run still waits until the following midnight.
                            _SetNextTime();

                            // With LogPeriod 7, files whose creation time is more than 7 days
                            // before this run are deleted. The age comes from CreationTime, not
                            // from the date in the file name.
                            DateTime before = DateTime.Now.AddDays(-LogPeriod);

                            DirectoryInfo dir = new DirectoryInfo(CommonPath);

                            foreach (var file in dir.GetFiles("*.log"))
                            {
                                if (file.CreationTime < before)
                                {
                                    file.Delete();
                                }
                            }

                            _IsDoing = false;
                        }
                    }
                    catch
                    {
                        // Clears the guard so later ticks are not blocked after an exception.
                        _IsDoing = false;
                    }
                },
                null, 1000, 100);
            }
            catch { }
        }

        public static void Message(string message, params object[] args)
        {
            Insert(P, message, args);
        }
        public static void Debug(string message, params object[] args)
        {
            Insert(D, message, args);
        }
        public static void Error(string message, params object[] args)
        {
            Insert(E, message, args);
        }

        /// <summary>
        /// String.Format runs only when args are given, so braces in a message without args are
        /// kept literally. The type is matched after ToUpper, but the written line keeps the type
        /// as passed. For example, "p" writes "[14:03:05] [p] text". D, null and unknown types are
        /// never written to the file, but they still reach Display.
        /// </summary>
        public static void Insert(string type, string message, params object[] args)
        {
            string msg = message;
            if (args != null && args.Length > 0)
            {
                msg = string.Format(message, args);
            }

            DateTime now = DateTime.Now;
            // One file per day, named with the yyMMdd pattern of the current date.
            string path = Path.Combine(CommonPath, now.ToString("yyMMdd") + ".log");

            if (UseLog)
            {
                switch(type?.ToUpper())
                {
                    case D:
                        break;
                    case P:
                    case T:	
                    case E:
                        Log(path, string.Format("[{0}] [{1}] {2}", now.ToString("HH:mm:ss"), type, msg));
                        break;
                }    
            }

            Display?.Invoke(type, msg);
        }
        /// <summary>
        /// Opens in append mode with FileShare.ReadWrite so other handles on the file do not block
        /// writing. Any exception, including a missing Encoding, is swallowed so logging never
        /// fails the caller.
        /// </summary>
        public static void Log(string filename, string message)
        {
            try
            {
                FileInfo file = new FileInfo(filename);

                if (!Directory.Exists(file.DirectoryName)) Directory.CreateDirectory(file.DirectoryName);

                using (var sm = file.Open(FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (var sw = new StreamWriter(sm, Encoding))
                    {
                        sw.WriteLine(message);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Only advances _Time once it has passed, setting it to midnight of the next day. For
        /// example, a call at 23:10 sets _Time to 00:00 of the next day.
        /// </summary>
        private static void _SetNextTime()
        {
            DateTime now = DateTime.Now;
            DateTime next = DateTime.Now;

            if (_Time < now)
            {
                next = now.AddDays(1);
                _Time = new DateTime(next.Year, next.Month, next.Day, 0, 0, 0);
            }
        }

        /// <summary>
        /// Receives the type and formatted message for every Insert, whether or not UseLog is on.
        /// </summary>
        public static Action<string, string> Display;

        public static Action<object, string, object> Notification;
        /// <summary>
        /// Forwards to Notification only when a handler is attached; it is independent of file
        /// logging.
        /// </summary>
        public static void NotifyValue(object source, string name, object value)
        {
            Notification?.Invoke(source, name, value);
        }
    }
}
