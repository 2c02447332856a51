/*
 * Non-generic command that runs an action with the raw parameter. Parameterless actions and
 * can-execute functions are adapted by lambdas that ignore the parameter, and every constructor
 * ends in the one that stores the action.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command
{
    public class ActionCommand : ActionCommandBase
    {
        private readonly Action<object> _executeAction;

        /// <summary>
        /// The wrapper lambda itself is never null, so a null action passes the constructor check
        /// and throws only when Execute runs.
        /// </summary>
        public ActionCommand(Action executeAction) : this(_ => executeAction())
        {
        }

        public ActionCommand(Action executeAction, Func<bool> canExecuteFunc) : this(_ => executeAction(), _ => canExecuteFunc())
        {
        }

        public ActionCommand(Action<object> executeAction) : this(executeAction, null)
        {
        }

        /// <summary>
        /// A null predicate means the command is always executable.
        /// </summary>
        public ActionCommand(Action<object> executeAction, Predicate<object> canExecutePredicate) : base(_ => canExecutePredicate == null || canExecutePredicate(_))
        {
            _executeAction = executeAction ?? throw new ArgumentNullException("execute");
        }

        public override void Execute(object parameter)
        {
            _executeAction(parameter);
        }
    }
}
