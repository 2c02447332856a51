/*
 * Logging command around a synchronous delegate: the base class wraps ExecuteAction in the
 * user-action scope, start and end logging and the configured hooks, and this class only supplies
 * the delegate.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

/// <summary>
/// An ICommand that takes in a delegate to execute.
/// </summary>
public class LoggingActionCommand : LoggingActionCommandBase
{
    private readonly Action<object> _executeAction;

    public LoggingActionCommand(ILogger logger, UserAction userAction, Action executeAction, Func<bool> canExecuteFunc = null)
        : base(logger, userAction, canExecuteFunc)
    {
        // The parameterless action is adapted to ignore the parameter, so ExecuteAction is the
        // same for both constructors.
        _executeAction = _ => executeAction();
    }

    public LoggingActionCommand(ILogger logger, UserAction userAction, Action<object> executeAction, Predicate<object> canExecutePredicate)
        : base(logger, userAction, canExecutePredicate)
    {
        // A null delegate from this constructor is tolerated: ExecuteAction then does nothing and
        // the run is still logged as a success.
        _executeAction = executeAction;
    }

    #region Overrides of ActionCommandBase

    /// <summary>
    /// Uses the <see cref="LoggingActionCommand._executeAction" /> to determine what to execute.
    /// </summary>
    /// <param name="parameter">Data are used by command. If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
    protected override void ExecuteAction(object parameter) => _executeAction?.Invoke(parameter);

    #endregion
}
