/*
 * Runs a command only if it is non-null and its CanExecute accepts the parameter; otherwise does
 * nothing.
 */
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command
{
    public static class CommandExtensions
    {
        public static void TryExecute(this ICommand command, object parameter = null)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
