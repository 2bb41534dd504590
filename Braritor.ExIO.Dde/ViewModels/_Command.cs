/*
 * Wraps an action and an optional predicate as a WPF ICommand. Both members cast the parameter to
 * T, using default(T) when it is null, so a parameter of another type throws InvalidCastException.
 * CanExecute is true when no predicate was given. CanExecuteChanged forwards to
 * CommandManager.RequerySuggested, so WPF re-queries the command on its own triggers.
 */
using System;
using System.Windows.Input;

namespace Braritor.ExIO.Dde
{
    public class _Command<T> : ICommand
    {
        private Action<T> _Execute;

        private Predicate<T> _CanExecute;

        protected _Command()
        {
            
        }

        public _Command(Action<T> exe, Predicate<T> can): this()
        {
            _Execute = exe;

            _CanExecute = can;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public bool CanExecute(object parameter)
        {
            return _CanExecute?.Invoke(parameter != null ? (T)parameter : default(T)) ?? true;
        }

        public void Execute(object parameter)
        {
            _Execute?.Invoke(parameter != null ? (T)parameter : default(T));
        }
    }
}
