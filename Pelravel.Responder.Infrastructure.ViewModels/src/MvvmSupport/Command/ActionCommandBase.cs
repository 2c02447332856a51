/*
 * Base for the command classes: it stores a can-execute predicate, answers CanExecute from it and
 * leaves Execute to subclasses. Nothing raises CanExecuteChanged by itself; owners call
 * RaiseCanExecuteChanged whenever the predicate's inputs change so bound controls query CanExecute
 * again.
 */
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

public abstract class ActionCommandBase : ICommand
{
    /// <summary>
    /// The Func&lt;bool&gt; constructor always stores a wrapping lambda here, so only the predicate
    /// constructor can leave this null.
    /// </summary>
    private readonly Predicate<object> _canExecutePredicate;

    /// <summary>
    /// Creates a new command.
    /// </summary>
    protected ActionCommandBase(Func<bool> canExecuteFunc)
        : this(p => canExecuteFunc == null || canExecuteFunc())
    {
    }

    /// <summary>
    /// A null predicate is allowed here; CanExecute then returns true for every parameter.
    /// </summary>
    protected ActionCommandBase(Predicate<object> canExecutePredicate) => _canExecutePredicate = canExecutePredicate;

    #region Implementation of ICommand

    /// <summary>
    /// Occures when the execute and the can execute of a command changed.
    /// </summary>
    public event EventHandler CanExecuteChanged;

    /// <summary>
    /// Uses the <see cref="ActionCommandBase._canExecutePredicate" /> to determine if this command can execute.
    /// </summary>
    /// <param name="parameter">Data are used by command. If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
    public bool CanExecute(object parameter) => _canExecutePredicate?.Invoke(parameter) ?? true;

    /// <summary>
    /// Defines the method to be called when the command is invoked.
    /// </summary>
    /// <param name="parameter">Data are used by command. If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
    public abstract void Execute(object parameter);

    #endregion

    /// <summary>
    /// This Method updates the canExecute state of this Command.
    /// </summary>
    public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}
