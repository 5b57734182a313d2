/*
 * Wraps a delegate as a WPF ICommand. WPF asks CanExecute whenever CommandManager suggests a
 * requery and calls Execute when the bound control is used.
 */
using System;
using System.Windows.Input;

namespace MVVMFramework
{
    /// <summary>
    /// A command that runs a delegate; CanExecute asks the predicate, or is true without one.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // A null action fails here, at construction, rather than when the command is first
            // run.
            if (execute == null)
                throw new ArgumentNullException("execute");

            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always enabled.
            return canExecute == null ? true : canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers hang on WPF's global requery event, so the enabled state is checked again
            // after input or focus changes, not when the predicate's data changes.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            // Does not check CanExecute first; that check is left to the caller or the bound
            // control.
            execute(parameter);
        }
    }
}
