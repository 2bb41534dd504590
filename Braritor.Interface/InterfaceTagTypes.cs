using System;

namespace Braritor.Interface
{
    /// <summary>
    /// Interface Tag Types
    /// </summary>
    public enum InterfaceTagTypes : byte
    {
        /// <summary>
        /// 알 수 없음
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 디지털
        /// </summary>
        Digital = 17,
        /// <summary>
        /// 아날로그
        /// </summary>
        Analog = 18,
        /// <summary>
        /// 문자
        /// </summary>
        String = 19,
        /// <summary>
        /// POST
        /// </summary>
        Post = 20,
        /// <summary>
        /// 이미지
        /// </summary>
        Image = 21,
        /// <summary>
        /// 비디오
        /// </summary>
        Video = 22,
        /// <summary>
        /// 음성
        /// </summary>
        Audio = 23,
        /// <summary>
        /// 양방향 인덱스
        /// </summary>
        BidirectionalIndex = 24,
        /// <summary>
        /// 문자1
        /// </summary>
        String1 = 37,
        /// <summary>
        /// 메모리
        /// </summary>
        Memory = 160,
        /// <summary>
        /// 메모리 디지털
        /// </summary>
        MemoryD = 161,
        /// <summary>
        /// 메모리 아날로그
        /// </summary>
        MemoryA = 162,
        /// <summary>
        /// 메모리 문자
        /// </summary>
        MemoryS = 163,
        /// <summary>
        /// 메모리 POST
        /// </summary>
        MemoryP = 164,
        /// <summary>
        /// 메모리 이미지
        /// </summary>
        MemoryI = 165,
        /// <summary>
        /// 메모리 비디오
        /// </summary>
        MemoryV = 166,
        /// <summary>
        /// 메로리 음성
        /// </summary>
        MemoryAux = 167,
        /// <summary>
        /// 레퍼런스 데이터 타입
        /// </summary>
        MemoryC = 175,
        /// <summary>
        /// 가상
        /// </summary>
        Virtual = 176,
        /// <summary>
        /// 가상 디지털
        /// </summary>
        VirtualD = 177,
        /// <summary>
        /// 가상 아날로그
        /// </summary>
        VirtualA = 178,
        /// <summary>
        /// 가상 문자
        /// </summary>
        VirtualS = 179,
        /// <summary>
        /// 가상 POST
        /// </summary>
        VirtualP = 180,
        /// <summary>
        /// 가상 이미지
        /// </summary>
        VirtualI = 181,
        /// <summary>
        /// 가상 비디오
        /// </summary>
        VirtualV = 182,
        /// <summary>
        /// 가상 음성
        /// </summary>
        VirtualAux = 183,
        /// <summary>
        /// 가상 레퍼런스 데이터 타입
        /// </summary>
        VirtualC = 191,
        /// <summary>
        /// 혼합
        /// </summary>
        Composite = 192,
        /// <summary>
        /// 혼합 디지털
        /// </summary>
        CompositeD = 193,
        /// <summary>
        /// 혼합 아날로그
        /// </summary>
        CompositeA = 194,
        /// <summary>
        /// 혼합 문자
        /// </summary>
        CompositeS = 195,
        /// <summary>
        /// 혼합 POST
        /// </summary>
        CompositeP = 196,
        /// <summary>
        /// 혼합 이미지
        /// </summary>
        CompositeI = 197,
        /// <summary>
        /// 혼합 비디오
        /// </summary>
        CompositeV = 198,
        /// <summary>
        /// 혼합 음성
        /// </summary>
        CompositeAux = 199,
        /// <summary>
        /// 혼합 레퍼런스 데이터 타입
        /// </summary>
        CompositeC = 207,
        /// <summary>
        /// 참조
        /// </summary>
        InDirect = 208,
        /// <summary>
        /// 참조 디지털
        /// </summary>
        InDirectD = 209,
        /// <summary>
        /// 참조 아날로그
        /// </summary>
        InDirectA = 210,
        /// <summary>
        /// 참조 문자
        /// </summary>
        InDirectS = 211,
        /// <summary>
        /// 참조 POST
        /// </summary>
        InDirectP = 212,
        /// <summary>
        /// 참조 이미지
        /// </summary>
        InDirectI = 213,
        /// <summary>
        /// 참조 비디오
        /// </summary>
        InDirectV = 214,
        /// <summary>
        /// 참조 음성
        /// </summary>
        InDirectAux = 215,
        /// <summary>
        /// 참조 레퍼런스 데이터 타입
        /// </summary>
        InDirectC = 223,
        /// <summary>
        /// Array byte Type
        /// </summary>
        UInt8Array = 241,
        /// <summary>
        /// Array ushort Type
        /// </summary>
        UInt16Array = 242,
        /// <summary>
        /// Array uint Type
        /// </summary>
        UInt32Array = 243,
        /// <summary>
        /// Array ulong Type
        /// </summary>
        UInt64Array = 244,
    }
}
