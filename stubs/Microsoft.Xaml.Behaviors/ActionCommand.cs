/*
 * Stand-in for Microsoft.Xaml.Behaviors (WPF behaviours): the command that runs an action. It can
 * always execute.
 */
using System.Windows.Input;

namespace Microsoft.Xaml.Behaviors.Core;

public sealed class ActionCommand : ICommand
{
    private readonly Action _action;

    public ActionCommand(Action action)
    {
        _action = action;
    }

    public event EventHandler? CanExecuteChanged
    {
        add { }
        remove { }
    }

    public bool CanExecute(object? parameter) => true;

    public void Execute(object? parameter) => _action();
}
