/*
 * Pairs the stub BraritorServer with module "m1" connected to its port. The parameterless
 * constructor also connects and authenticates, while the internal one leaves Connect or Start to
 * the caller. Dispose stops the module before disposing the server.
 */
using System;
using System.Threading.Tasks;
using Braritor.Interface;
using Braritor.Stubs;
using Xunit;

namespace Braritor.Tests.Interface
{
    /// <summary>
    /// 대역 서버와 거기 연결되는 모듈 ("m1", 시스템 7); 매개변수 없는 생성자는 Simple 로 인증까지 마친다 (클래스 픽스처)
    /// </summary>
    public sealed class Link : IDisposable
    {
        public const string KEY = "Key12345";
        public const byte SYSTEM = 7;

        public readonly BraritorServer Server;
        public readonly Module Module;

        public Link()
            : this(InterfaceSecurityTypes.Simple, KEY)
        {
            this.Connect();
        }

        internal Link(InterfaceSecurityTypes type, string moduleKey, params string[] refused)
        {
            // The server always holds KEY while the module gets moduleKey, so a different
            // moduleKey makes the keys disagree. Names in refused are handed to the server.
            this.Server = new BraritorServer(type, KEY, refused);
            this.Module = new Module("m1", SYSTEM, type);
            this.Module.SetAuthenticationKey(moduleKey);
            this.Module.Initialize("m1", "127.0.0.1", this.Server.Port);
        }

        public void Connect()
        {
            var ack = new TaskCompletionSource<byte>();
            // The handler is attached before Start so an early ack is not missed; TrySetResult
            // ignores any later ack.
            this.Module.AuthenticationAck += system => ack.TrySetResult(system);
            this.Module.Start(100);
            // The ack carries the system number, which must be SYSTEM.
            Assert.Equal(SYSTEM, Wait(ack));
        }

        public void Send(InterfaceCommands command, uint code, InterfaceFormatTypes formatType, byte[] data)
        {
            this.Server.Send(SYSTEM, (byte)command, code, formatType, data);
        }

        public static T Wait<T>(TaskCompletionSource<T> source)
        {
            // Waits at most 5 seconds and fails with "timed out" instead of hanging the test run.
            Assert.True(source.Task.Wait(5000), "timed out");
            return source.Task.Result;
        }

        public void Dispose()
        {
            this.Module.Stop();
            this.Server.Dispose();
        }
    }
}
