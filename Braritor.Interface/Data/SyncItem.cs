/*
 * Builds binary sync records that pair a payload with a format byte and a 16-bit length. SyncItem
 * holds the shared fields and fixes DataLength from the array at construction. IndexSyncItem keys
 * a record by a 32-bit index and NameSyncItem by a length-prefixed UTF-8 name; each GetBytes
 * writes the key, the format byte, the length and then the data bytes. Integers go through
 * BitConverter, so their byte order is that of the machine.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Braritor.Interface.Data
{
    /// <summary>
    /// 同步项目
    /// </summary>
    public abstract class SyncItem
    {
        /// <summary>
        /// 格式类型
        /// </summary>
        public InterfaceFormatTypes FormatType { get; set; }

        /// <summary>
        /// 数据长度
        /// </summary>
        public ushort DataLength { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        public byte[] Data { get; set; }

        protected SyncItem() { }

        /// <param name="formatType">格式类型</param>
        /// <param name="data">数据</param>
        protected SyncItem(InterfaceFormatTypes formatType, byte[] data) : this()
        {
            FormatType = formatType;
            // DataLength is computed only here: a null array gives 0, and an array over 65535
            // bytes wraps, so 70000 gives 4464. Assigning Data later leaves DataLength unchanged.
            DataLength = (ushort)(data != null ? data.Length : 0);
            Data = data;
        }

        /// <summary>
        /// 获取二进制数组
        /// </summary>
        /// <returns>二进制数组</returns>
        public abstract byte[] GetBytes();
    }

    /// <summary>
    /// 同步下标项目
    /// </summary>
    public class IndexSyncItem : SyncItem
    {
        /// <summary>
        /// 下标
        /// </summary>
        public uint Index { get; set; }

        /// <summary>
        /// 同步下标项目
        /// </summary>
        /// <param name="index">下标</param>
        /// <param name="formatType">格式类型</param>
        /// <param name="data">数据</param>
        public IndexSyncItem(uint index, InterfaceFormatTypes formatType, byte[] data) : base(formatType, data)
        {
            Index = index;
        }

        /// <summary>
        /// 获取二进制数组
        /// </summary>
        /// <returns>二进制数组</returns>
        public override byte[] GetBytes()
        {
            // The layout is a 4-byte Index, 1 format byte, a 2-byte length, then the data: index 7
            // with 3 data bytes yields 10 bytes. The capacity of 15 is only a starting size.
            List<byte> bytes = new List<byte>(15);
            bytes.AddRange(System.BitConverter.GetBytes(Index));
            bytes.Add((byte)FormatType);
            // A null Data writes a zero length and no payload, whatever DataLength holds.
            if (Data == null)
            {
                bytes.AddRange(System.BitConverter.GetBytes((ushort)0));
            }
            else
            {
                bytes.AddRange(System.BitConverter.GetBytes(DataLength));
                bytes.AddRange(Data);
            }
            return bytes.ToArray();
        }
    }

    /// <summary>
    /// 同步名字项目
    /// </summary>
    public class NameSyncItem : SyncItem
    {
        /// <summary>
        /// 名字
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 同步名字项目
        /// </summary>
        /// <param name="name">名字</param>
        /// <param name="formatType">格式类型</param>
        /// <param name="data">数据</param>
        public NameSyncItem(string name, InterfaceFormatTypes formatType, byte[] data) : base(formatType, data)
        {
            Name = name;
        }

        /// <summary>
        /// 获取字节集
        /// </summary>
        /// <returns>字节集</returns>
        public override byte[] GetBytes()
        {
            List<byte> bytes = new List<byte>(15);
            // The name length is a single byte, so a name of more than 255 UTF-8 bytes has a
            // wrapped prefix, and a null Name throws ArgumentNullException here. For "T1" with 3
            // data bytes the record is 1+2+1+2+3 = 9 bytes.
            bytes.Add((byte)Encoding.UTF8.GetByteCount(Name));
            bytes.AddRange(Encoding.UTF8.GetBytes(Name));
            bytes.Add((byte)FormatType);
            if (Data == null)
            {
                bytes.AddRange(System.BitConverter.GetBytes((ushort)0));
            }
            else
            {
                bytes.AddRange(System.BitConverter.GetBytes(DataLength));
                bytes.AddRange(Data);
            }
            return bytes.ToArray();
        }
    }
}
