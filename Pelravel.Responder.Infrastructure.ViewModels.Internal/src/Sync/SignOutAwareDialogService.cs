/*
 * Routes a sign-out request by comms state: when the session is not authenticated, a tagged
 * message dialog comes first, and its buttons lead back into the same internal sign-out call with
 * different SignOutDialogAction values. Both dialogs go through the UI context's dialog service.
 * The tag constants are what IsDialogOpen compares against the region's open dialogs. Callers
 * normally use ShowSignOutDialog, but ShowAuthenticateMessageDialog is public and keeps the same
 * open-dialog check when called directly.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Comms;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Sync
{
    public class SignOutAwareDialogService : ViewModelBase, ISignOutAwareDialogService
    {
        /// <summary>
        /// Tags are compared by value against every open dialog, so they need to stay distinct from
        /// any other dialog's tag.
        /// </summary>
        private const string SignOutDialogTag = "SignOutAwareDialogService_SignOutDialog";
        private const string AuthenticateDialogTag = "SignOutAwareDialogService_AuthenticateDialog";

        private readonly ILogger<SignOutAwareDialogService> _logger;
        private readonly IUiContext _context;
        private readonly ICommsStateViewModel _commsStateViewModel;

        public SignOutAwareDialogService(
            ILogger<SignOutAwareDialogService> logger,
            IUiContext context, 
            ICommsStateViewModel commsStateViewModel)
        {
            _logger = logger;
            _context = context;
            _commsStateViewModel = commsStateViewModel;
        }

        public void ShowSignOutDialog(SignOutDialogOptions options)
        {
            // On an expired session, the sign-out dialog opens only from the message dialog's Sign
            // in or skip button.
            if (_commsStateViewModel.NotAuthenticated)
            {
                ShowAuthenticateMessageDialog(options);
                return;
            }
            ShowSignOutDialogInternal(options);
        }

        /// <summary>
        /// The direct path passes the enum's default action, while the message buttons pass
        /// Authenticate or Skip; options, action and tag travel as navigation parameters under
        /// these string keys.
        /// </summary>
        private void ShowSignOutDialogInternal(SignOutDialogOptions options, SignOutDialogAction action = default)
        {
            var parameters = new NavigationParameters
            {
                ["Options"] = options,
                ["Action"] = action,
                ["DialogTag"] = SignOutDialogTag
            };
            _context.DialogService.Show<ISignOutDialog>(parameters);
        }

        public void ShowAuthenticateMessageDialog(SignOutDialogOptions options)
        {
            // If a dialog tagged AuthenticateDialogTag is still in the open list, the call returns
            // before logging or building buttons.
            if (IsDialogOpen(AuthenticateDialogTag))
            {
                return;
            }
            _logger.LogInformation("Showing authentication dialog for sign out");
            string title = Resources.Infrastructure_SignOutExpired;
            string message = Resources.Infrastructure_SignOutSessionExpiredMessage;
            IEnumerable<MessageDialogButton> buttons = GenerateAuthenticateDialogButtons(options);
            _context.DialogService.ShowMessage(title, message, buttons, MessageDialogIcon.None, AuthenticateDialogTag);
        }

        /// <summary>
        /// As an iterator, this runs only when ShowMessage enumerates the buttons, and every
        /// handler captures the same options instance.
        /// </summary>
        private IEnumerable<MessageDialogButton> GenerateAuthenticateDialogButtons(SignOutDialogOptions options)
        {
            yield return MessageDialogButton.DefaultButton(Resources.Infrastructure_SignIn, () => 
                ShowSignOutDialogInternal(options, SignOutDialogAction.Authenticate));
            // Both values are required, so a label with a null SkipOperation yields just Sign in
            // and Cancel.
            if (options.SkipLabel != null && options.SkipOperation != null)
            {
                yield return MessageDialogButton.ActionButton(options.SkipLabel, () => 
                    ShowSignOutDialogInternal(options, SignOutDialogAction.Skip));
            }

            yield return MessageDialogButton.CancelButton(Resources.Infrastructure_Cancel, CloseSignOut);
        }

        private void CloseSignOut()
        {
            _context.DialogService.Close<ISignOutDialog>();
        }

        private bool IsDialogOpen(string tag)
        {
            // The static Equals tolerates a null Tag, so untagged dialogs simply fail the match.
            return _context.DialogService.Region.OpenDialogs.Any(x => Equals(x.Tag, tag));
        }
    }
}
