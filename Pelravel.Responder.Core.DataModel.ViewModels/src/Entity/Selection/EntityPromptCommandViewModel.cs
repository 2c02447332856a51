/*
 * Pairs a prompt action's label and command with a busy flag. Flipping IsBusy makes the current
 * command re-query whether it can run, so bound controls follow the busy state.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity.Selection;

public class EntityPromptCommandViewModel : BaseLoggingViewModel
{
    private string? _label;
    private ActionCommandBase? _command;
    private bool _isBusy;

    public EntityPromptCommandViewModel(ILogger<EntityPromptCommandViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
    {
    }

    public string? Label
    {
        get => _label;
        set => SetProperty(ref _label, value);
    }

    public ActionCommandBase? Command
    {
        get => _command;
        set => SetProperty(ref _command, value);
    }

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            if (SetProperty(ref _isBusy, value))
            {
                OnIsBusyChanged();
            }
        }
    }

    /// <summary>
    /// Overrides should call this base method to keep the command refresh. It does nothing while
    /// Command is null.
    /// </summary>
    protected virtual void OnIsBusyChanged()
    {
        _command?.RaiseCanExecuteChanged();
    }
}
