using System;

namespace Braritor.Data
{
    /// <summary>
    /// LS 메모리 영역 종류
    /// </summary>
    public enum LSDomainTypes : byte
    {
        I = 0x01,
     
        // Q Device Memory (Output Memory, D/I/O)
        Q = 0x02,
      
        // M Work Memory
        M = 0x03,
       
        // L Data Latch Memory (Battery Back-up)
        L = 0x04,

        // U Data Memory (外露分散制御装置 接続位置情報)
        U = 0x05,

        // R Data Memory (Battery Back-up)
        R = 0x06,

        // W Data Memory (Battery Back-up)
        W = 0x07,

        // T System Device Memory (T엔진의 시스템 장치)
        T = 0x0E,

        // C System Device Memory (T엔진의 시스템 장치)
        C = 0x08,

        // D Device Memory / Special Device Memory
        D = 0x09,

        // F 
        F = 0x0A,

        // K (ATS Area)
        K = 0x0B,

        // N (ATS变址寄存器)
        N = 0x0C,
        
        // P File (파일 Area)
        P = 0x0D,

        ZR = 0x21,

        /// <summary>
        /// Unknown is declared last but is zero, so an unset field reads as Unknown. Values do not
        /// follow declaration order: T is 0x0E while C is 0x08.
        /// </summary>
        Unknown = 0x00
    }
}
