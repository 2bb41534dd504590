namespace Braritor.Interface
{
    /// <summary>
    /// Sync 코드
    /// </summary>
    public enum SyncCodes : uint
    {
        /// <summary>
        /// Tag값 요청 응답
        /// </summary>
        TagData = 0x01,
        /// <summary>
        /// Tag값 요청
        /// </summary>
        ReqTagData = 0x02,
        /// <summary>
        /// Tag값 응답
        /// </summary>
        RespTagData = 0x03,
        /// <summary>
        /// 장치 연결 응답
        /// </summary>
        DevConn = 0x11,
        /// <summary>
        /// 장치 연결 상태 요청
        /// </summary>
        ReqDevConn = 0x12,
        /// <summary>
        /// 장치 연결 상태 응답
        /// </summary>
        RespDevConn = 0x13,
        /// <summary>
        /// 장치 수신 요청
        /// </summary>
        ReqDevRecv = 0x14,
        /// <summary>
        /// 장치 수신 상태 요청
        /// </summary>
        ReqDevRecvStt = 0x15,
        /// <summary>
        /// 장치 수신 상태 응답
        /// </summary>
        RespDevRecvStt = 0x16,
        /// <summary>
        /// Tag값 요청 응답
        /// </summary>
        TagDataEx = 0xA1,
        /// <summary>
        /// 장치 연결 응답
        /// </summary>
        DevConnEx = 0xA2,
        /// <summary>
        /// 장치 수신 상태 응답
        /// </summary>
        DevRecvSttEx = 0xA3,
        /// <summary>
        /// Ack
        /// </summary>
        Ack = 0xF0,
        /// <summary>
        /// Tag값 Ack
        /// </summary>
        TagDataAck = 0xF1
    }
}
