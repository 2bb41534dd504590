/*
 * Describes one list tag entry: an identifier, a name, a description and a label, each raising
 * PropertyChanged and then the virtual hook only when its value actually changes. Unlike the list
 * container, the class does not generate its identifier; UniqueId stays Guid.Empty until a caller
 * assigns it.
 */
using System;
using System.ComponentModel;

namespace Braritor.Data
{
    /// <summary>
    /// 기본 항목 태그 클래스입니다.
    /// </summary>
    public class _ListTagBaseData : INotifyPropertyChanged
    {
        Guid _UniqueId;
        public Guid UniqueId
        {
            get { return _UniqueId; }
            set
            {
                // Assigning the same Guid again sends no notification. Only a different value
                // triggers the event and the hook.
                if (_UniqueId != value)
                {
                    _UniqueId = value;
                    _OnPropertyChanged("UniqueId", value);
                }
            }
        }

        string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                // String comparison is ordinal. Replacing null with an empty string counts as a
                // change.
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

        protected void _OnPropertyChanged(string name, object value)
        {
            // Subclasses call this for their own properties so they get the same order: the event
            // first, then the override hook.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            _OnPropertyChangedOverride(name, value);
        }

        protected virtual void _OnPropertyChangedOverride(string name, object value) { }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
