/*
 * Drives the dismissable dialog in which the user signs in to the state records link. While the
 * dialog exists, search notifications for the link are turned off; Destroy turns them back on.
 * OnShown subscribes to the service's status events and applies the current status at once.
 * Submitting hands the form's DTO to the service without waiting. Each status change is then
 * replayed on the UI thread to set the busy indicator, show or hide the error, and close the
 * dialog on success.
 */
using System;
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Extensions;
using Pelravel.Responder.App.ViewModels.Search.Messages;
using Pelravel.Responder.App.ViewModels.Search.Navigation;
using Pelravel.Responder.App.ViewModels.Search.Notifications;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.PackageInfos;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.GatewayClients.Generated;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput
{
    public class StateLinkAuthenticationDialogViewModel :
        BaseSimpleFormDialogViewModel<StateLinkAuthenticationFormViewModel,
            IStateLinkAuthenticationForm>
    {
        private readonly IStateLinkAuthenticationService _stateLinkAuthenticationService;

        public StateLinkAuthenticationDialogViewModel(
            ILogger<StateLinkAuthenticationDialogViewModel> logger,
            IUiContext uiContext,
            IStateLinkAuthenticationService stateLinkAuthenticationService,
            ISpecService specService)
            : base(logger, uiContext)
        {
            _stateLinkAuthenticationService = stateLinkAuthenticationService;

            Title = GenerateTitle(specService);
            // Notifications stay off for as long as the dialog exists; Destroy publishes the
            // message again with true.
            UpdateStateLinkNotifications(false);
        }
        public override DialogType DialogType => DialogType.AutoHeight;

        public override string SubmitButtonLabel => Infrastructure.ViewModels.Properties.Resources.Infrastructure_SignIn;

        protected override UserAction SubmitAction => UserAction.StateLinkSignIn;

        protected override StateLinkAuthenticationFormViewModel CreateSimpleForm(
            IStateLinkAuthenticationForm form)
        {
            return _uiContext.ParameterizedViewModelFactory.CreateViewModel<StateLinkAuthenticationFormViewModel, IStateLinkAuthenticationForm>(form);
        }

        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);

            _stateLinkAuthenticationService.StatusUpdated += StateLinkAuthenticationServiceOnStatusUpdated;
            // With onInit true, an Authenticated or Error left over from an earlier attempt neither
            // closes the dialog nor shows the error; only live updates do that.
            UpdateState(onInit: true);
        }

        protected override void OnSubmit()
        {
            HasSubmitted = true;
            var request = Form.ToDto();
            // The returned task is not awaited. The outcome comes back only through StatusUpdated,
            // which drives the busy indicator and closing.
            _stateLinkAuthenticationService.SubmitAuthenticationRequestAsync(request);
        }

        private void StateLinkAuthenticationServiceOnStatusUpdated(object sender, StateLinkAuthenticationStatus e)
        {
            // The event may be raised off the UI thread, so the update is dispatched there. The
            // event argument is ignored and the service's current status is read again.
            _uiContext.DispatchService.InvokeAsync(() => UpdateState(false));
        }

        /// <summary>
        /// NotAuthenticated and Authenticated clear the busy state and the error, and Authenticated
        /// closes the dialog outside init. InProgress shows the busy message. Error stops the busy
        /// state and shows the error only on a live update, so an old failure is not shown when the
        /// dialog opens.
        /// </summary>
        private void UpdateState(bool onInit = false)
        {
            switch(_stateLinkAuthenticationService.AuthenticationStatus)
            {
                case StateLinkAuthenticationStatus.NotAuthenticated:
                    BusyIndicator.ResetIsBusy();
                    SimpleForm.HideError();
                    break;
                case StateLinkAuthenticationStatus.InProgress:
                    BusyIndicator.SetIsBusy(Resources.Search_StateLinkAuthenticating);
                    SimpleForm.HideError();
                    break;
                case StateLinkAuthenticationStatus.Authenticated:
                    BusyIndicator.ResetIsBusy();
                    SimpleForm.HideError();
                    if (!onInit)
                        Close();
                    break;
                case StateLinkAuthenticationStatus.Error:
                    BusyIndicator.ResetIsBusy();
                    if (!onInit)
                        SimpleForm.ShowError();
                    break;
                default:
                    // Any status value outside the four handled ones throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static string GenerateTitle(ISpecService specService)
        {
            // When StateAbr returns null, a resource fallback string takes the place of the state
            // abbreviation.
            var state = specService.AvailableSpec.PackageInfo.StateAbr() ?? Resources.Search_StateLinkStateFallback;
            // The state text fills the first placeholder of the title resource.
            return string.Format(Resources.Search_StateLinkTitle, state);
        }

        private void UpdateStateLinkNotifications(bool enableNotifications)
        {
            _uiContext.Messenger.Publish(new SearchNotifierConfigMessage
            {
                EnableStateLinkNotifications = enableNotifications
            });
        }

        public override void Destroy()
        {
            base.Destroy();

            // Detaches from the service, whose lifetime can exceed the dialog's, so a later status
            // change cannot reach this dialog after it is destroyed.
            _stateLinkAuthenticationService.StatusUpdated -= StateLinkAuthenticationServiceOnStatusUpdated;

            UpdateStateLinkNotifications(true);
        }
    }
}
