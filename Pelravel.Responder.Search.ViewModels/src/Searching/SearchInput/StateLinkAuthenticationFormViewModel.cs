/*
 * Dialog form for authenticating with the state link service. Its field list is the form's
 * children, with a description row inserted first and a hidden error row appended last. Submitting
 * converts the form to a DTO and sends it to the authentication service. The service's status
 * events then drive the busy state, showing the error, and closing the dialog. State-link
 * notifications are switched off by a messenger message while the dialog exists; Destroy
 * unsubscribes and switches them back on.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.PackageInfos;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Search.Services;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Notifications;
using Pelravel.Responder.Search.ViewModels.Properties;
using System;
using System.Collections.Generic;
using Resources = Pelravel.Responder.Search.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchInput
{
    public class StateLinkAuthenticationFormViewModel : BaseSimpleFormViewModel<IStateLinkAuthenticationForm>
    {
        private readonly IStateLinkAuthenticationService _stateLinkAuthenticationService;
        private readonly StateLinkErrorFieldViewModel _errorField;

        public StateLinkAuthenticationFormViewModel(ILogger<StateLinkAuthenticationFormViewModel> logger,
            IStateLinkAuthenticationService stateLinkAuthenticationService, IFormViewModelContext formViewModelContext,
            ISpecService specService) : base(logger, formViewModelContext)
        {
            _stateLinkAuthenticationService = stateLinkAuthenticationService;
            // The title is filled with the spec's state abbreviation, or a fallback resource
            // string when there is none.
            Title = GenerateTitle(specService);
            // GenerateFields appends this same instance, and ShowError and HideError act on it.
            _errorField = new StateLinkErrorFieldViewModel(this, formViewModelContext);

            // Notifications stay off for the dialog's lifetime; Destroy re-enables them.
            UpdateStateLinkNotifications(false);
            _stateLinkAuthenticationService.StatusUpdated += StateLinkAuthenticationServiceOnStatusUpdated;
            // With onInit true, the current status only sets the busy state and hides the error. A
            // status that was already Authenticated or Failed does not close the dialog or show
            // the error on opening.
            UpdateState(true);
        }

        public override DialogType DialogType => DialogType.Standard;

        protected override IList<IBaseFieldViewModel> GenerateFields(IStateLinkAuthenticationForm form)
        {
            var fields = base.GenerateFields(form);
            var descriptionField = new StateLinkDescriptionFieldViewModel(this, Context);
            // The description goes first and the error row last, around the form's own fields.
            fields.Insert(0, descriptionField);
            fields.Add(_errorField);

            return fields;
        }

        protected override IEnumerable<IField> GetFormFields(IStateLinkAuthenticationForm form) => form.Children;

        /// <summary>
        /// Busy is set only in the InProgress case of UpdateState, so submitting is blocked while
        /// an authentication attempt is running.
        /// </summary>
        public override bool CanSubmit() => !IsBusy;

        protected override void OnSubmit()
        {
            var authRequest = Form.ToDto();
            // The outcome is not taken from this call; it arrives through the StatusUpdated event.
            _stateLinkAuthenticationService.SubmitAuthenticationRequestAsync(authRequest);
        }

        private void StateLinkAuthenticationServiceOnStatusUpdated(object? sender, StateLinkAuthenticationStatus e)
        {
            // The event argument is ignored; UpdateState re-reads the service's current
            // AuthenticationStatus on the UI dispatcher.
            Context.UiContext.DispatchService.InvokeAsync(() => UpdateState());
        }

        private void UpdateState(bool onInit = false)
        {
            // Every status except InProgress clears busy. The Failed case does not hide the error,
            // so an error shown earlier stays visible.
            switch (_stateLinkAuthenticationService.AuthenticationStatus)
            {
                case StateLinkAuthenticationStatus.NotStarted:
                    ResetIsBusy();
                    HideError();
                    break;
                case StateLinkAuthenticationStatus.InProgress:
                    SetIsBusy(Resources.Search_StateLinkAuthenticating);
                    HideError();
                    break;
                case StateLinkAuthenticationStatus.Authenticated:
                    ResetIsBusy();
                    HideError();
                    if (!onInit)
                    {
                        Close();
                    }
                    break;
                case StateLinkAuthenticationStatus.Failed:
                    ResetIsBusy();
                    if (!onInit)
                    {
                        ShowError();
                    }
                    break;
                default:
                    // Any status value other than the four handled above throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void HideError()
        {
            _errorField?.Hide();
        }

        private void ShowError()
        {
            _errorField?.Show();
        }

        private void UpdateStateLinkNotifications(bool enableNotifications)
        {
            Context.UiContext.Messenger.Publish(new SearchNotifierConfigMessage
            {
                EnableStateLinkNotifications = enableNotifications
            });
        }

        private static string GenerateTitle(ISpecService specService)
        {
            // When StateAbr returns null, the fallback resource is used; the result fills the
            // placeholder in the title format.
            var stateAbbreviation = specService.AvailableSpec.PackageInfo.StateAbr() ?? Resources.Search_StateLinkStateFallback;

            return string.Format(Resources.Search_StateLinkTitle, stateAbbreviation);
        }

        /// <summary>
        /// Unsubscribes first so no status update reaches the form during teardown, then restores
        /// notifications before the base teardown.
        /// </summary>
        public override void Destroy()
        {
            _stateLinkAuthenticationService.StatusUpdated -= StateLinkAuthenticationServiceOnStatusUpdated;
            UpdateStateLinkNotifications(true);

            base.Destroy();
        }
    }
}
