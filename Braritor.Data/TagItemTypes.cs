/*
 * Assigns a one-byte type code to each kind of tag, with the high nibble selecting a family and
 * the low nibble the value kind. The families are 0x1x for plain kinds, 0xAx for memory, 0xBx for
 * virtual, 0xCx for composite and 0xFx for unsigned arrays. Within the memory, virtual and
 * composite families, low nibbles 1 to 7 map to digital, analog, string, post, image, video and
 * auxiliary. Description attributes hold Korean display names that System.ComponentModel can read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Braritor.Data
{
    /// <summary>
    /// 디지털 / 아날로그
    /// </summary>
    public enum TagItemTypes : byte
    {
        Unknown = 0,

        /// <summary>
        /// The same low nibble marks the kind in each family, so 0xB2 is VirtualA and 0xC2 is
        /// CompositeA.
        /// </summary>
        Digital = 0x11,
        Analog = 0x12,

        /// <summary>
        /// 스트링 (char 배열)
        /// </summary>
        [Description("문자열")]
        String = 0x13,

        /// <summary>
        /// 포스트 (genericbm 배열)
        /// </summary>
        [Description("포스트")]
        Post = 0x14,

        [Description("이미지파일")]
        Image = 0x15,

        [Description("비디오파일")]
        Video = 0x16,

        [Description("오디오파일")]
        Audio = 0x17,

        [Description("리스트")]
        List = 0x18,

        /// <summary>
        /// The 0x2x codes fall outside the nibble pattern that the other families share.
        /// </summary>
        UInt8Array1 = 0x21,

        // 문자열(최대 ?)
        String1 = 0x25,


        // 범용 표준 시스템

        /// <summary>
        /// 메모리 Digital
        /// 뒤로 갈수록 저장 공간의 범위가 커진다.
        /// </summary>
        [Description("메모리 디지털")]
        MemoryD = 0xA1,

        [Description("메모리 아날로그")]
        MemoryA = 0xA2,

        [Description("메모리 스트링")]
        MemoryS = 0xA3,

        [Description("메모리 포스트")]
        MemoryP = 0xA4,

        [Description("메모리 이미지")]
        MemoryI = 0xA5,

        [Description("메모리 비디오")]
        MemoryV = 0xA6,

        [Description("메모리 보조")]
        MemoryAux = 0xA7,

        /// <summary>
        /// 메모리 Memory
        /// </summary>
        [Description("메모리")]
        Memory = 0xA0,

        /// <summary>
        /// Low nibble F ends each family (0xAF, 0xBF, 0xCF), but only CompositeC has a Description
        /// attribute.
        /// </summary>
        MemoryC = 0xAF,

        /// <summary>
        /// 가상 / Virtual
        /// </summary>
        [Description("가상")]
        Virtual = 0xB0,

        [Description("가상 디지털")]
        VirtualD = 0xB1,

        [Description("가상 아날로그")]
        VirtualA = 0xB2,

        [Description("가상 스트링")]
        VirtualS = 0xB3,

        [Description("가상 포스트")]
        VirtualP = 0xB4,

        [Description("가상 이미지")]
        VirtualI = 0xB5,

        [Description("가상 비디오")]
        VirtualV = 0xB6,

        [Description("가상 보조")]
        VirtualAux = 0xB7,

        VirtualC = 0xBF,

        [Description("합성")]
        Composite = 0xC0,

        [Description("합성 디지털")]
        CompositeD = 0xC1,

        [Description("합성 아날로그")]
        CompositeA = 0xC2,

        [Description("합성 스트링")]
        CompositeS = 0xC3,

        [Description("합성 포스트")]
        CompositeP = 0xC4,

        [Description("합성 이미지")]
        CompositeI = 0xC5,

        [Description("합성 비디오")]
        CompositeV = 0xC6,

        [Description("합성 보조")]
        CompositeAux = 0xC7,

        [Description("합성")]
        CompositeC = 0xCF,

        /// <summary>
        /// The array codes step with element width, so 0xF1 holds 8-bit elements and 0xF4 holds
        /// 64-bit elements.
        /// </summary>
        [Description("UInt8 배열")]
        UInt8Array = 0xF1,

        [Description("UInt16 배열")]
        UInt16Array = 0xF2,

        [Description("UInt32 배열")]
        UInt32Array = 0xF3,

        [Description("UInt64 배열")]
        UInt64Array = 0xF4,
    }
}
