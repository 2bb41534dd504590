using System;
using System.Text;
using Braritor.Interface;

namespace Braritor.Example
{
    /// <summary>
    /// 태그 값 변경을 DDE 프로그램처럼 프레임으로 만들고, 서버처럼 다시 읽는 예제
    /// 사용법: dotnet run --project example -- [태그 인덱스] [값]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2 || !uint.TryParse(args[0], out uint index))
            {
                Console.WriteLine("usage: dotnet run --project example -- <tag index> <value>");
                return 1;
            }

            // DDE 프로그램(시스템 227)이 태그 값을 보내는 방식: Simple 보안, Change, 인덱스를 코드로
            var sender = new Packet();
            sender.SetSecurityType(InterfaceSecurityTypes.Simple);
            var frame = sender.CreateMessage(227, (byte)InterfaceCommands.Change, index, InterfaceFormatTypes.String, Encoding.Unicode.GetBytes(args[1]));

            Console.WriteLine("Frame  : {0}", BitConverter.ToString(frame));

            // 서버가 받는 방식: 두번째 Packet 으로 해석
            var receiver = new Packet();
            receiver.SetSecurityType(InterfaceSecurityTypes.Simple);

            foreach (var message in receiver.GetReceivedData(frame))
            {
                Console.WriteLine("Message: {0} (system {1})", message, message.System);
                Console.WriteLine("Value  : {0}", Encoding.Unicode.GetString(message.Data));
            }

            return 0;
        }
    }
}
