/*
 * Wraps a synchronous delegate as a command that runs it with the command parameter. Every
 * constructor leads to the last one, which gives the base a predicate that treats a missing
 * can-execute check as always executable. The parameterless overloads adapt their delegates with
 * lambdas that ignore the parameter, so one stored delegate shape serves all constructors.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

/// <summary>
/// An ICommand that takes in a delegate to execute.
/// </summary>
public class ActionCommand : ActionCommandBase
{
    /// <summary>
    /// Always holds a delegate that takes the parameter; for the parameterless overloads it is a
    /// lambda that discards it, so Execute behaves the same whichever constructor was used.
    /// </summary>
    private readonly Action<object> _executeAction;

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionCommand" /> class.
    /// </summary>
    /// <param name="executeAction">The delegate to execute.</param>
    public ActionCommand(Action executeAction)
        : this(_ => executeAction())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionCommand" /> class.
    /// </summary>
    /// <param name="executeAction">The delegate to execute.</param>
    /// <param name="canExecuteFunc">A function to check if the command CanExecute.</param>
    public ActionCommand(Action executeAction, Func<bool> canExecuteFunc)
        : this(_ => executeAction(), _ => canExecuteFunc())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionCommand" /> class.
    /// </summary>
    /// <param name="executeAction">The delegate to execute.</param>
    public ActionCommand(Action<object> executeAction)
        : this(executeAction, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionCommand" /> class.
    /// </summary>
    /// <param name="executeAction">The delegate to execute.</param>
    /// <param name="canExecutePredicate">A function to check if the command CanExecute.</param>
    public ActionCommand(Action<object> executeAction, Predicate<object> canExecutePredicate)
        : base(p => canExecutePredicate == null || canExecutePredicate(p))
    {
        // The base receives a non-null lambda even when canExecutePredicate is null, and that
        // lambda returns true for any parameter, so CanExecute stays true unless a predicate was
        // given.
        _executeAction = executeAction ?? throw new ArgumentNullException("execute");
    }

    #region Overrides of ActionCommandBase

    /// <summary>
    /// Uses the <see cref="ActionCommand._executeAction" /> to determine what to execute.
    /// </summary>
    /// <param name="parameter">Data are used by command. If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
    public override void Execute(object parameter) => _executeAction(parameter);

    #endregion
}
