/*
 * Runs an asynchronous delegate as a fire-and-forget command; the command parameter is passed down
 * to ExecuteAsync but never reaches the delegate.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

/// <summary>
/// An ICommand that takes in a delegate to execute.
/// </summary>
public class AsyncActionCommand : ActionCommandBase
{
    private readonly Func<Task> _executeTaskCreator;

    /// <summary>
    /// Initializes a new instance of the <see cref="AsyncActionCommand" /> class.
    /// </summary>
    /// <param name="executeTaskCreator">The delegate to execute.</param>
    public AsyncActionCommand(Func<Task> executeTaskCreator)
        : this(executeTaskCreator, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AsyncActionCommand" /> class.
    /// </summary>
    /// <param name="executeTaskCreator">The delegate to execute.</param>
    /// <param name="canExecuteFunc">A function to check if the command CanExecute.</param>
    public AsyncActionCommand(Func<Task> executeTaskCreator, Func<bool> canExecuteFunc) : base(canExecuteFunc)
    {
        _executeTaskCreator = executeTaskCreator;
    }

    #region Overrides of ActionCommandBase

    public override void Execute(object parameter)
    {
        // The task is discarded, so Execute returns at the delegate's first incomplete await, and
        // an exception from the delegate stays in that task instead of reaching the caller.
        _ = ExecuteAsync(parameter);
    }

    protected async Task ExecuteAsync(object parameter)
    {
        await _executeTaskCreator();
    }

    #endregion
}
