/*
 * Shared run sequence for the logging commands: open a user-action scope, log the start and run
 * the action. On success it logs the completion and runs the success hook; on failure it logs the
 * exception and runs the error hooks. The finally hook always runs last. The hooks are set through
 * the extension methods, and each holds at most one delegate.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Disposable;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

public abstract class LoggingActionCommandBase : ActionCommandBase
{
    private readonly UserAction _userAction;
    private readonly ILogger _logger;
    internal Action<ILogScope> ConfigureScopeAction { get; set; }
    internal Action PostSuccessAction { get; set; }
    internal Action PostErrorAction { get; set; }
    internal Action ErrorHandlingAction { get; set; }
    internal Action FinallyAction { get; set; }

    protected LoggingActionCommandBase(ILogger logger, UserAction userAction, Func<bool> canExecuteFunc) : base(canExecuteFunc)
    {
        _logger = logger;
        _userAction = userAction;
    }

    protected LoggingActionCommandBase(ILogger logger, UserAction userAction, Predicate<object> canExecutePredicate) : base(canExecutePredicate)
    {
        _logger = logger;
        _userAction = userAction;
    }

    /// <summary>
    /// With no logger a do-nothing disposable is returned, so callers can always dispose the
    /// result; the hooks still run without any logging.
    /// </summary>
    protected IDisposable ConfigureScopes()
    {
        return _logger is null
            ? new NoOpDisposable()
            : _logger.BeginUserActionScope(_userAction, ConfigureScopeAction);
    }

    protected void ExecuteStart()
    {
        _logger?.LogStartUserAction("User action {userAction} started", _userAction);
    }

    protected void ExecuteSuccess()
    {
        _logger?.LogEndUserActionSuccess("User action {userAction} completed", _userAction);
        PostSuccessAction?.Invoke();
    }

    /// <summary>
    /// Error handling runs before the post-error hook, so a toast shows before any follow-up. This
    /// runs inside the catch block, so an exception from either hook escapes Execute.
    /// </summary>
    protected void ExecuteError(Exception ex)
    {
        _logger?.LogEndUserActionFailure(ex, "User action {userAction} completed", _userAction);
        ErrorHandlingAction?.Invoke();
        PostErrorAction?.Invoke();
    }

    protected void Finally()
    {
        FinallyAction?.Invoke();
    }

    protected virtual void ExecuteAction(object parameter)
    {
    }

    public override void Execute(object parameter)
    {
        using var _ = ConfigureScopes();

        ExecuteStart();

        try
        {
            // ExecuteSuccess sits inside the try, so an exception from PostSuccessAction is logged
            // as a failure after the success entry and runs the error hooks as well.
            ExecuteAction(parameter);
            ExecuteSuccess();
        }
        catch (Exception ex)
        {
            ExecuteError(ex);
        }
        finally
        {
            Finally();
        }
    }
}
