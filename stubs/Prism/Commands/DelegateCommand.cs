// Stands in for Prism 4: Microsoft.Practices.Prism.Commands (DelegateCommand and DelegateCommand<T>).
using System;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;

namespace Microsoft.Practices.Prism.Commands
{
    /// <summary>
    /// A command that runs an action without a parameter. CanExecute asks the optional predicate (true without one);
    /// RaiseCanExecuteChanged tells bound controls to ask again: on the thread that created the command when that
    /// thread runs a WPF dispatcher (the UI thread) and the call comes from another thread, else at once.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;
        private readonly Dispatcher _dispatcher = Dispatcher.FromThread(Thread.CurrentThread);

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            if (executeMethod == null)
                throw new ArgumentNullException("executeMethod");
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute()
        {
            return _canExecuteMethod == null || _canExecuteMethod();
        }

        /// <summary>Runs the action. A direct call does not check CanExecute first; bound WPF controls do.</summary>
        public void Execute()
        {
            _executeMethod();
        }

        public void RaiseCanExecuteChanged()
        {
            if (_dispatcher != null && !_dispatcher.CheckAccess())
                _dispatcher.BeginInvoke(new Action(OnCanExecuteChanged));
            else
                OnCanExecuteChanged();
        }

        private void OnCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute();
        }

        void ICommand.Execute(object parameter)
        {
            Execute();
        }
    }

    /// <summary>
    /// A command that runs an action with the command parameter converted to T (null gives default(T)).
    /// It can always execute.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            if (executeMethod == null)
                throw new ArgumentNullException("executeMethod");
            _executeMethod = executeMethod;
        }

        /// <summary>Never raised: the command has no condition that could change.</summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _executeMethod(parameter == null ? default(T) : (T)parameter);
        }
    }
}
