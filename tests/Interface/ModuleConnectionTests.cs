using System.Text;
using System.Threading.Tasks;
using Braritor.Interface;
using Xunit;

namespace Braritor.Tests.Interface
{
    public class ModuleConnectionTests
    {
        [Theory]
        [InlineData(InterfaceSecurityTypes.None)]
        [InlineData(InterfaceSecurityTypes.Simple)]
        [InlineData(InterfaceSecurityTypes.SymmetricKey)]
        [InlineData(InterfaceSecurityTypes.AsymmetricKey)]
        public void Authenticates_ThenAnswersPingWithPong(InterfaceSecurityTypes type)
        {
            using (var link = new Link(type, Link.KEY))
            {
                link.Connect();

                link.Send(InterfaceCommands.Alive, (uint)AliveCodes.Ping, InterfaceFormatTypes.Bytes, null);

                var pong = link.Server.Wait(m => m.Command == (byte)InterfaceCommands.Alive && m.Code == (uint)AliveCodes.Pong);
                Assert.Equal(new byte[] { Link.SYSTEM, 0, 0, 0 }, Assert.Single(pong).Data);
            }
        }

        [Theory]
        [InlineData(InterfaceSecurityTypes.Simple, Link.KEY, AliveResultTypes.NoClient)]
        [InlineData(InterfaceSecurityTypes.AsymmetricKey, "Other123", AliveResultTypes.NoKey)]
        public void RefusedNameOrWrongKey_AuthenticationNockWithReason(InterfaceSecurityTypes type, string moduleKey, AliveResultTypes expected)
        {
            using (var link = new Link(type, moduleKey, expected == AliveResultTypes.NoClient ? "m1" : "other"))
            {
                var nock = new TaskCompletionSource<AliveResultTypes>();
                var acks = 0;
                link.Module.AuthenticationNock += reason => nock.TrySetResult(reason);
                link.Module.AuthenticationAck += system => acks++;
                link.Module.Start(100);

                Assert.Equal(expected, Link.Wait(nock));
                Assert.Equal(0, acks);
            }
        }

        [Fact]
        public void ConnectionLost_ReconnectsAndAuthenticatesAgain_StopDisconnects()
        {
            using (var link = new Link())
            {
                var lost = new TaskCompletionSource<object>();
                var ack = new TaskCompletionSource<byte>();
                link.Module.Disconnected += client => lost.TrySetResult(client);
                link.Module.AuthenticationAck += system => ack.TrySetResult(system);
                var events = new StringBuilder();
                link.Module.Connected += () => events.Append('C');
                link.Module.Writing += (client, time, name, bytes) => events.Append(client == link.Module && name == "m1" && bytes.Length > 0 ? 'W' : '?');
                link.Module.Reading += (client, time, name, bytes) => events.Append(client == link.Module && name == "m1" && bytes.Length > 0 ? 'R' : '?');

                link.Server.Disconnect();

                Assert.Same(link.Module, Link.Wait(lost));
                Assert.Equal(Link.SYSTEM, Link.Wait(ack));
                Assert.Equal("CWR", events.ToString());
                Assert.Equal(2, link.Server.Wait(m => m.Code == (uint)AliveCodes.Authentication, 2).Count);

                var stopped = new TaskCompletionSource<object>();
                link.Module.Disconnected += client => stopped.TrySetResult(client);

                link.Module.Stop();

                Assert.Same(link.Module, Link.Wait(stopped));
            }
        }
    }
}
