using System;
using System.Collections.Generic;

namespace Braritor.IO.Base
{
    /// <summary>
    /// Members an I/O item exposes to its host: identity, connection state, tags, traffic callbacks
    /// and start/stop lifecycle.
    /// </summary>
    public interface IIOItem
    {
        /// <summary>
        /// Item 코드번호 (Item 코드번호가 0일경우 오류 발생)
        /// </summary>
        Guid Code { get; }

        string Name { get; }

        string Information { get; }

        bool IsConnected { get; }

        List<_IOTagItemBase> Tags { get; }

        #region : 송수신 이벤트
        /// <summary>
        ///   <para>수신받은 패킷 데이터를 디버그하기 위해 체크</para>
        /// </summary>
        Action<IIOItem, DateTime, string, byte[]> Reading { get; set; }
        /// <summary>
        ///    : 전송 패킷 데이터를 디버그하기 위해 체크
        /// </summary>
        Action<IIOItem, DateTime, string, byte[]> Writing { get; set; }
        #endregion

        #region : 프로퍼티 변경

        // events (2)

        /// <summary>
        ///   <para>프로퍼티가 실시간으로 변경되면 호출되는 이벤트 (I/O클래스 전용)</para>
        /// </summary>
        Action<IIOItem, string, object> PropertyChanged
        {
            // PropertyChanged is a delegate property, not an event, so assigning with = replaces
            // earlier handlers. Combine handlers with += instead.
            get;
            set;
        }

        #endregion

        #region : 메서드

        void Initialize();

        /// <summary>
        /// Dispose is declared here rather than through IDisposable, so a using statement on
        /// IIOItem does not call it.
        /// </summary>
        void Dispose();

        #region : 전송 시작/중지 Start, Stop
        void Start();

        void Stop();
        #endregion

        void ActivateTagData(string databaseType, string connectionString);

        void DeactivateTagData(string databaseType, string connectionString);

        void ReloadTagData(string databaseType, string connectionString);

        void LoadTagData(string databaseType, string connectionString);

        #endregion
    }
}
