/*
 * Turns exceptions reported by the error manager into an error dialog. The handler posts the work
 * to the UI dispatcher, so the dialog is always shown from there. Only the exception message is
 * passed, so the dialog falls back to its generic friendly text.
 */
using Pelravel.Responder.App.Services.Global.UI;
using Pelravel.Responder.Infrastructure.ViewModels.Error;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.App.ViewModels.Global.Main;

/// <summary>
/// Handles display of exception from the Error Manager
/// </summary>
public class ErrorDisplayer : IErrorDisplayer
{
    private readonly IDialogService _dialogService;
    private readonly IUiDispatchService _uiDispatchService;

    /// <inheritdoc />
    public ErrorDisplayer(IDialogService dialogService, IUiDispatchService uiDispatchService)
    {
        _dialogService = dialogService;
        _uiDispatchService = uiDispatchService;
    }

    /// <inheritdoc />
    public void DisplayException(object? sender, DisplayExceptionEventArgs args)
    {
        // The returned task is not awaited, so the handler returns before the dialog is shown.
        _uiDispatchService.InvokeAsync(() =>
        {
            // Only Ex.Message goes into the dialog, not the stack trace, so the message is all the
            // user sees and can copy.
            var navParams = new NavigationParameters { [ErrorDialogViewModel.ErrorMessageParameterName] = args.Ex.Message };
            _dialogService.Show<ErrorDialogViewModel>(navParams);
        });
    }
}
