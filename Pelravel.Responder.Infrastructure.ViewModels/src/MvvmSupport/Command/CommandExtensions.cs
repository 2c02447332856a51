/*
 * Null-tolerant helpers for any ICommand: TryExecute runs a command only when it exists and
 * accepts the parameter, and TryRaiseCanExecuteChange raises the change event only for this
 * library's commands, doing nothing for other ICommand types.
 */
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

public static class CommandExtensions
{
    public static void TryExecute(this ICommand command, object parameter = default)
    {
        if (command != null && command.CanExecute(parameter))
        {
            command.Execute(parameter);
        }
    }

    public static void TryRaiseCanExecuteChange (this ICommand command)
    {
        if(command is ActionCommandBase actionCommandBase)
        {
            actionCommandBase.RaiseCanExecuteChanged();
        }
    }
}
