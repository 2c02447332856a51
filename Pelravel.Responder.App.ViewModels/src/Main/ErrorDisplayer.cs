/*
 * Shows exception reports to the user as modal error messages. DisplayException is shaped as an
 * event handler and marshals the dialog onto the UI dispatcher. It shows the full exception text
 * with a single OK button.
 */
namespace Pelravel.Responder.App.ViewModels.Main
{
    using Pelravel.Responder.App.Services.UI;
    using Pelravel.Responder.App.ViewModels.Properties;
    using Pelravel.Responder.Infrastructure.ViewModels.Error;
    using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
    using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
    using Pelravel.Responder.Infrastructure.ViewModels.Threading;
    using System.Collections.Generic;
    
    public class ErrorDisplayer : IErrorDisplayer
    {
        private readonly IDialogService _dialogService;
        private readonly IUiDispatchService _uiDispatchService;

        public ErrorDisplayer(IDialogService dialogService, IUiDispatchService uiDispatchService)
        {
            _dialogService = dialogService;
            _uiDispatchService = uiDispatchService;
        }

        /// <summary>
        /// Declared async void because it matches an event-handler signature, so callers cannot
        /// await it.
        /// </summary>
        public async void DisplayException(object sender, DisplayExceptionEventArgs args)
        {
            await _uiDispatchService.InvokeAsync(() =>
            {
                var title = Resources.App_ExceptionTitle;
                // ToString gives the type, message, inner exceptions and stack trace, not just
                // Message.
                var message = args.Ex.ToString();
                var btns = new List<MessageDialogButton>() { MessageDialogButton.DefaultButton(Resources.App_OkBtn) };

                this._dialogService.ShowMessage(title, message, btns, MessageDialogIcon.Error);
            });
        }
    }
}
