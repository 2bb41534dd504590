using System.Collections.Generic;

namespace Braritor.Data
{
    /// <summary>
    /// 드라이버 시스템 코드
    /// </summary>
    public enum IODriverSystems : byte
    {
        ExtendSystem = 0xA0,

        // 범용시스템
        Cimon = 0xA1,
        LS = 0xA2,
        Modbus = 0xA3,
        Dde = 0xA4,
        SHI = 0xA5,
        N6 = 0xA6,
        N7 = 0xA7,
        BACNet = 0xA8,
        Opc = 0xA9,

        // 범용프리미티브
        Other = 0xAF,
        CSV = 0xCC,
        Excel = 0xCE,
        File = 0xCF,

        // Extension 시스템
        Receiver = 0xE0,
        Weather = 0xE1,
        SlaveServer=0xE2,
        IODriver = 0xE3,
        SectionServer = 0xE4,
        Lighting=0xE5,

        // IBP-BAS 시스템
        AlarmProcessor = 0xEA,
        Checker = 0xEC,

        // 브로드캐스트 주소
        Broadcast = 0xFB,
    }

    /// <summary>
    /// 드라이브 확장 코드
    /// 내부 명령으로만 사용됨
    /// </summary>
    public enum IODriverExtCodes : uint
    {
        /// <summary>
        /// The uint base is required because TagAlarm, Configuration and the port values lie above
        /// the int range.
        /// </summary>
        Unknown = 0,

        Tag = 1,
        Project = 3,
        IO = 4,         // 잘못된 접근
        Composite = 0x0A,
        List = 0x0B,

        /// <summary>
        /// Tag | 0x10 gives 0x11, so Tags sits just below Scripts (0x12). Changing Tag moves Tags
        /// as well.
        /// </summary>
        Tags = Tag | 0x00000010,
        Scripts = 0x12,
        Schedules = 0x13,
        Reports = 0x14,
        Trends = 0x15,
        Accumulates = 0x16,
        TrendTags = 0x00000017,

        /// <summary>
        /// This is one above Configuration (0xF0000001), so nothing added near Configuration may
        /// use 0xF0000002.
        /// </summary>
        TagAlarm = 0xF0000002,

        // 드라이브 연동(Receiver) 확장
        Weather = 0x101,
        /// <summary>
        /// These are offsets from Weather (0x101), from User 0x102 up to Guest 0x108. Moving
        /// Weather moves them all.
        /// </summary>
        Plant = Weather + 2,
        User = Weather + 1,
        Station=Weather + 3,
        Node=Weather + 4,
        Bind=Weather + 5,
        IOs = Weather + 6,
        Guest = Weather + 7,

        // 누적연산기 확장
        Total = 0x10000301,
        Peak = Total + 0x12,    // Total + 18
        Minute = Total + 0x16,  // Total + 22
        Hour = Total + 0x17,    // Total + 23
        Day=Total + 0x11,       // Total + 17
        Month=Total + 0x10,     // Total + 16
        /// <summary>
        /// In numeric order the offsets give Year 0x10000310, Month 0x10000311, Day 0x10000312,
        /// Peak 0x10000313, Minute 0x10000317 and Hour 0x10000318.
        /// </summary>
        Year=Total + 0x0F,      // Total + 15

        // 이력관리 확장
        ASApply = 0xA0000001,
        ASUpdate = ASApply + 1,     // 0xA0000002
        ASDelete = ASApply + 2,     // 0xA0000003
        ASAccept = ASApply + 3,     // 0xA0000004
        ASProcess = ASApply + 4,    // 0xA0000005
        ASPostpone = ASApply + 5,   // 0xA0000006
        ASComplete = ASApply + 6,   // 0xA0000007

        // 콘피그레이션 확장
        Configuration = 0xF0000001,
        
        // 공유포트의 확장을 지원
        SharingPort = Configuration + 0x01000000,

        // 스텁포트 확장을 지원
        UStubPort = SharingPort + 1,
        /// <summary>
        /// SharingPort is 0xF1000001, so UStubPort is 0xF1000002, SStubPort 0xF1000003 and AllPort
        /// 0xF1000004.
        /// </summary>
        SStubPort = SharingPort + 2,
        AllPort = SharingPort + 3,
    }
}
