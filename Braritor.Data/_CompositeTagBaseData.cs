/*
 * Describes one tag item with a type, a read/write mode and several text fields. Each setter
 * compares against the stored value and, only on a real change, raises PropertyChanged and then
 * the virtual _OnPropertyChangedOverride with the new value. Each instance gets a new UniqueId at
 * construction, and outside code cannot reassign it.
 */
using System;
using System.ComponentModel;

namespace Braritor.Data
{
    /// <summary>
    /// 연계된 기본 항목 태그 클래스입니다.
    /// </summary>
    public class _CompositeTagBaseData : INotifyPropertyChanged
    {
        public Guid UniqueId { get; protected set; }

        TagItemTypes _ItemType;
        public TagItemTypes ItemType
        {
            get { return _ItemType; }
            set
            {
                // Enum values are compared directly, so assigning the current value sends no
                // notification.
                if (_ItemType != value)
                {
                    _ItemType = value;
                    _OnPropertyChanged("ItemType", value);
                }
            }
        }

        RWTypes _RWType;
        public RWTypes RWType
        {
            get { return _RWType; }
            set
            {
                if (_RWType != value)
                {
                    _RWType = value;
                    _OnPropertyChanged("RWType", value);
                }
            }
        }

        string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                // This is ordinal string equality, so a change in letter case alone counts as a
                // change and raises the event.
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

        string _Unit;
        public string Unit
        {
            get { return _Unit; }
            set
            {
                if (_Unit != value)
                {
                    _Unit = value;
                    _OnPropertyChanged("Unit", value);
                }
            }
        }

        string _Keyword;
        public string Keyword
        {
            get { return _Keyword; }
            set
            {
                if (_Keyword != value)
                {
                    _Keyword = value;
                    _OnPropertyChanged("Keyword", value);
                }
            }
        }

        protected _CompositeTagBaseData()
        {
            UniqueId = Guid.NewGuid();
            // This goes through the setter. If ReadWrite differs from the enum's default value,
            // the change path runs during construction. Any override of _OnPropertyChangedOverride
            // is then called before the derived constructor body has run, and no PropertyChanged
            // handler can be attached yet.
            RWType = RWTypes.ReadWrite;
        }

        void _OnPropertyChanged(string name, object value)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            // The event fires before the hook, so subscribers see the change before subclass logic
            // reacts to it.
            _OnPropertyChangedOverride(name, value);
        }

        protected virtual void _OnPropertyChangedOverride(string name, object value) { }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
