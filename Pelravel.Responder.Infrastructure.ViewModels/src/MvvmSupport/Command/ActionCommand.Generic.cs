/*
 * Typed variant of the delegate command: CanExecute and Execute cast the object parameter to T
 * before calling the supplied delegates, and a null can-execute function means the command is
 * always executable.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

/// <summary>
/// An <see cref="ICommand" /> that takes in a delegate to execute.
/// </summary>
/// <typeparam name="T">The type of the argument passed into the command.</typeparam>
public class ActionCommand<T> : ActionCommandBase
{
    private readonly Action<T> _executeAction;

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionCommand{T}" /> class.
    /// </summary>
    /// <param name="executeAction">The delegate to execute.</param>
    public ActionCommand(Action<T> executeAction)
        : this(executeAction, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionCommand{T}" /> class.
    /// </summary>
    /// <param name="executeAction">The delegate to execute.</param>
    /// <param name="canExecuteFunc">A function to check if the command CanExecute.</param>
    public ActionCommand(Action<T> executeAction, Func<T, bool> canExecuteFunc)
        : base(x => canExecuteFunc == null || canExecuteFunc(x == null ? default : (T)x))
    {
        // CanExecute maps a null parameter to default(T), so for T = int a null parameter reaches
        // the check as 0; Execute casts directly, so its parameter must be a T, and for a
        // value-type T a null parameter fails when unboxed.
        _executeAction = executeAction ?? throw new ArgumentNullException("execute");
    }

    #region Overrides of ActionCommandBase

    /// <summary>
    /// Uses the <see cref="ActionCommand{T}._executeAction" /> to determine what to execute.
    /// </summary>
    /// <param name="parameter">Data are used by command. If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
    public override void Execute(object parameter) => _executeAction((T)parameter);

    #endregion
}
