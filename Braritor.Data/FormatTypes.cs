using System;

namespace Braritor.Data
{
    /// <summary>
    /// 형식
    /// </summary>
    public enum FormatTypes : byte
    {
        /// <summary>
        /// 알 수 없음
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 1바이트 부호 없는 정수
        /// </summary>
        UInt8 = 0x01,

        /// <summary>
        /// 2바이트 부호 없는 정수
        /// </summary>
        UInt16,

        /// <summary>
        /// 4바이트 부호 없는 정수
        /// </summary>
        UInt32,

        /// <summary>
        /// 8바이트 부호 없는 정수
        /// </summary>
        UInt64,

        /// <summary>
        /// 1바이트 부호 있는 정수
        /// </summary>
        Int8,

        /// <summary>
        /// 2바이트 부호 있는 정수
        /// </summary>
        Int16,

        /// <summary>
        /// 4바이트 부호 있는 정수
        /// </summary>
        Int32,

        /// <summary>
        /// 8바이트 부호 있는 정수
        /// </summary>
        Int64,

        /// <summary>
        /// 4바이트 부동 소수점
        /// </summary>
        Float = 0x10,

        /// <summary>
        /// 8바이트 부동 소수점
        /// </summary>
        Double,

        /// <summary>
        /// 부울린
        /// </summary>
        Boolean = 0x20,

        /// <summary>
        /// 스트링
        /// </summary>
        String,

        /// <summary>
        /// 바이트
        /// </summary>
        Bytes,

        /// <summary>
        /// 비트
        /// </summary>
        Bit,

        /// <summary>
        /// Json
        /// </summary>
        Json = 0x31,

    };
}
