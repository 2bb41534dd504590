/*
 * Drives a scheduled job with a thread-pool timer that first ticks after one second and then every
 * 100 ms. The callbacks fire only when the base class reports that the due time has passed and no
 * run is in progress. The expected order is Initialize, which computes the first due time and
 * clears the busy flag the base constructor sets, then Start; Stop or Dispose end the ticks.
 */
using System;
using System.Threading;

namespace Braritor.Util
{
    public class TimeRepeater : TimeRepeaterBase
    {
        private Timer _Timer;

        /// <summary>
        /// Each callback receives an action that clears the busy flag; until a callback invokes it,
        /// CanCall stays false and no further run happens.
        /// </summary>
        public Action<Action> Call;
        public Action<DateTime, Action> CallWithTime;


        public bool IsStarted => (_Timer != null) ? true : false;

        /// <summary>
        /// TimeRepeater의 생성자입니다.
        /// </summary>
        public TimeRepeater()
        {
        }


        /// <summary>
        /// 초기 셋팅을 수행합니다.
        /// </summary>
        public void Initialize()
        {
            try
            {
                _OnTraceMessage("{0}, Initialize", Name);
                _SetNextTime();
                _IsDoing = false;
            }
            catch (Exception e)
            {
                _OnTraceMessage("Error on {0}, Initialize - {1}", Name, e.Message);
            }
        }

        /// <summary>
        /// Timer를 해제합니다.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _OnTraceMessage("{0}, Disposing...", Name);
                // Marking the repeater busy keeps a tick that is still in flight from calling out
                // while the timer is released.
                _IsDoing = true;
                _ResetTime();
                Stop();
            }
            catch (Exception e)
            {
                _OnTraceMessage("Error on {0}, Dispose - {1}", Name, e.Message);
            }
        }

        /// <summary>
        /// 기본 조건에 정의된 설정을 수행합니다.
        /// </summary>
        public void Start()
        {
            try
            {
                _OnTraceMessage("{0}, Starting...", Name);
                _Timer?.Dispose();
                _Timer = null;
                _Timer = new Timer(obj =>
                {
                    try
                    {
                        if (CanCall)
                        {
                            try
                            {
                                _IsDoing = true;
                                _OnTraceMessage("{0}, call function..", Name);
                                // The time passed in is the scheduled due time that was reached,
                                // not the moment of the tick; when both callbacks are set, both
                                // run in the same tick.
                                CallWithTime?.Invoke(_Time,() => _IsDoing = false);
                                Call?.Invoke(() => _IsDoing = false);
                                // Runs as soon as the callbacks return, so the next due time is
                                // computed from the present even if a callback finishes its work
                                // later.
                                _SetNextTime();
                            }
                            catch(Exception ex)
                            {
                                _OnTraceMessage("{0}, call func error {1}", Name, ex.Message);
                                // A throwing callback has its busy flag cleared here, so the
                                // schedule keeps running.
                                _IsDoing = false;
                                _SetNextTime();
                            }
                            
                        }
                    }
                    catch (Exception e)
                    {
                        _OnTraceMessage("Error on {0}, Call repeate func - {1}", Name, e.Message);
                    }
                }, null, 1000, 100);
            }
            catch (Exception e)
            {
                _OnTraceMessage("Error on {0}, Start - {1}", Name, e.Message);
            }
        }

        /// <summary>
        /// 설정된 Timer를 중단합니다.
        /// </summary>
        public void Stop()
        {
            try
            {
                _Timer?.Dispose();
                _Timer = null;
                _OnTraceMessage("{0}, Stopped...", Name);
            }
            catch (Exception e)
            {
                _OnTraceMessage("Error on {0}, Stop - {1}", Name, e.Message);
            }
        }
    }
}
