using System;
using System.Windows.Input;

namespace RENSAVIK.UI.Foundation.Definitions
{
    /// <summary>
    /// Command that runs a delegate; its text is shown by menus and buttons.
    /// CanExecute is re-queried when WPF suggests it (CommandManager) and on FireExecuteChanged.
    /// </summary>
    public class RelayCommand : RelayCommand<object>
    {
        /// <param name="execute">The action to run.</param>
        /// <param name="canExecute">Tells whether the command can run; null means always.</param>
        /// <param name="text">The command text.</param>
        public RelayCommand(Action execute, Func<bool> canExecute, string text)
            : base(p => execute(), canExecute == null ? null : new Func<object, bool>(p => canExecute()), text)
        {
            if (execute == null) throw new ArgumentNullException("execute");
        }
    }

    /// <summary>
    /// Command that runs a delegate with the command parameter.
    /// </summary>
    /// <typeparam name="T">The type of the command parameter.</typeparam>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;
        private EventHandler _canExecuteChanged;

        /// <param name="execute">The action to run.</param>
        public RelayCommand(Action<T> execute)
            : this(execute, null, null)
        {
        }

        /// <param name="execute">The action to run.</param>
        /// <param name="canExecute">Tells whether the command can run; null means always.</param>
        /// <param name="text">The command text.</param>
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute, string text)
        {
            if (execute == null) throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
            Text = text;
        }

        /// <summary>
        /// Gets the command text.
        /// </summary>
        public string Text { get; private set; }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
                _canExecuteChanged += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
                _canExecuteChanged -= value;
            }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(Cast(parameter));
        }

        public void Execute(object parameter)
        {
            _execute(Cast(parameter));
        }

        /// <summary>
        /// Makes the command's users ask CanExecute again.
        /// </summary>
        public void FireExecuteChanged()
        {
            var handler = _canExecuteChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        private static T Cast(object parameter)
        {
            return parameter is T ? (T)parameter : default(T);
        }
    }
}
