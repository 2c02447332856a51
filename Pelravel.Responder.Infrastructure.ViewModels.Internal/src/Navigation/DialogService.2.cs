/*
 * Logs each dialog request and forwards it to a single DialogRegion, which this service creates in
 * its constructor and exposes as Region. ShowMessage packs the message fields into navigation
 * parameters and shows IMessageDialog, so message dialogs follow the same reuse-or-open rule as
 * any other dialog. Closing comes in two strengths: CloseAll closes every dialog regardless of
 * CanClose, while TryCloseAll closes only the dialogs that agree. Session end uses the forceful
 * one.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation
{
    public class DialogService : IDialogService, ISessionAware
    {
        private readonly ILogger<DialogService> _logger;
        private readonly DialogRegion _dialogRegion;

        public IDialogRegion Region => _dialogRegion;

        public DialogService(IServiceProvider services, ILogger<DialogService> logger)
        {
            _logger = logger;
            _dialogRegion = new DialogRegion(services);
        }

        public bool IsOpen<T>() where T : IDialog
        {
            _logger.LogInformation("Checking dialog open {dialogType}", typeof(T).Name);
            return _dialogRegion.IsOpen<T>();
        }

        public void Show<T>() where T : IDialog
        {
            _logger.LogInformation("Showing dialog {dialogType}", typeof(T).Name);
            _dialogRegion.Show<T>();
        }

        public void Show<T>(NavigationParameters navigationParameters) where T : IDialog
        {
            _logger.LogInformation("Showing dialog {dialogType}", typeof(T).Name);
            _dialogRegion.Show<T>(navigationParameters);
        }

        public void ShowMessage(string title, string content, IEnumerable<MessageDialogButton> buttons, MessageDialogIcon icon = MessageDialogIcon.Information, object tag = null)
        {
            // Each value goes under a fixed string key. An absent tag is stored as null, and the
            // icon defaults to Information.
            var param = new NavigationParameters
            {
                ["DialogTag"] = tag,
                ["MessageDialogTitle"] = title,
                ["MessageDialogContent"] = content,
                ["MessageDialogButtons"] = buttons,
                ["MessageDialogIcon"] = icon
            };

            Show<IMessageDialog>(param);
        }

        public void Close<T>(T vm) where T : IDialog
        {
            _logger.LogInformation("Closing dialog {dialogType}", typeof(T).Name);
            _dialogRegion.Close(vm);
        }

        public void Close<T>() where T : IDialog
        {
            _logger.LogInformation("Closing dialog {dialogType}", typeof(T).Name);
            _dialogRegion.Close<T>();
        }

        public void CloseAll()
        {
            _logger.LogInformation("Closing all dialogs");
            _dialogRegion.CloseAll();
        }

        public void TryCloseAll()
        {
            _logger.LogInformation("Try closing all dialogs");

            // The list is copied first because each close may remove the dialog from the region.
            // Close goes through TryCloseDialog, so a dialog whose CanClose returns false stays
            // open.
            _dialogRegion.OpenDialogs.ToList().ForEach(Close);
        }

        public void SessionEnding()
        {
            // Session end calls CloseAll, so dialogs cannot veto it through CanClose.
            CloseAll();
        }
    }
}
