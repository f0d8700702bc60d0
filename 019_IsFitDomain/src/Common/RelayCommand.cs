/*
 * Implements WPF ICommand by forwarding Execute to a delegate and CanExecute to an optional
 * predicate. The predicate is re-evaluated when WPF's CommandManager raises RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace IsFitDomain.Common
{
    public class RelayCommand : ICommand
    {
        #region Fields
        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;
        #endregion

        public bool CanExecute(object parameter)
        {
            // With no predicate supplied, the command is always executable.
            return _canExecute == null ? true : _canExecute(parameter);
        }

        #region Events

        public event EventHandler CanExecuteChanged
        {
            // Subscribers are attached to CommandManager.RequerySuggested, so re-evaluation
            // follows WPF's global requery cycle rather than calls from this class.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion // Events

        #region ICommand Members

        #region Execute

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        #endregion

        #endregion // ICommand Members

        #region Constructors

        public RelayCommand(Action<object> execute) : this(execute, null) { }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("RelayCommand argument can not be null!");
            }
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// 不用参数的命令
        /// </summary>
        public RelayCommand(Action execute) : this(parameter => execute()) { }


        #endregion
    }

    /// <summary>
    /// 参数为 T 的命令
    /// </summary>
    public class RelayCommand<T> : RelayCommand
    {
        /// <summary>
        /// The parameter is cast to T, so a parameter of another type throws InvalidCastException;
        /// no predicate is passed, so this command is always executable.
        /// </summary>
        public RelayCommand(Action<T> execute) : base(parameter => execute((T)parameter)) { }
    }
}
