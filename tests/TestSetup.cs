using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using MySqlConnector;

namespace Braritor.Tests
{
    /// <summary>
    /// 테스트 공통 설정: Logger.Trace 와 XDB 연결
    /// </summary>
    public static class TestSetup
    {
        /// <summary>
        /// 테스트 로그 폴더
        /// </summary>
        public static readonly string LogPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "braritor-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// test.sh 가 내보내는 XDB 연결 문자열
        /// </summary>
        public static string ConnectionString => Environment.GetEnvironmentVariable("BRARITOR_XDB_CONNECTION");

        /// <summary>
        /// This runs once when the assembly loads, before any test runs.
        /// </summary>
        [ModuleInitializer]
        internal static void Initialize()
        {
            // 프로그램처럼 Logger 를 먼저 설정한다: SetPath 전에는 Trace 호출이 예외를 던진다.
            global::Logger.Trace.SetUsing(true);
            // LogPath carries a fresh GUID, so each run logs into its own folder.
            global::Logger.Trace.SetPath(LogPath);
            global::Logger.Trace.SetEncoding(Encoding.UTF8);
            global::Logger.Trace.SetPeriod(1);
        }

        /// <summary>
        /// XDB 에 SQL 실행 (테스트 데이타 입력)
        /// </summary>
        public static void Execute(string sql)
        {
            // Each call opens and disposes its own connection, so statements share no session
            // state.
            using (var connection = new MySqlConnection(ConnectionString))
            using (var command = new MySqlCommand(sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
