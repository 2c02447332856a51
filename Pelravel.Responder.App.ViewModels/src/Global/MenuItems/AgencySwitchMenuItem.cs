/*
 * Builds a menu entry with one checkable sub-item per available agency. The list is rebuilt on
 * Activate and again whenever the agencies service raises AgenciesUpdated. Clicking an unchecked
 * sub-item opens the sign-out dialog, and the dialog's end operation starts ChangeAgencyAsync
 * without awaiting it. A successful change shows a success toast. A failed change, or an exception
 * while the user is still logged in, resets every sub-item's check mark to the identity's current
 * agency and shows an error toast. Activate and Deactivate must be paired so the event
 * subscription and the sub-items are released.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Global;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Permissions;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Linq;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems
{
    public class AgencySwitchMenuItem : MainMenuItemViewModel
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IAvailableAgenciesService _availableAgenciesService;
        private readonly IIdentitySource _identitySource;
        private readonly ILoginViewModelNavigationManager _loginViewModelNavigationManager;
        private readonly ILoginManager _loginManager;

        public AgencySwitchMenuItem(ILogger<AgencySwitchMenuItem> logger, ILoggerFactory loggerFactory, IAvailableAgenciesService availableAgenciesService,IIdentitySource identitySource, ILoginManager loginManager, ILoginViewModelNavigationManager loginViewModelNavigationManager,
            IUiContext uiContext)
            : base(logger, uiContext, new AgencySwitchLabelViewModel())
        {
            _loggerFactory = loggerFactory;
            _availableAgenciesService = availableAgenciesService;
            _identitySource = identitySource;
            _loginManager = loginManager;
            _loginViewModelNavigationManager = loginViewModelNavigationManager;
        }

        public override string AutomationId => "MainMenuSwitchAgency";

        public override void Activate()
        {
            // Clearing first unsubscribes the handler and destroys the old sub-items. Repeated
            // Activate calls, including those triggered by AgenciesUpdated, therefore never
            // subscribe twice or leave old children alive.
            Deactivate();

            _availableAgenciesService.AgenciesUpdated += AvailableAgenciesOnAgenciesUpdated;

            // ToNonNull turns a null agency list into an empty one. This Select overload passes
            // each agency's position, so the first agency gets menu index 0, the next 1, and so
            // on.
            Children = _availableAgenciesService.AvailableAgencies
                .ToNonNull()
                .Select(ToSubMenuItem)
                .OfType<MenuItemViewModel>().ToList();

            if (Label is AgencySwitchLabelViewModel agencySwitchLabelViewModel)
            {
                agencySwitchLabelViewModel.CurrentAgency = _availableAgenciesService.CurrentAgencyName;
            }

            // With fewer than two agencies there is nothing to switch to. Two agencies make the
            // entry enabled and visible; one or zero make it disabled and hidden. A null Children
            // compares as false.
            IsEnabled = Children?.Count > 1;

            // IsVisible is computed from Children rather than stored, so bindings only see the new
            // value through this explicit notification.
            RaisePropertyChanged(nameof(IsVisible));
        }

        public override void Deactivate()
        {
            base.Deactivate();

            _availableAgenciesService.AgenciesUpdated -= AvailableAgenciesOnAgenciesUpdated;

            Children.ToNonNull().ForEach(DestroyChild);
        }
        
        public override bool IsVisible => Children?.Count > 1;

        public override void ExecuteCommand()
        {
        }

        /// <summary>
        /// Only the sub-item whose id equals the signed-in user's agency id starts checked. The
        /// command scope adds the target agency id as a "newAgency" logging property.
        /// </summary>
        private AgencySwitchSubMenuItem ToSubMenuItem(IAgency agency, int index)
        {
            var logger = _loggerFactory.CreateLogger<AgencySwitchSubMenuItem>();
            var isSignedInToAgency = _identitySource.User.Agency == agency.Id;

            AgencySwitchSubMenuItem menuItem = new AgencySwitchSubMenuItem(logger, _uiContext, agency.Name, agency.Id, null, null, index, null, true, isSignedInToAgency);

            menuItem.Command = CreateCommand(UserAction.SwitchAgency, x => AgencyClicked(menuItem)).WithAdditionalScopes(s => s.AddProperty("newAgency", menuItem.AgencyId));

            return menuItem;
        }

        private void AgencyClicked(AgencySwitchSubMenuItem menuItem)
        {
            // Clicking the agency the user is already in, which is the checked one, does nothing.
            if (menuItem.IsChecked) return;

            // The agency change runs only through EndOperation, so it starts after the dialog's
            // sign-out flow rather than right after the click.
            SignOutDialogOptions signOutDialogOptions = new SignOutDialogOptions
            {
                Title = Services.Global.Properties.Resources.App_ChangeAgencyAndSignOutTitle,
                ButtonLabel = Services.Global.Properties.Resources.App_ChangeAgencyAndSignOutTitle,
                SigningOutLabel = Services.Global.Properties.Resources.App_ChangingAgencyProgressLabel,
                SkipInProgressItemsLabel = Services.Global.Properties.Resources.App_ChangeAgencySkipInProgressItems,

                EndOperation = () => FireAndForgetChangeAgency(menuItem)
            };

            _uiContext.ShowSignOutDialog(signOutDialogOptions);
        }

        private void FireAndForgetChangeAgency(AgencySwitchSubMenuItem chosenItem)
        {
            // The task is not awaited. ChangeAgencyAsync catches every exception itself and logs
            // it.
            ChangeAgencyAsync(chosenItem);
        }
        internal async Task ChangeAgencyAsync(AgencySwitchSubMenuItem chosenItem)
        {
            // Sub-items are built with the agency name as their label, so this is normally that
            // name. The as-cast yields null for a label that is not a string.
            string agencyLabel = chosenItem.Label as string;

            try
            {
                LoginResult loginResult = await _loginViewModelNavigationManager.ChangeAgencyAsync(chosenItem.AgencyId);

                // Any error value other than None is treated as a failed change.
                if (loginResult.Error == LoginErrorType.None)
                {
                    _uiContext.ToastNotificationService.ShowSuccess(agencyLabel, new ToastConfig { AutoDismissPeriod = TimeSpan.FromSeconds(3) });
                }
                else
                {
                    ResetItemsAndNotifyFailure(agencyLabel);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Caught exception changing agency");

                // After an exception, the check reset and the error toast happen only if the user
                // is still logged in. If the session has already ended, the failure is only
                // logged.
                if (_loginManager.State.IsLoggedIn())
                {
                    ResetItemsAndNotifyFailure(agencyLabel);
                }
            }
        }

        private void ResetItemsAndNotifyFailure(string agencyLabel)
        {
            ResetCheckedItems();

            NotifyAgencyChangeFailure(agencyLabel);
        }

        private void ResetCheckedItems()
        {
            // Each check mark is restored to match the identity's agency without raising a change
            // notification. For example, after a failed switch from A to B, A ends up checked and
            // B unchecked again.
            Children.OfType<AgencySwitchSubMenuItem>().ForEach(x => x.SetIsCheckedWithoutRaise(IsCurrentAgency(x)));
        }

        private void NotifyAgencyChangeFailure(string agencyName)
        {
            _uiContext.ToastNotificationService.ShowError(string.Format(Pelravel.Responder.App.ViewModels.Global.Properties.Resources.App_SwitchAgencyFailure, agencyName), new ToastConfig { AutoDismissPeriod = TimeSpan.FromSeconds(3) });
        }

        private bool IsCurrentAgency(AgencySwitchSubMenuItem option)
        {
            return IsCurrentAgency(option.AgencyId);
        }

        private bool IsCurrentAgency(string agencyId)
        {
            // object.Equals tolerates a null user. A missing user never matches a real agency id.
            return Equals(_identitySource.User?.Agency, agencyId);
        }

        private void AvailableAgenciesOnAgenciesUpdated(object sender, EventArgs e)
        {
            // Activate is posted to the UI dispatcher instead of running inside the event handler.
            _uiContext.DispatchService.InvokeAsync(Activate);
        }

        private void DestroyChild(MenuItemViewModel child)
        {
            child.Destroy();
        }
    }
}
