/*
 * Runs a TCP client on a background thread that connects to a host and reconnects after a fixed
 * interval whenever the connection fails or drops. Received bytes raise Reading and go to
 * _ReceivedOverride. Connect and disconnect raise events and call the derived class's overrides
 * from the worker thread. The worker, Stop and SendSync share the current client and stream under
 * _LOCK. Each worker checks whether it is still the thread held in _Thread, so that a worker left
 * over from an earlier Start quits without touching a newer connection.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace Braritor.Interface
{
    /// <summary>
    /// 호스트에 연결되는 TCP 클라이언트의 기반
    /// 연결이 끊기면 지정한 간격으로 재연결
    /// </summary>
    public abstract class _ClientBase
    {
        #region 필드

        /// <summary>
        /// Guards _Client and _Stream, which are used by the worker thread, by Stop and by
        /// SendSync.
        /// </summary>
        private readonly object _LOCK = new object();
        private string _Name;
        private string _IP;
        private int _Port;
        private int _Interval;
        /// <summary>
        /// Volatile so that the worker's loop sees a false value set by Stop without taking the
        /// lock.
        /// </summary>
        private volatile bool _IsStarted;
        /// <summary>
        /// The current worker. Any running thread that is not this one is stale and must exit.
        /// </summary>
        private Thread _Thread;
        private TcpClient _Client;
        private NetworkStream _Stream;

        #endregion

        #region 이벤트

        /// <summary>
        /// 연결됨
        /// </summary>
        public event Action Connected;
        /// <summary>
        /// 연결 끊김
        /// </summary>
        public event Action<_ClientBase> Disconnected;
        /// <summary>
        /// 수신 데이타
        /// </summary>
        public event Action<_ClientBase, DateTime, string, byte[]> Reading;
        /// <summary>
        /// 송신 데이타
        /// </summary>
        public event Action<_ClientBase, DateTime, string, byte[]> Writing;

        #endregion

        #region 프로퍼티

        /// <summary>
        /// 이름
        /// </summary>
        public string Name
        {
            get { return this._Name; }
            set
            {
                if (this._Name != value)
                {
                    this._Name = value;
                    this._OnPropertyChanged("Name", value);
                }
            }
        }

        /// <summary>
        /// 메시지에 표시되는 이름
        /// </summary>
        protected string _TitleName
        {
            // For example, "Line1(host:5000)", used in log messages and as the thread name.
            get { return string.Format("{0}({1}:{2})", this.Name, this._IP, this._Port); }
        }

        #endregion

        #region 생성자

        protected _ClientBase(string name)
        {
            this.Name = name;
        }

        protected _ClientBase(string name, string ip, int port)
            : this(name)
        {
            this._IP = ip;
            this._Port = port;
        }

        #endregion

        #region 메서드

        /// <summary>
        /// 이름, 주소, 포트 설정
        /// </summary>
        public void Initialize(string title, string ip, int port)
        {
            this.Name = title;
            this._IP = ip;
            this._Port = port;
            // The derived class gets the same values with enable set to true.
            this._InitializeOverride(true, title, ip, port);
        }

        /// <summary>
        /// 연결 시작 (연결이 끊기면 interval(ms) 마다 재연결)
        /// </summary>
        public void Start(int interval)
        {
            // This runs on every call, even when the worker is already running.
            this._BeginStarting();

            // A second Start while running neither changes the interval nor starts another thread.
            if (this._IsStarted)
                return;

            this._Interval = interval;
            this._IsStarted = true;
            this._Thread = new Thread(this._Run) { IsBackground = true, Name = this._TitleName };
            this._Thread.Start();
        }

        /// <summary>
        /// 재연결을 끝내고 연결 종료
        /// </summary>
        public void Stop()
        {
            // Cleared first so that the worker's loop and catch block treat what follows as a
            // shutdown.
            this._IsStarted = false;

            lock (this._LOCK)
            {
                // Closing the client makes a blocked Read in the worker throw or return, so the
                // worker can leave its loop.
                this._Client?.Close();
            }

            // Join is skipped when Stop is called on the worker itself, for example from a
            // Disconnected handler, because a thread cannot wait for itself. The wait covers a
            // retry sleep: an interval of 3000 waits up to 8000 ms.
            if (this._Thread != null && this._Thread != Thread.CurrentThread)
            {
                this._Thread.Join(this._Interval + 5000);
            }
            // If Join timed out, the old worker may still be running. Clearing the field marks it
            // stale, so a later Start can begin a new worker while the old one exits at its next
            // check.
            this._Thread = null;
        }

        /// <summary>
        /// 데이타 전송
        /// </summary>
        public void Send(byte[] data)
        {
            this._SendOverride(data);
        }

        /// <summary>
        /// 소켓으로 데이타 전송 (데이타 또는 연결이 없으면 전송 안함)
        /// </summary>
        public void SendSync(byte[] data)
        {
            try
            {
                lock (this._LOCK)
                {
                    // Null data or no open stream returns quietly and does not raise Writing.
                    if (data == null || this._Stream == null)
                        return;

                    this._Stream.Write(data, 0, data.Length);
                }

                // Raised outside the lock, and only after a successful write.
                this.Writing?.Invoke(this, DateTime.Now, this.Name, data);
            }
            catch (Exception ex)
            {
                // Send errors are logged, not thrown to the caller.
                this._OnErrorMessage("Error on {0}, Send - {1}", this._TitleName, ex.Message);
            }
        }

        private void _Run()
        {
            // One 64 KB buffer is reused across reads. Each chunk is copied out, so handlers can
            // keep what they receive.
            var buffer = new byte[64 * 1024];

            while (this._IsStarted)
            {
                var connected = false;
                try
                {
                    using (var client = new TcpClient())
                    {
                        // Connect blocks. A failure goes to the catch, then the worker sleeps for
                        // the interval and retries.
                        client.Connect(this._IP, this._Port);

                        lock (this._LOCK)
                        {
                            // Checked under the lock. If Stop or a new Start happened during
                            // Connect, this worker drops the new connection. The break leaves the
                            // using block, closing the client, and ends the loop without raising
                            // Disconnected.
                            if (!this._IsStarted || this._Thread != Thread.CurrentThread)
                                break;

                            this._Client = client;
                            this._Stream = client.GetStream();
                        }
                        connected = true;

                        this._OnProcessMessage("{0}, connected.", this._TitleName);
                        this.Connected?.Invoke();
                        this._ConnectedOverride();

                        int read;
                        // Read returns 0 when the host closes the connection. That ends the inner
                        // loop and the client is disposed.
                        while (this._IsStarted && (read = this._Stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            var bytes = buffer.Take(read).ToArray();

                            this.Reading?.Invoke(this, DateTime.Now, this.Name, bytes);
                            this._ReceivedOverride(bytes);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // 멈춘 뒤 Join 을 넘겨 남은 작업자: 다시 시작한 작업자의 연결을 건드리지 않고 끝냄
                    if (this._Thread != Thread.CurrentThread)
                        break;
                    // Errors caused by Stop closing the socket are not logged.
                    if (this._IsStarted)
                        this._OnErrorMessage("Error on {0}, Connection - {1}", this._TitleName, ex.Message);
                }

                lock (this._LOCK)
                {
                    // Cleared so that SendSync stops writing to a disposed stream.
                    this._Client = null;
                    this._Stream = null;
                }

                // Only a connection that was actually made raises a disconnect. Failed connect
                // attempts stay silent apart from the error log.
                if (connected)
                {
                    this._OnProcessMessage("{0}, disconnected.", this._TitleName);
                    this._DisconnectedOverride();
                    this.Disconnected?.Invoke(this);
                }

                // Stop does not interrupt this sleep, which is why Stop's Join allows the interval
                // plus 5000 ms.
                if (this._IsStarted)
                    Thread.Sleep(this._Interval);
            }
        }

        /// <summary>
        /// 프로퍼티 변경
        /// </summary>
        protected void _OnPropertyChanged(string name, object value)
        {
            this._OnPropertyChangedOverride(name, value);
        }

        /// <summary>
        /// 처리 메시지
        /// </summary>
        protected void _OnProcessMessage(string format, params object[] args)
        {
            Logger.Trace.Message(format, args);
        }

        /// <summary>
        /// 오류 메시지
        /// </summary>
        protected void _OnErrorMessage(string format, params object[] args)
        {
            Logger.Trace.Error(format, args);
        }

        #endregion

        #region 재정의

        protected abstract void _OnPropertyChangedOverride(string name, object value);

        protected abstract void _InitializeOverride(bool enable, string title, string ip, int port);

        protected abstract void _BeginStarting();

        /// <summary>
        /// This override and the disconnect and receive overrides run on the worker thread, not the
        /// caller of Start.
        /// </summary>
        protected abstract void _ConnectedOverride();

        protected abstract void _DisconnectedOverride();

        protected abstract void _SendOverride(byte[] data);

        protected abstract void _ReceivedOverride(byte[] data);

        #endregion
    }
}
