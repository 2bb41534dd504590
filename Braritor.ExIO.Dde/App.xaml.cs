using System.Text;
using System.Windows;

namespace Braritor.ExIO.Dde
{
    /// <summary>
    /// DDE 연계 프로그램
    /// </summary>
    public partial class App : Application
    {
        #region 오버라이드 메서드

        /// <summary>
        /// 창을 열기 전에 로그를 설정 (SetPath 전에는 Trace 호출이 예외를 던진다)
        /// </summary>
        /// <param name="e">시작 인자</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Logging is configured before base.OnStartup, so Startup event handlers, which run
            // inside it, can already write logs.
            Logger.Trace.SetUsing(true);
            Logger.Trace.SetPath("Log");
            Logger.Trace.SetEncoding(Encoding.UTF8);
            Logger.Trace.SetPeriod(30);
            Logger.Trace.DisposingFiles();

            base.OnStartup(e);
        }

        #endregion
    }
}
