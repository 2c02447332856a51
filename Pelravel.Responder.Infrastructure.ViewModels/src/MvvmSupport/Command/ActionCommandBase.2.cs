/*
 * Base for the commands here: it stores a can-execute predicate and answers CanExecute from it,
 * returning true when none is set. Owners call RaiseCanExecuteChanged so bound controls re-query
 * it, and subclasses supply Execute.
 */
using System;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command
{
    public abstract class ActionCommandBase : ICommand
    {
        public abstract void Execute(object parameter);
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// A null function becomes a predicate that always returns true.
        /// </summary>
        protected ActionCommandBase(Func<bool> canExecuteFunc) : this(_ => canExecuteFunc == null || canExecuteFunc())
        {
        }

        protected ActionCommandBase(Predicate<object> canExecutePredicate)
        {
            _canExecutePredicate = canExecutePredicate;
        }

        private readonly Predicate<object> _canExecutePredicate;

        public bool CanExecute(object parameter)
        {
            return _canExecutePredicate?.Invoke(parameter)??true;
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
