/*
 * Drives Module's connection life cycle against the Link stub server and against a raw
 * TcpListener. The tests cover authentication under each security type, refusal reasons, a Stop
 * that returns while a worker is still connecting, and reconnecting after the server drops the
 * link. Event handlers are attached before the action that fires them, and waits go through
 * TaskCompletionSource with a timeout.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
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

                // The server pings; the module must answer exactly one Pong whose data is its
                // system number followed by three zero bytes.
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
            // For NoClient the key matches but "m1" is on the refused list; for NoKey no module
            // name is refused but the module key differs from Link.KEY.
            using (var link = new Link(type, moduleKey, expected == AliveResultTypes.NoClient ? "m1" : "other"))
            {
                var nock = new TaskCompletionSource<AliveResultTypes>();
                var acks = 0;
                link.Module.AuthenticationNock += reason => nock.TrySetResult(reason);
                // The ack count stays 0, showing a refused module never reports success.
                link.Module.AuthenticationAck += system => acks++;
                link.Module.Start(100);

                Assert.Equal(expected, Link.Wait(nock));
                Assert.Equal(0, acks);
            }
        }

        [Fact]
        public void StopDuringSlowConnectThenStart_OnlyTheNewWorkerTalks()
        {
            // 대기열(backlog 0)이 찬 리스너: 모듈의 연결은 SYN 재전송(1, 3, 7초...)을 기다리며 멈춘다
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start(0);
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // This connection fills the zero-length queue, so the module's connect attempt stalls.
            var filler = new TcpClient("127.0.0.1", port);
            var module = new Module("m1", Link.SYSTEM, "127.0.0.1", port);
            try
            {
                module.Start(100);
                Thread.Sleep(300);
                module.Stop(); // 연결 중인 작업자는 Join(5.1초)을 넘겨 남는다
                // Accepting the filler frees the queue so the stalled worker can finish connecting
                // alongside the new one.
                listener.AcceptTcpClient().Dispose();
                module.Start(100);

                // 새 작업자와 남은 작업자가 모두 연결된다; 인증 요청을 보내는 것은 새 작업자 하나여야 한다
                var clients = Enumerable.Range(0, 2).Select(i =>
                {
                    var accept = listener.AcceptTcpClientAsync();
                    Assert.True(accept.Wait(10000), "no connection");
                    return accept.Result;
                }).ToList();
                // Each read waits up to 2 seconds; a timeout surfaces as IOException and counts as
                // -1, meaning no data.
                var reads = clients.Select(client =>
                {
                    client.ReceiveTimeout = 2000;
                    try
                    {
                        return client.GetStream().Read(new byte[256], 0, 256);
                    }
                    catch (IOException)
                    {
                        return -1;
                    }
                }).ToList();
                clients.ForEach(client => client.Dispose());

                // Exactly one connection carried bytes, so only one worker sent an authentication
                // request.
                Assert.Equal(1, reads.Count(n => n > 0));
            }
            finally
            {
                // Cleanup runs even when an assertion fails, so the socket and worker do not
                // outlive the test.
                module.Stop();
                filler.Dispose();
                listener.Stop();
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

                // The server drops the link; the module must raise Disconnected, reconnect and
                // authenticate again.
                link.Server.Disconnect();

                Assert.Same(link.Module, Link.Wait(lost));
                Assert.Equal(Link.SYSTEM, Link.Wait(ack));
                // Handlers were attached after the first connect, so only the reconnect is
                // recorded: one Connected, one write and one read. Each must carry the module, the
                // name "m1" and data, or '?' appears and fails the comparison.
                Assert.Equal("CWR", events.ToString());
                // Two authentication messages are expected: one from the connect inside Link() and
                // one from the reconnect.
                Assert.Equal(2, link.Server.Wait(m => m.Code == (uint)AliveCodes.Authentication, 2).Count);

                var stopped = new TaskCompletionSource<object>();
                // A new source is needed because the first one is already completed and ignores
                // later results.
                link.Module.Disconnected += client => stopped.TrySetResult(client);

                link.Module.Stop();

                Assert.Same(link.Module, Link.Wait(stopped));
            }
        }
    }
}
