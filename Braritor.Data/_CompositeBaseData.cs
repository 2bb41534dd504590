/*
 * Keeps a named, ordered list of _CompositeTagBaseData items. Every list mutation and every change
 * to Name raises PropertyChanged and then calls the virtual _OnPropertyChangedOverride, in that
 * order, so subclasses can react to the new value. Items is assigned once in the constructor and
 * its setter is private, so outside code changes the list only through Clear, AddRange, Add and
 * Remove.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace Braritor.Data
{
    /// <summary>
    /// 연계된 기본 항목 클래스입니다.
    /// </summary>
    public class _CompositeBaseData : INotifyPropertyChanged
    {
        public List<_CompositeTagBaseData> Items { get; private set; }
        public Guid UniqueId { get; protected set; }

        string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    // Raised only when the new value differs, using ordinal string equality.
                    _OnPropertyChanged("Name", value);
                }
            }
        }

        protected _CompositeBaseData()
        {
            // 64 is only the starting capacity; the list grows past it.
            Items = new List<_CompositeTagBaseData>(64);
            UniqueId = Guid.NewGuid();
        }

        void _OnPropertyChanged(string name, object value)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            _OnPropertyChangedOverride(name, value);
        }

        public void Clear()
        {
            Items?.Clear();
            _OnPropertyChanged("Items", Items);
        }

        public void AddRange(IEnumerable<_CompositeTagBaseData> source)
        {
            // A null source makes List.AddRange throw before any notification is sent.
            Items?.AddRange(source);
            _OnPropertyChanged("Items", Items);
        }

        public void Add(_CompositeTagBaseData data)
        {
            // Duplicates are accepted, because List.Add does not check for them.
            Items?.Add(data);
            _OnPropertyChanged("Items", Items);
        }

        public void Remove(_CompositeTagBaseData data)
        {
            // Only the first equal item is removed. The notification fires even when nothing
            // matched.
            Items?.Remove(data);
            _OnPropertyChanged("Items", Items);
        }

        protected virtual void _OnPropertyChangedOverride(string name, object value) { }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
