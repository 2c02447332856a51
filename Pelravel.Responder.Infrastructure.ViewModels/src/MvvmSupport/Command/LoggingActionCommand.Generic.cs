/*
 * Typed logging command: the base runs the delegate inside the user-action logging flow, and both
 * the can-execute check and the delegate receive the parameter cast to T.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

public class LoggingActionCommand<T> : LoggingActionCommandBase
{
    private readonly Action<T> _executeAction;

    /// <summary>
    /// Unlike ActionCommand&lt;T&gt;, the can-execute wrapper casts without mapping null, so with a
    /// check supplied and a value-type T a null parameter throws when CanExecute is called.
    /// </summary>
    public LoggingActionCommand(ILogger logger, UserAction userAction, Action<T> executeAction, Func<T, bool> canExecuteFunc = null)
        : base(logger, userAction, x => canExecuteFunc == null || canExecuteFunc((T)x))
    {
        _executeAction = executeAction;
    }

    #region Overrides of ActionCommandBase

    /// <summary>
    /// Uses the <see cref="LoggingActionCommand{T}._executeAction" /> to determine what to execute.
    /// </summary>
    /// <param name="parameter">Data are used by command. If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
    protected override void ExecuteAction(object parameter) => _executeAction?.Invoke((T)parameter);

    #endregion
}
