using System;

namespace Braritor.Data
{
    /// <summary>
    /// 드라이버 입출력 데이터 형식
    /// </summary>
    public enum IODriverDataTypes : byte
    {
        /// <summary>
        /// 1비트
        /// </summary>
        Bit = 0x11,

        /// <summary>
        /// 부호 없는 8비트
        /// </summary>
        Byte = 0x12,

        /// <summary>
        /// 부호 있는 8비트
        /// </summary>
        SByte = 0x13,

        /// <summary>
        /// 부호 있는 16비트
        /// </summary>
        Short = 0x14,

        /// <summary>
        /// 부호 없는 16비트
        /// </summary>
        UShort = 0x15,

        /// <summary>
        /// 부호 있는 32비트
        /// </summary>
        Int = 0x16,

        /// <summary>
        /// 부호 없는 32비트
        /// </summary>
        UInt = 0x17,

        /// <summary>
        /// 부호 있는 64비트
        /// </summary>
        Long = 0x18,

        /// <summary>
        /// 부호 없는 64비트
        /// </summary>
        ULong = 0x19,

        /// <summary>
        /// 32비트 부동소수점
        /// </summary>
        Float = 0x1A,

        /// <summary>
        /// 64비트 부동소수점
        /// </summary>
        Double = 0x1B,

        /// <summary>
        /// 문자열
        /// </summary>
        String = 0x1C,

        /// <summary>
        /// 포스트
        /// </summary>
        Post = 0xA1,

        /// <summary>
        /// 바이트상 비트
        /// </summary>
        BitOnByte = 0xB1,

        /// <summary>
        /// 워드상 비트
        /// </summary>
        BitOnWord = 0xB2,

    };
}
