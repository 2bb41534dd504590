/*
 * Runs DdeClientMode against an in-process NDde DdeServer registered under a fresh service name,
 * so the item holds a real DDE conversation. The server records advise starts and pokes in its own
 * Log and answers advise requests from Value. DdeRows.Start routes the item's callbacks into _Log,
 * and tests compare both logs. xUnit creates a new instance for each test and then calls Dispose,
 * which disposes the item before the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Braritor.Interface;
using Braritor.IO.Dde;
using NDde.Server;
using Xunit;

namespace Braritor.Tests.Dde
{
    public class DdeClientModeTests : IDisposable
    {
        private sealed class _Server : DdeServer
        {
            /// <summary>
            /// Filled by the server callbacks; tests read it to see what the client asked for.
            /// </summary>
            public readonly List<string> Log = new List<string>();
            public string Value;

            public _Server(string service) : base(service) { }

            protected override bool OnStartAdvise(DdeConversation conversation, string item, int format)
            {
                this.Log.Add("advise " + item);
                return true;
            }

            protected override PokeResult OnPoke(DdeConversation conversation, string item, byte[] data, int format)
            {
                // The zero terminator is trimmed so the entry reads "poke T1=9".
                this.Log.Add("poke " + item + "=" + Encoding.Default.GetString(data).TrimEnd('\0'));
                return PokeResult.Processed;
            }

            /// <summary>
            /// Answers an advise with Value as text plus a terminating zero byte; Value must be set
            /// before Advise is called.
            /// </summary>
            protected override byte[] OnAdvise(string topic, string item, int format) => Encoding.Default.GetBytes(this.Value + "\0");
        }

        private readonly string _Service = DdeRows.NewService();
        private readonly List<string> _Log = new List<string>();
        private readonly _Server _DdeServer;
        private DdeClientMode _Item;

        public DdeClientModeTests()
        {
            this._DdeServer = new _Server(this._Service);
        }

        /// <summary>
        /// With register false the server is never registered, so the item starts with nothing to
        /// connect to. Echo is off in every test.
        /// </summary>
        private DdeClientMode _Start(bool register = true)
        {
            if (register)
            {
                this._DdeServer.Register();
            }
            return this._Item = DdeRows.Start(new DdeClientMode(DdeRows.Driver(this._Service, "T1", "T2")) { UseEcho = false }, this._Log);
        }

        public void Dispose()
        {
            this._Item?.Dispose();
            this._DdeServer.Dispose();
        }

        [Fact]
        public void Start_AdvisesEachTag_AdvisedDataChangesTag()
        {
            this._Start();

            this._DdeServer.Value = "3.5";
            // Pushes Value to the clients advising T2, which the item logs as a read and then a
            // ValueChanged.
            this._DdeServer.Advise(DdeRows.Topic, "T2");

            // The server log is sorted because the order in which the two advise loops start is
            // not fixed.
            Assert.Equal(new[] { "advise T1", "advise T2" }, this._DdeServer.Log.OrderBy(l => l));
            Assert.Equal(new[] { "IsConnected=True", "read T2", "changed T2=3.5" }, this._Log);
        }

        [Fact]
        public void Update_PokesDdeServer()
        {
            this._Start();

            this._Item.Tags.Single(t => t.Name == "T1").Update(InterfaceFormatTypes.ASCII, "9");

            Assert.Contains("poke T1=9", this._DdeServer.Log);
            Assert.Contains("write T1", this._Log);
        }

        [Fact]
        public void WithoutDdeServer_StaysDisconnected_AndNothingThrows()
        {
            this._Start(false);

            this._Item.Tags[0].Update(InterfaceFormatTypes.ASCII, "1");
            this._Item.Stop();

            Assert.False(this._Item.IsConnected);
            // Neither the Update nor the Stop produces any logged callback, not even an
            // IsConnected change.
            Assert.Empty(this._Log);
        }

        [Fact]
        public void IsConnected_FollowsLink()
        {
            this._Start();
            Assert.True(this._Item.IsConnected);

            // Unregistering ends the conversation; IsConnected must drop and be reported through
            // PropertyChanged.
            this._DdeServer.Unregister();

            Assert.False(this._Item.IsConnected);
            Assert.Equal(new[] { "IsConnected=True", "IsConnected=False" }, this._Log);
        }

        [Fact]
        public void ReloadTagData_WhileConnected_AdvisesReloadedTags()
        {
            this._Start();
            // T3 is added to the same driver after start, so only a reload can pick it up.
            DdeRows.Tag(this._Item.Code, "T3");

            this._Item.ReloadTagData("xdb", TestSetup.ConnectionString);

            Assert.Contains("advise T3", this._DdeServer.Log);
            // The reload keeps T1 and T2 and adds T3, giving three tags.
            Assert.Equal(3, this._Item.Tags.Count);
        }
    }
}
