/*
 * Command that casts its parameter to T before passing it to the execute action and to the
 * optional can-execute function; with no function it is always executable.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command
{
    public class ActionCommand<T> : ActionCommandBase
    {
        private readonly Action<T> _executeAction;

        public ActionCommand(Action<T> executeAction) : this(executeAction, null)
        {
        }

        public ActionCommand(Action<T> executeAction, Func<T, bool> canExecuteFunc)
            : base(x => canExecuteFunc == null || canExecuteFunc((T)x))
        {
            // A null execute action is rejected at construction.
            _executeAction = executeAction ?? throw new ArgumentNullException("execute");
        }

        public override void Execute(object parameter)
        {
            _executeAction((T)parameter);
        }
    }
}
