/*
 * Async form of the logging command: it opens the user-action scope, logs the start, awaits the
 * delegate, then runs the success or error steps and finally the finally hook.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

public class AsyncLoggingActionCommand : LoggingActionCommandBase
{
    private readonly Func<Task> _executeTaskCreator;

    public AsyncLoggingActionCommand(ILogger logger, UserAction userAction, Func<Task> executeTaskCreator, Func<bool> canExecuteFunc = null)
        : base(logger, userAction, canExecuteFunc)
    {
        _executeTaskCreator = executeTaskCreator;
    }

    public override void Execute(object parameter)
    {
        _ = ExecuteAsync();
    }

    private async Task ExecuteAsync()
    {
        // The scope is disposed only after the await and Finally have run, so it spans the whole
        // asynchronous run; exceptions are logged and handled, not rethrown.
        using var _ = ConfigureScopes();

        ExecuteStart();

        try
        {
            await _executeTaskCreator();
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
