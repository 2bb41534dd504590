/*
 * Holds one decoded protocol message (target system, command, code, payload format and payload),
 * built only inside the assembly and read-only afterwards.
 */
using System;

namespace Braritor.Interface
{
    public class Message
    {
        public byte System { get; private set; }
        public byte Command { get; private set; }
        public UInt32 Code { get; private set; }
        public InterfaceFormatTypes FormatType { get; private set; }
        public UInt16 Length { get; private set; }
        public byte[] Data { get; private set; }

        private Message() { }

        internal Message(byte system, byte command, UInt32 code, InterfaceFormatTypes formatType, byte[] data)
            : this()
        {
            this.Command = command;
            this.System = system;
            this.Code = code;
            this.FormatType = formatType;
            // Length is derived from the payload rather than passed in: 0 for a null payload,
            // while Data itself stays null, and otherwise the payload's byte count.
            this.Length = (UInt16)((data == null) ? 0 : data.Length);
            this.Data = data;
        }

        // Return 표시기
        public override string ToString()
        {
            return string.Format("{0}:{1}:{2}", Command, Code, FormatType);
        }
    }
}
