/*
 * Keeps a named, labelled list of _ListTagBaseData items with change notification. Setters notify
 * only on an actual change. The list methods always notify with the name "Items", passing the list
 * itself as the value. _OnPropertyChanged is protected, so subclasses can raise the same
 * event-then-hook sequence for their own properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace Braritor.Data
{
    /// <summary>
    /// 기본 항목 클래스입니다.
    /// </summary>
    public class _ListBaseData : INotifyPropertyChanged
    {
        public List<_ListTagBaseData> Items { get; private set; } //TagList 항목들
        public Guid UniqueId { get; protected set; }

        string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                // Equal values, including null assigned over null, produce no notification.
                if (_Name != value)
                {
                    _Name = value;
                    _OnPropertyChanged("Name", value);
                }
            }
        }

        string _Description;
        public string Description
        {
            get { return _Description; }
            set
            {
                if (_Description != value)
                {
                    _Description = value;
                    _OnPropertyChanged("Description", value);
                }
            }
        }

        string _Label;
        public string Label
        {
            get { return _Label; }
            set
            {
                if (_Label != value)
                {
                    _Label = value;
                    _OnPropertyChanged("Label", value);
                }
            }
        }

        protected _ListBaseData()
        {
            // The list and the identifier are created once per instance. Items cannot be replaced
            // from outside, only mutated through the methods below.
            Items = new List<_ListTagBaseData>(64);
            UniqueId = Guid.NewGuid();
        }

        protected void _OnPropertyChanged(string name, object value)
        {
            // PropertyChangedEventArgs carries only the name. The value reaches subclasses only
            // through the override hook.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            _OnPropertyChangedOverride(name, value);
        }

        public void Clear()
        {
            Items?.Clear();
            _OnPropertyChanged("Items", Items);
        }

        public void AddRange(IEnumerable<_ListTagBaseData> source)
        {
            // Notification follows the whole range as a single "Items" event, not one event per
            // item.
            Items?.AddRange(source);
            _OnPropertyChanged("Items", Items);
        }

        public void Add(_ListTagBaseData data)
        {
            Items?.Add(data);
            _OnPropertyChanged("Items", Items);
        }

        public void Remove(_ListTagBaseData data)
        {
            // The event is raised whether or not the item was found.
            Items?.Remove(data);
            _OnPropertyChanged("Items", Items);
        }

        protected virtual void _OnPropertyChangedOverride(string name, object value) { }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
