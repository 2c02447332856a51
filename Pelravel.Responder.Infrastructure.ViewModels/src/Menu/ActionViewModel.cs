/*
 * Pairs a label with a command for a bindable action. It exposes the command as a plain ICommand
 * but keeps the concrete type, so RaiseCanExecuteChanged can reach it; a null command is
 * tolerated.
 */
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu;

public class ActionViewModel : BaseViewModel
{
    private readonly ActionCommandBase _command;

    public ActionViewModel(string label, ActionCommandBase command)
    {
        Label = label;
        _command = command;
    }

    public string Label { get; }

    public ICommand Command => _command;

    /// <summary>
    /// This Method updates the canExecute state of this Command.
    /// </summary>
    public void RaiseCanExecuteChanged()
    {
        _command?.RaiseCanExecuteChanged();
    }
}
