/*
 * Links one DDE driver item to a server through a Module connector and exposes its run state,
 * connection state and traffic flags for binding. Start loads driver rows from the configured
 * database and sets DriverItem from the row whose type, service and topic match Config. It
 * registers that item's tags with the connector, connects, and starts a loop that clears the TX/RX
 * flags once their times pass. Server extend messages activate, deactivate or reload the item or
 * its tags by Guid. Values from the server reach tags by index or by "code name" key, and tag
 * changes go back by index. Tags is shared with the UI under _TAGS_LOCK.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Data;
using Braritor.Data;
using Braritor.Interface;
using Braritor.Interface.Data;
using Braritor.IO.Base;
using Braritor.IO.Base.Database;
using Braritor.IO.Dde;

namespace Braritor.ExIO.Dde
{
    public class ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Created once in the constructor with every event wired there and never unhooked, so it
        /// lives as long as the view model.
        /// </summary>
        public Module Connector { get; private set; }
        public _DdeConfig Config { get; private set; }
        /// <summary>
        /// Tags of the current driver item, each also registered with the connector. Connector
        /// callbacks change it and the UI reads it, so every access in this class takes _TAGS_LOCK.
        /// </summary>
        public ObservableCollection<_IOTagItemBase> Tags { get; private set; }

        //	Active IO Device
        public IIOItem DriverItem
        {
            get => _DriverItem;
            private set => _DriverItem = value;
        }
        /// <summary>
        /// Only one driver item is held at a time; the activate paths build one only while this is
        /// null, and _ReleaseIOItem sets it back to null.
        /// </summary>
        private IIOItem _DriverItem;

        //	Driver Name
        public string Name
        {
            get => _Name;
            set
            {
                if (_Name != value)
                {
                    _Name = value;

                    // PropertyChanged is raised only when the value actually differs, and the same
                    // holds for every setter below.
                    _OnPropertyChanged(nameof(Name), value);
                }
            }
        }
        private string _Name;

        //	Driver State
        public bool State
        {
            get => _State;
            set
            {
                if (_State != value)
                {
                    _State = value;

                    _OnPropertyChanged(nameof(State), value);                 
                }

                // This runs outside the change check, so StateMessage is filled on every
                // assignment. That includes Initialize assigning false while _State already holds
                // false, which raises no State change.
                StateMessage = value == true ? "RUN" : "STOP";
            }
        }
        private bool _State;

        public string StateMessage
        {
            get => _StateMessage;
            set
            {
                if (_StateMessage != value)
                {
                    _StateMessage = value;

                    _OnPropertyChanged(nameof(StateMessage), value);
                }
            }
        }
        private string _StateMessage;

        public string ConnectionMessage
        {
            get => _ConnectionMessage;
            set
            {
                if (_ConnectionMessage != value)
                {
                    _ConnectionMessage = value;

                    _OnPropertyChanged(nameof(ConnectionMessage), value);
                }
            }
        }
        private string _ConnectionMessage;

        //	TX
        public DateTime TXTime { get; private set; }
        /// <summary>
        /// Pulse flag for outgoing server traffic. Each write sets it true and moves TXTime 100 ms
        /// ahead, and the loop in Start clears it once that time has passed. A write at time t
        /// therefore keeps TX lit until the first loop pass after t + 100 ms.
        /// </summary>
        public bool TX
        {
            get => _TX;
            set
            {
                if (_TX != value)
                {
                    _TX = value;

                    _OnPropertyChanged(nameof(TX), value);
                }
            }
        }
        private bool _TX;

        //	Rx
        public DateTime RXTime { get; private set; }
        /// <summary>
        /// Same pulse rule as TX, driven by Connector_Reading and RXTime.
        /// </summary>
        public bool RX
        {
            get => _RX;
            set
            {
                if (_RX != value)
                {
                    _RX = value;

                    _OnPropertyChanged(nameof(RX), value);
                }
            }
        }
        private bool _RX;

        public bool ItemLoadState
        {
            get => _ItemLoadState;
            set
            {
                if (_ItemLoadState != value)
                {
                    _ItemLoadState = value;

                    _OnPropertyChanged(nameof(ItemLoadState), value); 
                }

                // Set outside the change check for the same reason as State: Initialize fills
                // ItemLoadMessage even though the flag starts out false.
                ItemLoadMessage = value == true ? "Loaded" : "No Item";
            }
        }
        private bool _ItemLoadState;

        public string ItemLoadMessage
        {
            get => _ItemLoadMessage;
            set
            {
                if (_ItemLoadMessage != value)
                {
                    _ItemLoadMessage = value;

                    _OnPropertyChanged(nameof(ItemLoadMessage), value);
                }
            }
        }
        private string _ItemLoadMessage;

        public bool ItemIsConnected
        {
            get => _ItemIsConnected;
            set
            {
                if (_ItemIsConnected != value)
                {
                    _ItemIsConnected = value;

                    _OnPropertyChanged(nameof(ItemIsConnected), value);  
                }

                // Also runs on every assignment, so _ReleaseIOItem and Initialize always leave
                // "Disconnected" in ItemConnectionMessage.
                ItemConnectionMessage = value == true ? "Connected" : "Disconnected";
            }
        }
        private bool _ItemIsConnected;

        public string ItemConnectionMessage
        {
            get => _ItemConnectionMessage;
            set
            {
                if (_ItemConnectionMessage != value)
                {
                    _ItemConnectionMessage = value;

                    _OnPropertyChanged(nameof(ItemConnectionMessage), value);
                }
            }
        }
        private string _ItemConnectionMessage;

        //	TX
        public DateTime ItemTXTime { get; private set; }
        /// <summary>
        /// ItemTX and ItemRX pulse for traffic of the driver item itself, not of the server link;
        /// _OnItemWriting and _OnItemReading set them.
        /// </summary>
        public bool ItemTX
        {
            get => _ItemTX;
            set
            {
                if (_ItemTX != value)
                {
                    _ItemTX = value;

                    _OnPropertyChanged(nameof(ItemTX), value);
                }
            }
        }
        private bool _ItemTX;

        //	Rx
        public DateTime ItemRXTime { get; private set; }
        public bool ItemRX
        {
            get => _ItemRX;
            set
            {
                if (_ItemRX != value)
                {
                    _ItemRX = value;

                    _OnPropertyChanged(nameof(ItemRX), value);
                }
            }
        }
        private bool _ItemRX;

        //	To check *_TX, *_RX
        private bool _CheckTransmitState;

        //	Multy thread safe
        private object _TAGS_LOCK = new object();

        public ViewModel()
        {
            // Name is still null at this point because it is assigned at the end of the
            // constructor. The connector receives the name again in Start through Initialize.
            Connector = new Module(Name, (byte)IODriverSystems.IODriver);
            Connector.ErrorCode += _Connector_ErrorCode;
            Connector.Disconnected += _Connector_Disconnected;
            Connector.Connected += _Connector_Connected;
            Connector.DataSync += _Connector_DataSync;
            Connector.ExtendData += _Connector_ExtendData;
            Connector.AuthenticationNock += _Connector_AuthenticationNock;
            Connector.AuthenticationAck += _Connector_AuthenticationAck;
            Connector.ReceivedValueForIndex += _Connector_ReceivedValueForIndex;
            Connector.ReceivedValue += _Connector_ReceivedValue;
            Connector.Reading += Connector_Reading;
            Connector.Writing += Connector_Writing;

            Config = new _DdeConfig();
            // The collection must stay this same instance, because the synchronization registered
            // just below is tied to it and to _TAGS_LOCK.
            Tags = new ObservableCollection<_IOTagItemBase>();

            //	Multy thread safety for rx, tx
            BindingOperations.EnableCollectionSynchronization(Tags, _TAGS_LOCK);

            // Assigned last, so its PropertyChanged goes out once the connector, Config and Tags
            // all exist.
            Name = "DDE Interface";
        }


        /// <summary>
        /// Marks outgoing server traffic. The time is set 100 ms ahead of now, and the Start loop
        /// only clears TX after that moment.
        /// </summary>
        private void Connector_Writing(_ClientBase arg1, DateTime arg2, string arg3, byte[] arg4)
        {
            TX = true;

            TXTime = DateTime.Now.AddMilliseconds(100.0);
        }

        private void Connector_Reading(_ClientBase arg1, DateTime arg2, string arg3, byte[] arg4)
        {
            RX = true;

            RXTime = DateTime.Now.AddMilliseconds(100.0);
        }

        /// <summary>
        /// Looks up the tag by index and hands it the value. An unknown index finds no tag and the
        /// value is dropped. Two tags sharing an index make SingleOrDefault throw, and the catch
        /// logs it.
        /// </summary>
        private void _Connector_ReceivedValueForIndex(uint index, InterfaceFormatTypes formatType, object value)
        {
            try
            {
                var item = _GetTag(index);
                item?.Update(formatType, value);
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, Received value2({0}:{1}, from server - {2}", index, value, e.Message));
            }
        }

        /// <summary>
        /// The name must be the same "code name" key that _SetTags registers with the connector;
        /// any other name matches no tag and is dropped.
        /// </summary>
        private void _Connector_ReceivedValue(string name, InterfaceFormatTypes formatType, object value)
        {
            try
            {
                var item = _GetTag(name);
                item?.Update(formatType, value);
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, Received value1({0}:{1}, from server - {2}", name, value, e.Message));
            }
        }

        /// <summary>
        /// Once the server accepts authentication, every current tag value is pushed by index as a
        /// Unicode string, with a null value sent as an empty string.
        /// </summary>
        private void _Connector_AuthenticationAck(byte obj)
        {
            try
            {
                Logger.Trace.Message("Authentication ok");

                lock (_TAGS_LOCK)
                {
                    // Select is deferred, so the tags are read only when the connector enumerates
                    // the sequence. Holding the lock over the whole call covers that read as long
                    // as it happens within this call.
                    Connector?.SynchronizeOnIndex(Tags.Select(t => new IndexSyncItem(t.Index, InterfaceFormatTypes.String, Encoding.Unicode.GetBytes(t.Value ?? ""))));
                }
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, Received authentication ack - {0}", e.Message));
            }
        }

        private void _Connector_AuthenticationNock(AliveResultTypes obj)
        {
            try
            {
                Logger.Trace.Message(string.Format("Authentication no - {0}", obj));
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, Received authentication nock - {0}", e.Message));
            }
        }

        /// <summary>
        /// The code picks the target (tags or IO item) and the command picks the action. Other
        /// codes fall through the switch and are ignored. The casts do not validate, so unknown
        /// command values fall through too.
        /// </summary>
        private void _Connector_ExtendData(byte system, byte command, uint code, InterfaceFormatTypes formatType, byte[] data)
        {
            try
            {
                switch ((IODriverExtCodes)code)
                {
                    case IODriverExtCodes.Tag:
                        _ExtendTagMessage((IODriverCommands)command, data);
                        break;

                    case IODriverExtCodes.IO:
                        _ExtendIOMessage((IODriverCommands)command, data);
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, Received extend data - {0}", e.Message));
            }
        }

        private void _Connector_DataSync(byte arg1, SyncCodes arg2, byte[] arg3)
        {
        }

        private void _Connector_ErrorCode(ErrorCodes code, string message)
        {
            Logger.Trace.Error(string.Format("{0}, {1}", code, message));
        }

        /// <summary>
        /// ConnectionMessage follows the server link only; the driver item's own link is shown
        /// through ItemIsConnected.
        /// </summary>
        private void _Connector_Disconnected(_ClientBase obj)
        {
            Logger.Trace.Message("Disconnected server");

            ConnectionMessage = "Disconnected";
        }

        private void _Connector_Connected()
        {
            Logger.Trace.Message("Connected server");

            ConnectionMessage = "Connected";
        }

        /// <summary>
        /// Tag messages are only acted on when data is present, and it must hold the driver item's
        /// Guid. Null data is ignored. Data that is not exactly 16 bytes makes new Guid throw, and
        /// the catch logs it.
        /// </summary>
        private void _ExtendTagMessage(IODriverCommands command, byte[] data)
        {
            try
            {
                if (data != null)
                {
                    switch (command)
                    {
                        case IODriverCommands.Activate:
                            _ActivateTagData(new Guid(data));
                            break;

                        case IODriverCommands.Deactivate:
                            _DeactivateTagData(new Guid(data));
                            break;

                        case IODriverCommands.Reload:
                            _ReloadTagData(new Guid(data));
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, From server message(TAG) - {0}", e.Message));
            }
        }

        private void _ExtendIOMessageAll(IODriverCommands command)
        {
            switch (command)
            {
                case IODriverCommands.Activate:
                    _ActivateIOData();
                    break;

                case IODriverCommands.Deactivate:
                    _DeactivateIOData();
                    break;

                case IODriverCommands.Reload:
                    _ReloadIOData();
                    break;
            }
        }

        private void _ExtendIOMessageTarget(IODriverCommands command, Guid code)
        {
            switch (command)
            {
                case IODriverCommands.Activate:
                    _ActivateIOData(code);
                    break;

                case IODriverCommands.Deactivate:
                    _DeactivateIOData(code);
                    break;

                case IODriverCommands.Reload:
                    _ReloadIOData(code);
                    break;
            }
        }

        /// <summary>
        /// For IO messages, null data means the command applies to all items, while data present
        /// must hold the Guid of one item.
        /// </summary>
        private void _ExtendIOMessage(IODriverCommands command, byte[] data)
        {
            try
            {
                if (data == null)
                {
                    _ExtendIOMessageAll(command);
                }
                else
                {
                    _ExtendIOMessageTarget(command, new Guid(data));
                }
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, From server message(IO) - {0}", e.Message));
            }
        }

        private void _OnItemReading(IIOItem source, DateTime logTime, string name, byte[] data)
        {
            ItemRX = true;

            ItemRXTime = DateTime.Now.AddMilliseconds(100.0);
        }

        private void _OnItemWriting(IIOItem source, DateTime logTime, string name, byte[] data)
        {
            ItemTX = true;

            ItemTXTime = DateTime.Now.AddMilliseconds(100.0);
        }

        /// <summary>
        /// Only IsConnected is mirrored. The value argument is not used, and the flag is read from
        /// the source item instead.
        /// </summary>
        private void _OnItemPropertyChanged(IIOItem source, string name, object value)
        {
            try
            {
                if (name == "IsConnected")
                {
                    ItemIsConnected = source.IsConnected;
                }
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, property changed - {0}", e.Message));
            }
        }

        private _IOTagItemBase _GetTag(uint index)
        {
            lock (_TAGS_LOCK)
            {
                // SingleOrDefault returns null for no match and throws when more than one tag has
                // the index; callers catch that.
                return Tags.SingleOrDefault(t => index.Equals(t.Index));
            }
        }

        private _IOTagItemBase _GetTag(string name)
        {
            lock (_TAGS_LOCK)
            {
                // The key is the IO code in "N" form (32 hex digits, no dashes), a space, then the
                // tag name. A tag named Level therefore matches "<32 digits> Level".
                return Tags.SingleOrDefault(t => name.Equals(string.Format("{0} {1}", t.IOCode.ToString("N"), t.Name)));
            }
        }

        /// <summary>
        /// Set as each tag's ValueChanged callback in _SetTags and forwards the new value to the
        /// server by the tag's index. A null value makes GetBytes throw, and the error is logged.
        /// </summary>
        private void _OnValueChanged(_IOTagItemBase item, string value)
        {
            try
            {
                Connector?.Send((byte)InterfaceCommands.Change, item.Index, InterfaceFormatTypes.String, Encoding.Unicode.GetBytes(value));
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("On value changed - {0}", e.Message));
            }
        }

        /// <summary>
        /// Undoes _SetTags for the item: each tag key is unregistered from the connector, the value
        /// callback is detached, and the tag is removed from Tags. A null item does nothing.
        /// </summary>
        private void _ReleaseTags(IIOItem item)
        {
            if (item != null)
            {
                Logger.Trace.Message(string.Format("{0} - Release Tags", item.Name));

                foreach (_IOTagItemBase t in item.Tags)
                {
                    Connector?.ReleaseTag(string.Format("{0} {1}", item.Code.ToString("N"), t.Name));

                    // Detached before removal so a tag that is no longer listed does not keep
                    // sending changes to the server.
                    t.ValueChanged = null;

                    lock (_TAGS_LOCK)
                    {
                        Tags.Remove(t);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the item's tag data from the configured database, then registers each tag with the
        /// connector under its index and "code name" key. It also hooks the tag's value callback
        /// and adds the tag to Tags. A null item does nothing.
        /// </summary>
        private void _SetTags(IIOItem item)
        {
            if (item != null)
            {
                Logger.Trace.Message(string.Format("{0} - Set Tags", item.Name));

                item?.LoadTagData(Config.DatabaseType, Config.DatabaseConnectionString);

                foreach (_IOTagItemBase t in item?.Tags)
                {
                    Connector?.SetTag(t.Index, string.Format("{0} {1}", item.Code.ToString("N"), t.Name), InterfaceTagTypes.BidirectionalIndex);

                    t.ValueChanged = _OnValueChanged;

                    lock (_TAGS_LOCK)
                    {
                        Tags.Add(t);
                    }
                }

                // Count is read outside the lock, so it can differ from the total if another
                // thread changes Tags at the same moment.
                Logger.Trace.Message(string.Format("Added tags, TOTAL::{0}", Tags.Count));
            }
        }

        /// <summary>
        /// Tag commands apply only when the Guid is the current driver item's code, and any other
        /// Guid is only logged. The old tags are released before the item reloads its tag data, so
        /// Tags and the connector do not hold the previous set twice. False is returned only when
        /// an exception was caught.
        /// </summary>
        private bool _ActivateTagData(Guid code)
        {
            try
            {
                if (DriverItem != null && DriverItem.Code == code)
                {
                    _ReleaseTags(DriverItem);

                    DriverItem?.ActivateTagData(Config.DatabaseType, Config.DatabaseConnectionString);

                    _SetTags(DriverItem);
                }
                else
                {
                    Logger.Trace.Message(string.Format("{0}, Not exists io-data - {1} (in activate tag data)", this, code));
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, Activate tag - {0}", e.Message));

                return false;
            }
        }

        /// <summary>
        /// Unlike activate and reload, the tags are released and not registered again, so the item
        /// keeps running without tags in Tags.
        /// </summary>
        private bool _DeactivateTagData(Guid code)
        {
            try
            {
                if (DriverItem != null && DriverItem.Code == code)
                {
                    _ReleaseTags(DriverItem);

                    DriverItem?.DeactivateTagData(Config.DatabaseType, Config.DatabaseConnectionString);
                }
                else
                {
                    Logger.Trace.Message("{0}, Not exists io-data - {1} (in deactivate tag data)", this, code);
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, Deactivate tag - {0}", e.Message));

                return false;
            }
        }

        /// <summary>
        /// Same order as _ActivateTagData: release the old tags, let the item reload its tag data,
        /// then register the new set.
        /// </summary>
        private bool _ReloadTagData(Guid code)
        {
            try
            {
                if (DriverItem != null && DriverItem.Code == code)
                {
                    _ReleaseTags(DriverItem);

                    DriverItem?.ReloadTagData(Config.DatabaseType, Config.DatabaseConnectionString);

                    _SetTags(DriverItem);
                }
                else
                {
                    Logger.Trace.Message(string.Format("{0}, Not exists io-data - {1} (in reload tag data)", this, code));
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Reload tag - {0}", e.Message));

                return false;
            }
        }

        /// <summary>
        /// Hooks the item's traffic and property callbacks before Initialize, then announces the
        /// module to the connector under the item's name. ItemLoadState becomes true even when
        /// DriverItem is null.
        /// </summary>
        private void _SetIOItem()
        {
            if(DriverItem != null)
            {
                DriverItem.Reading = _OnItemReading;
                DriverItem.Writing = _OnItemWriting;
                DriverItem.PropertyChanged = _OnItemPropertyChanged;
                DriverItem.Initialize();

                Connector.SetModule(DriverItem.Name, DriverItem.Information);
            }

            ItemLoadState = true;
        }

        /// <summary>
        /// Reverse of _SetIOItem. The module is unregistered and callbacks are detached before
        /// Dispose. DriverItem is cleared so a later activate can build a new item.
        /// </summary>
        private void _ReleaseIOItem()
        {
            if (DriverItem != null)
            {
                Connector.ReleaseModule(DriverItem.Name);

                DriverItem.Reading = null;
                DriverItem.Writing = null;
                DriverItem.PropertyChanged = null;
                DriverItem.Dispose();
                DriverItem = null;
            }

            ItemLoadState = false;
            ItemIsConnected = false;
        }

        /// <summary>
        /// Builds an item only for rows with this code and only when no item is held; with an item
        /// present the call does nothing and still returns true.
        /// </summary>
        private bool _ActivateIOData(Guid code)
        {
            try
            {
                Logger.Trace.Message(string.Format("{0}, Activate io-data({1})", this, code));

                if (DriverItem == null)
                {
                    var datasource = new IODriverModel(Config.DatabaseType, Config.DatabaseConnectionString);
                    var items = datasource.GetItems(code);
                    // GetItems signals failure with null and puts the reason in ErrorMessage;
                    // throwing sends that reason to the log in the catch.
                    if (items == null)
                    {
                        throw new Exception(datasource.ErrorMessage);
                    }

                    foreach (DataRow row in items.Rows)
                    {
                        _SetIOData(row);
                    }

                    // The item is started here only while the view model runs; otherwise Start
                    // starts it after connecting.
                    if (State == true) DriverItem?.Start();
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, Activate io-data({0}) - {1}", code, e.Message));

                return false;
            }
        }

        /// <summary>
        /// Same as the code overload but reads every row; again nothing happens while an item is
        /// held.
        /// </summary>
        private bool _ActivateIOData()
        {
            try
            {
                Logger.Trace.Message(string.Format("{0}, Activate io-data - {1}", this, "All"));

                if (DriverItem == null)
                {
                    var datasource = new IODriverModel(Config.DatabaseType, Config.DatabaseConnectionString);
                    var items = datasource.GetItems();
                    if (items == null)
                    {
                        throw new Exception(datasource.ErrorMessage);
                    }

                    foreach (DataRow row in items.Rows)
                    {
                        _SetIOData(row);
                    }

                    if (State == true) DriverItem?.Start();
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, Activate io-data - {0}", e.Message));

                return false;
            }
        }

        private bool _DeactivateIOData(Guid code)
        {
            try
            {
                Logger.Trace.Message(string.Format("{0}, Deacitvate io-data({1})", this, code));

                // DriverItem?.Code is a nullable Guid, so with no item it is null and never equals
                // code, and nothing is released.
                if (DriverItem?.Code == code)
                {
                    _ReleaseTags(DriverItem);

                    _ReleaseIOItem();
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, Deacitvate io-data({0}) - {1}", code, e.Message));

                return false;
            }
        }

        private bool _DeactivateIOData()
        {
            try
            {
                Logger.Trace.Message(string.Format("{0}, Deacitvate io-data - {1}", this, "All"));

                // Both calls accept a missing item, so this succeeds even with no item held.
                _ReleaseTags(DriverItem);

                _ReleaseIOItem();

                return true;
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, Deacitvate io-data - {0}", e.Message));

                return false;
            }
        }

        /// <summary>
        /// Rows are read before anything is released, so a failed query leaves the current item
        /// running. _DeactivateIOData(code) then releases the item only if it has this code, and
        /// the rows rebuild it.
        /// </summary>
        private bool _ReloadIOData(Guid code)
        {
            try
            {
                Logger.Trace.Message(string.Format("{0}, Reload io-data({1})", this, code));

                var datasource = new IODriverModel(Config.DatabaseType, Config.DatabaseConnectionString);
                var items = datasource.GetItems(code);
                if (items == null)
                {
                    throw new Exception(datasource.ErrorMessage);
                }

                _DeactivateIOData(code);

                foreach (DataRow row in items.Rows)
                {
                    _SetIOData(row);
                }

                if (State == true) DriverItem?.Start();

                return true;
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, Reload io-data({0}) - {1}", code, e.Message));

                return false;
            }
        }

        private bool _ReloadIOData()
        {
            try
            {
                Logger.Trace.Message(string.Format("{0}, Reload io-data - {1}", this, "All"));

                // Rows are read first here too, so a failed query leaves the current item and its
                // tags in place.
                var datasource = new IODriverModel(Config.DatabaseType, Config.DatabaseConnectionString);
                var items = datasource.GetItems();
                if (items == null)
                {
                    throw new Exception(datasource.ErrorMessage);
                }

                _DeactivateIOData();

                foreach (DataRow row in items.Rows)
                {
                    _SetIOData(row);
                }

                if (State == true) DriverItem?.Start();

                return true;
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, Reload io-data - {0}", e.Message));

                return false;
            }
        }



        /// <summary>
        /// Used by Start. Unlike the activate paths it does not check DriverItem first and does not
        /// start the item, because Start starts it after connecting. Errors are logged, not thrown,
        /// so Start goes on to connect even without an item.
        /// </summary>
        private void _LoadIOData()
        {
            try
            {
                var datasource = new IODriverModel(Config.DatabaseType, Config.DatabaseConnectionString);
                var items = datasource.GetItems();

                if (items == null)
                {
                    throw new Exception(datasource.ErrorMessage);
                }

                foreach (DataRow row in items.Rows)
                {
                    _SetIOData(row);
                }

                Logger.Trace.Message(string.Format("{0}, Loaded io-data, {1}", this, DriverItem));
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, Load io-data - {0}", e.Message));
            }
        }

        /// <summary>
        /// _DeactivateIOData already logs its own errors and returns false; this catch only sees
        /// what escapes it.
        /// </summary>
        private void _UnloadIOData()
        {
            try
            {
                _DeactivateIOData();
            }
            catch (Exception e)
            {
                Logger.Trace.Error(string.Format("Error on, Unload io-data - {0}", e.Message));
            }
        }

        /// <summary>
        /// Acts only on rows of the IODriver system whose driver type, service name and topic all
        /// equal Config; any other row is skipped. With several matching rows each one assigns
        /// DriverItem and registers its tags in turn, so the last matching row is the item left
        /// held.
        /// </summary>
        private void _SetIOData(DataRow row)
        {
            var commSystem = (IODriverSystems)row.Field<byte>("driver_system");
            if (commSystem == IODriverSystems.IODriver)
            {
                var driverType = (IODriverTypes)(row.Field<byte>("driver_type"));
                var serviceName = row.Field<string>("service_name");
                var topicName = row.Field<string>("topic_name");
                if (Config.Type == driverType && Config.ServiceName == serviceName && Config.TopicName == topicName)
                {
                    switch (driverType)
                    {
                        case IODriverTypes.DdeServer:
                            // Only the server mode takes UseEcho from Config; the client mode
                            // always has echo off.
                            DriverItem = new DdeServerMode(row) { UseEcho = Config.UseEcho };
                            break;

                        case IODriverTypes.DdeClient:
                            DriverItem = new DdeClientMode(row) { UseEcho = false };
                            break;
                    }

                    // For a driver type outside both cases DriverItem keeps its previous value,
                    // and that value is set up and its tags registered again.
                    _SetIOItem();

                    _SetTags(DriverItem);
                }
            }
        }

        private void _OnPropertyChanged(string name, object value)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Because the bool setters refresh their messages even without a change, this fills
        /// StateMessage, ItemLoadMessage and ItemConnectionMessage on the first call.
        /// </summary>
        public void Initialize()
        {
            State = false;

            ConnectionMessage = "Disconnected";

            ItemLoadState = false;
            ItemIsConnected = false;
        }

        /// <summary>
        /// Runs the whole sequence on a pool thread and does nothing while already running. State
        /// is set true first, so items activated later by server messages are started at once. On
        /// any exception the IO data is unloaded, the connector is stopped and State goes back to
        /// false.
        /// </summary>
        public async Task Start()
        {
            await Task.Run(() =>
            {
                try
                {
                    if (State == false)
                    {
                        State = true;

                        _LoadIOData();

                        // Security type and key are set before Initialize and Start, so the
                        // connector connects with them.
                        Connector.SetSecurityType(Config.SecurityType);
                        Connector.SetAuthenticationKey(Config.AuthenticationKey);

                        Connector?.Initialize(Name, Config.HostName, Config.Port);
                        Connector?.Start(1000);

                        DriverItem?.Start();

                        _CheckTransmitState = true;

                        // Not awaited: this loop runs alongside the rest of the view model,
                        // polling about every millisecond. It clears each pulse flag whose time
                        // has passed and ends when Stop sets _CheckTransmitState to false.
                        Task.Run(() =>
                        {
                            while (_CheckTransmitState)
                            {
                                if (TXTime < DateTime.Now)
                                {
                                    TX = false;
                                }

                                if (RXTime < DateTime.Now)
                                {
                                    RX = false;
                                }

                                if (ItemTXTime < DateTime.Now)
                                {
                                    ItemTX = false;
                                }

                                if (ItemRXTime < DateTime.Now)
                                {
                                    ItemRX = false;
                                }

                                System.Threading.Thread.Sleep(1);
                            }

                            return;
                        });

                    }
                }
                catch (Exception e)
                {
                    Logger.Trace.Error(string.Format("Error on, Start - {0}", e.Message));

                    _UnloadIOData();

                    Connector?.Stop();

                    State = false;
                }
            });
        }

        /// <summary>
        /// The pulse loop is stopped first, then tags and the item are released and the connector
        /// is stopped. Exceptions are swallowed, and State ends false in every case.
        /// </summary>
        public async Task Stop()
        {
            await Task.Run(() =>
            {
                try
                {
                    _CheckTransmitState = false;

                    _UnloadIOData();

                    Connector?.Stop();
                }
                catch (Exception)
                {
                }
                finally
                {
                    State = false;
                }
            });
        }
    }
}
