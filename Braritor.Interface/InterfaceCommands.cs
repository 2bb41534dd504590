namespace Braritor.Interface
{
    /// <summary>
    /// 통신간 사용될 명령들을 기술한다.
    /// </summary>
    public enum InterfaceCommands : byte
    {
        /// <summary>
        /// Tag값 요청/응답
        /// </summary>
        Sync = 1,
        /// <summary>
        /// Tag값 설정
        /// </summary>
        Change = 2,
        /// <summary>
        /// Tag값 Notify
        /// </summary>
        Update = 3,
        /// <summary>
        /// 확장 Tag값 요청/응답
        /// </summary>
        ChangeEx = 4,
        /// <summary>
        /// 확장 Tag값 Notify
        /// </summary>
        UpdateEx = 5,
        /// <summary>
        /// Ack, Nock, Ok
        /// </summary>
        Ack = 0xF0,
        /// <summary>
        /// 모듈
        /// </summary>
        Module = 0xF1,
        /// <summary>
        /// 트래이스
        /// </summary>
        Tracing = 0xF2,
        /// <summary>
        /// 상태 변경
        /// </summary>
        StatusChange = 0xF3,
        /// <summary>
        /// 하드웨어 정보
        /// </summary>
        Information = 0xF4,
        /// <summary>
        /// 로그 
        /// </summary>
        Log = 0xF8,
        /// <summary>
        /// 생존
        /// </summary>
        Alive = 0xFA,
        /// <summary>
        /// Broadcast
        /// </summary>
        Broadcast = 0xFB,
        /// <summary>
        /// 확장
        /// </summary>
        Extend = 0xFF,
    }
}
