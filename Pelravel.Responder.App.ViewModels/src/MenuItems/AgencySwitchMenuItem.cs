/*
 * Top-level menu item that lists the available agencies as checkable sub-items and lets the user
 * move to another agency. Activate rebuilds the sub-items from the agencies service, checks the
 * one matching the signed-in user's agency, and enables and shows the menu only when there are at
 * least two. Clicking an unchecked agency opens a sign-out dialog, and the dialog's end operation
 * starts the agency change without awaiting it. On a failed change the check marks are recomputed
 * from the user's agency and an error toast is shown. Each agencies-updated event dispatches
 * Activate again, and Deactivate unsubscribes and destroys the sub-items.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Permissions;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Pelravel.Responder.App.ViewModels.Properties;

namespace Pelravel.Responder.App.ViewModels.MenuItems
{
    public class AgencySwitchMenuItem : MainMenuItemViewModel
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IAvailableAgenciesService _availableAgenciesService;
        private readonly IIdentitySource _identitySource;
        private readonly ILoginManager _loginManager;
        private readonly IUiContext _uiContext;
        private readonly ILoginViewModelNavigationManager _loginViewModelNavigationManager;

        /// <summary>
        /// The label is created here as an AgencySwitchLabelViewModel so that Activate can later
        /// reach it through Label and set its CurrentAgency.
        /// </summary>
        public AgencySwitchMenuItem(ILogger<AgencySwitchMenuItem> logger,
            ILoggerFactory loggerFactory,
            IAvailableAgenciesService availableAgenciesService,
            IIdentitySource identitySource,
            ILoginManager loginManager,
            ILoginViewModelNavigationManager loginViewModelNavigationManager,
            IUiContext uiContext)
            : base(logger, new AgencySwitchLabelViewModel(), 99)
        {
            _loggerFactory = loggerFactory;
            _availableAgenciesService = availableAgenciesService;
            _identitySource = identitySource;
            _loginManager = loginManager;
            _uiContext = uiContext;
            _loginViewModelNavigationManager = loginViewModelNavigationManager;
        }

        public override void Activate()
        {
            // Deactivate runs first so that repeated activations, including those triggered by
            // AgenciesUpdated, leave one handler subscribed and destroy the previous sub-items
            // before Children is replaced.
            Deactivate();
            _availableAgenciesService.AgenciesUpdated += AvailableAgenciesOnAgenciesUpdated;
            // This Select overload passes each agency's position, so the third agency gets index 2
            // on its sub-item.
            Children = _availableAgenciesService.AvailableAgencies.ToNonNull<IAgency>()
                .Select(ToSubMenuItem)
                .OfType<MenuItemViewModel>()
                .ToList();

            // Label is checked by type before use, so CurrentAgency is only written while Label
            // still holds the label view model.
            if (Label is AgencySwitchLabelViewModel item)
            {
                item.CurrentAgency = _availableAgenciesService.CurrentAgencyName;
            }

            // A null Children makes the lifted comparison false, so zero, one or no agencies all
            // leave the item disabled; two or more enable it.
            IsEnabled = Children?.Count > 1;
            // IsVisible is computed from Children and has no setter, so its change is announced
            // here after Children is rebuilt.
            RaisePropertyChanged(nameof(IsVisible));
        }

        public override void Deactivate()
        {
            base.Deactivate();
            // Removing a handler that was never added has no effect, so the call from Activate
            // also works before the first subscription.
            _availableAgenciesService.AgenciesUpdated -= AvailableAgenciesOnAgenciesUpdated;
            Children.ToNonNull().ForEach(DestroyChild);
        }

        public override bool IsVisible => Children?.Count > 1;

        /// <summary>
        /// The parent item runs nothing itself; each agency sub-item carries its own command.
        /// </summary>
        public override void ExecuteCommand()
        {
        }

        private AgencySwitchSubMenuItem ToSubMenuItem(IAgency agency, int index)
        {
            var logger = _loggerFactory.CreateLogger<AgencySwitchSubMenuItem>();
            // The sub-item starts checked when its agency id equals the signed-in user's agency.
            var isCurrentAgency = _identitySource.User.Agency == agency.Id;
            var menuItem = new AgencySwitchSubMenuItem(logger, agency.Name, agency.Id, index: index,
                isCheckable: true, isChecked: isCurrentAgency);

            // The command is attached after construction because the lambda needs the created
            // instance to know which agency was clicked.
            menuItem.Command = new ActionCommand(_ => { AgencyClicked(menuItem); });

            return menuItem;
        }

        private void AgencyClicked(AgencySwitchSubMenuItem menuItem)
        {
            // Clicking the agency that is already checked opens no dialog.
            if (menuItem.IsChecked)
            {
                return;
            }

            // The change itself is deferred to EndOperation, so nothing happens unless the dialog
            // calls it.
            var dialogOptions = new SignOutDialogOptions
            {
                Title = Resources.App_SignOutChangeAgencyTitle,
                ButtonLabel = Resources.App_SignOutChangeAgencyTitle,
                SigningOutLabel = Resources.App_SignOutChangingAgency,
                SkipSigningOutLabel = Resources.App_SignOutChangeAgencySkip,
                EndOperation = () => { FireAndForgetChangeAgency(menuItem); }
            };
            _uiContext.DialogService.ShowSignOutDialog(dialogOptions);
        }

        private void FireAndForgetChangeAgency(AgencySwitchSubMenuItem chosenItem)
        {
            // The task is discarded; failures inside the awaited change are caught and logged by
            // ChangeAgencyAsync itself.
            _ = ChangeAgencyAsync(chosenItem);
        }

        internal async Task ChangeAgencyAsync(AgencySwitchSubMenuItem chosenItem)
        {
            // A label that is not a string gives null here, and string.Format then inserts an
            // empty string into the failure message.
            var agencyLabel = chosenItem.Label as string;
            try
            {
                var result = await _loginViewModelNavigationManager.ChangeAgencyAsync(chosenItem.AgencyId);
                // Any error value other than None counts as a failure; success shows a toast
                // naming the agency for three seconds.
                if (result.Error != LoginErrorType.None)
                {
                    ResetItemsAndNotifyFailure(agencyLabel);
                }
                else
                {
                    _uiContext.ToastNotificationService.ShowSuccess(agencyLabel,
                        new ToastConfig { AutoDismissPeriod = TimeSpan.FromSeconds(3) });
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Caught exception changing agency");
                // After an exception the menu is only reset and the failure shown while the login
                // state still reports a signed-in user.
                if (_loginManager.State.IsLoggedIn())
                {
                    ResetItemsAndNotifyFailure(agencyLabel);
                }
            }
        }

        private void ResetItemsAndNotifyFailure(string? agencyLabel)
        {
            ResetCheckedItems();
            NotifyAgencyChangeFailure(agencyLabel);
        }

        private void ResetCheckedItems()
        {
            // Recomputes every sub-item's check mark from the user's agency, so after a failure
            // only the agency still in effect stays checked.
            Children.OfType<AgencySwitchSubMenuItem>()
                .ForEach(x => x.SetIsCheckedWithoutRaise(IsCurrentAgency(x)));
        }

        private void NotifyAgencyChangeFailure(string? agencyName)
        {
            _uiContext.ToastNotificationService.ShowError(
                string.Format(Resources.App_SwitchAgencyFailure, agencyName),
                new ToastConfig { AutoDismissPeriod = TimeSpan.FromSeconds(3) });
        }

        private bool IsCurrentAgency(AgencySwitchSubMenuItem option)
        {
            return IsCurrentAgency(option.AgencyId);
        }

        private bool IsCurrentAgency(string agencyId)
        {
            // Static Equals also accepts a null User or Agency: with no user the result is false
            // for every id.
            return Equals(_identitySource.User?.Agency, agencyId);
        }

        private void AvailableAgenciesOnAgenciesUpdated(object? sender, EventArgs e)
        {
            // The rebuild is queued on the dispatch service instead of running on the thread that
            // raised the event.
            _uiContext.DispatchService.InvokeAsync(Activate);
        }

        private void DestroyChild(MenuItemViewModel child)
        {
            child.Destroy();
        }
    }
}
