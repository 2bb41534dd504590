/*
 * Starts DdeServerMode as a DDE server under a fresh service name and connects NDde DdeClient
 * instances to it on DdeRows.Topic. Item callbacks are logged into _Log through DdeRows.Start, and
 * advise data that clients receive goes into _Advised. Every client is kept in _Clients so Dispose
 * closes them before disposing the item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Braritor.Interface;
using Braritor.IO.Dde;
using NDde;
using NDde.Client;
using Xunit;

namespace Braritor.Tests.Dde
{
    public class DdeServerModeTests : IDisposable
    {
        private readonly string _Service = DdeRows.NewService();
        private readonly List<string> _Log = new List<string>();
        private readonly List<string> _Advised = new List<string>();
        private readonly List<DdeClient> _Clients = new List<DdeClient>();
        private DdeServerMode _Item;

        /// <summary>
        /// echo sets UseEcho, which decides whether a poked value is advised back to clients.
        /// </summary>
        private DdeServerMode _Start(bool echo = false)
        {
            return this._Item = DdeRows.Start(new DdeServerMode(DdeRows.Driver(this._Service, "T1", "T2")) { UseEcho = echo }, this._Log);
        }

        private DdeClient _Client(bool advise = false)
        {
            var client = new DdeClient(this._Service, DdeRows.Topic);
            this._Clients.Add(client);
            // TryConnect returns 0 on success. An advise client starts a hot link on T1 only, with
            // format 1, the text clipboard format, so only T1 updates reach _Advised.
            Assert.Equal(0, client.TryConnect());
            if (advise)
            {
                client.Advise += (s, a) => this._Advised.Add(a.Item + "=" + a.Text);
                client.StartAdvise("T1", 1, true, 1000);
            }
            return client;
        }

        /// <summary>
        /// Single throws if no tag has that exact name.
        /// </summary>
        private void _Update(string name, string value) => this._Item.Tags.Single(t => t.Name == name).Update(InterfaceFormatTypes.ASCII, value);

        public void Dispose()
        {
            this._Clients.ForEach(c => c.Dispose());
            this._Item?.Dispose();
        }

        [Fact]
        public void Poke_OfTagName_ChangesTag_ValueChangedCarriesText()
        {
            this._Start();

            // The item is poked as "t1" while the tag is named T1. The read is logged with the
            // name as poked, and the change lands on T1, so matching ignores case.
            this._Client().Poke("t1", "42.5", 1000);

            // IsConnected lines are filtered out so only the read and the change are compared.
            Assert.Equal(new[] { "read t1", "changed T1=42.5" }, this._Log.Where(l => !l.StartsWith("IsConnected")));
            Assert.Equal("42.5", this._Item.Tags.Single(t => t.Name == "T1").Value);
        }

        [Fact]
        public void Request_AnswersTagValue()
        {
            this._Start();
            // Updating the tag logs a write; the Request that follows must answer its current
            // value.
            this._Update("T2", "7");

            Assert.Equal("7", this._Client().Request("T2", 1000));
            Assert.Contains("write T2", this._Log);
        }

        [Fact]
        public void Update_IsAdvisedToClientsOfThatItem()
        {
            this._Start();
            this._Client(true);

            this._Update("T1", "12");
            // Only the T1 update reaches the client, which advises T1 and not T2.
            this._Update("T2", "13");

            Assert.Equal(new[] { "T1=12" }, this._Advised);
        }

        [Fact]
        public void ItemNotNamedAsTag_IsNotProcessed()
        {
            this._Start();
            var client = this._Client();

            // An item that names no tag is not processed, so each operation fails on the client
            // with DdeException and the item logs no read or change.
            Assert.Throws<DdeException>(() => client.Poke("T9", "1", 1000));
            Assert.Throws<DdeException>(() => client.Request("T9", 1000));
            Assert.Throws<DdeException>(() => client.StartAdvise("T9", 1, true, 1000));
            Assert.DoesNotContain(this._Log, l => l.StartsWith("read") || l.StartsWith("changed"));
        }

        [Fact]
        public void OtherTopicIsRefused_IsConnectedFollowsConversations()
        {
            this._Start();
            var other = new DdeClient(this._Service, "other");

            // A conversation on another topic is refused and does not count as connected.
            Assert.NotEqual(0, other.TryConnect());
            Assert.False(this._Item.IsConnected);

            var first = this._Client();
            var second = this._Client();
            // One conversation is still open, so the item stays connected.
            first.Disconnect();
            Assert.True(this._Item.IsConnected);

            // Stop closes the remaining conversation. Across two conversations the log holds one
            // True and one False, so IsConnected is reported only when it changes.
            this._Item.Stop();
            Assert.False(second.IsConnected);
            Assert.False(this._Item.IsConnected);
            Assert.Equal(new[] { "IsConnected=True", "IsConnected=False" }, this._Log);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Poke_IsAdvisedBackOnlyWithUseEcho(bool echo)
        {
            this._Start(echo);
            var client = this._Client(true);

            client.Poke("T1", "5", 1000);

            // The change is logged in both cases; the poked value goes back to advising clients
            // only when UseEcho is on.
            Assert.Contains("changed T1=5", this._Log);
            Assert.Equal(echo ? new[] { "T1=5" } : new string[0], this._Advised);
        }

        [Fact]
        public void ReloadTagData_DropsOldTagsAndLoadsCurrentOnes_DeactivateDropsAll()
        {
            this._Start();
            this._Client(true);
            var old = this._Item.Tags.Single(t => t.Name == "T1");
            DdeRows.Tag(this._Item.Code, "T3");

            // LoadTagData after the reload must not add a second copy, since the names still come
            // out once each.
            this._Item.ReloadTagData("xdb", TestSetup.ConnectionString);
            this._Item.LoadTagData("xdb", TestSetup.ConnectionString);
            // The old T1 object is no longer served, so its update reaches nobody. The new T1 is
            // advised to the client whose link was set up before the reload.
            old.Update(InterfaceFormatTypes.ASCII, "1");
            this._Update("T1", "2");

            Assert.Equal(new[] { "T1", "T2", "T3" }, this._Item.Tags.Select(t => t.Name).OrderBy(n => n));
            Assert.DoesNotContain(old, this._Item.Tags);
            Assert.Equal(new[] { "T1=2" }, this._Advised);

            // Deactivating clears every tag.
            this._Item.DeactivateTagData("xdb", TestSetup.ConnectionString);
            Assert.Empty(this._Item.Tags);
        }
    }
}
