namespace Braritor.Data
{
    /// <summary>
    /// 장치 형식
    /// </summary>
    public enum DeviceTypes : byte
    {
        /// <summary>
        /// 알 수 없음
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// 스테이션
        /// </summary>
        Station = 0x01,

        /// <summary>
        /// 모바일
        /// </summary>
        Mobile = 0x02,

        /// <summary>
        /// 알림
        /// </summary>
        AlarmNoti = 0x03,

        /// <summary>
        /// 현장 에디터
        /// </summary>
        FBEditor = 0x04,

        /// <summary>
        /// 디자이너
        /// </summary>
        Designer = 0x05,

        /// <summary>
        /// 웹
        /// </summary>
        Web = 0x06,

        /// <summary>
        /// 샤워기
        /// </summary>
        Shower = 0x07,

        /// <summary>
        /// 서버
        /// </summary>
        NServer = 0x08,

        /// <summary>
        /// 설비
        /// </summary>
        Plant = 0x0C,

        /// <summary>
        /// 장치
        /// </summary>
        Device = 0x0D,

        /// <summary>
        /// 노드
        /// </summary>
        Node = 0x0E,
        /// <summary>
        /// 사용자
        /// </summary>
        User = 0x10,

        /// <summary>
        /// 관리자
        /// </summary>
        Manager = 0x20,

        /// <summary>
        /// PVC-7000C
        /// </summary>
        PVN7000C = 91,

        /// <summary>
        /// 손님
        /// </summary>
        Guest = 0x90
    };
}
