namespace Braritor.Data
{
    /// <summary>
    /// 외부(HTTP POST) 로그 파라미터 키
    /// - http://127.0.0.1:58080/?command=0x00&process={callstack}&packet={raw_packet}
    /// - http://127.0.0.1:58080/?command=0x10000000&option={foreColor.backColor}
    /// </summary>
    public class _RemoteLog
    {
        /// <summary>
        /// 서버 명령
        /// </summary>
        public const uint SERVER = 0x00000000; //{so far; for future}

        /// <summary>
        /// 수신 원시 데이터(RAW RECEIVE)
        /// </summary>
        public const uint RAW_RECV = 0x00000001;

        /// <summary>
        /// 송신 원시 데이터(RAW SEND)
        /// </summary>
        public const uint RAW_SEND = 0x00000003;

        /// <summary>
        /// 호출 스택(CALL STACK)
        /// </summary>
        public const string PROCESS_KEY = "process";

        /// <summary>
        /// 원시 패킷(RAW PACKET)
        /// </summary>
        public const string RAW_PACKET_KEY = "packet";

        /// <summary>
        /// 원시(수신) 보기
        /// </summary>
        public const uint VIEW_RAW_RECV = 0x20000001; //0x20000000 | RAW_RECV

        /// <summary>
        /// 원시(송신) 보기
        /// </summary>
        public const uint VIEW_RAW_SEND = 0x20000003; //0x20000000 | RAW_SEND
    }
}
