/*
 * A field on a search input form that shows whether the state records link is signed in and offers
 * a command to open the sign-in dialog. It subscribes to the authentication service in its
 * constructor and unsubscribes in Destroy. Each status change is replayed on the UI thread, and
 * the current status is turned into IsAuthenticating, IsBlocked and a visible error. Whether the
 * link is required comes only from OnFormSubmitting and is kept for all later updates.
 */
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Navigation;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.Util.Text;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput
{
    public class StateLinkFieldViewModel : BaseFieldViewModel
    {
        private readonly IStateLinkAuthenticationService _authenticationService;
        private readonly StateLinkErrorInfo _errorInfo;
        private bool _isRequiredForSearch;

        private bool _isAuthenticating;

        public StateLinkFieldViewModel(
            BaseSearchInputFormViewModel parentVm,
            IFormViewModelContext formViewModelContext,
            IStateLinkAuthenticationService authenticationService)
            : base(formViewModelContext.LoggerFactory.CreateLogger<StateLinkFieldViewModel>(),
                parentVm, formViewModelContext)
        {
            _authenticationService = authenticationService;
            _errorInfo = new StateLinkErrorInfo(formViewModelContext);
            // The error info is registered with the base field so that its issues are shown for
            // this field.
            InitializeErrorInfo(_errorInfo);

            _authenticationService.StatusUpdated += OnAuthenticationStatusUpdated;
            // Applies the status that already exists. _isRequiredForSearch is still false here, so
            // the field starts neither blocked nor showing an error.
            UpdateAuthenticationStatus(_authenticationService.AuthenticationStatus);
        }

        public override string Name => Resources.Search_EnableStateLink;
        public override string Label => Resources.Search_EnableStateLink;

        public bool IsAuthenticating
        {
            get => _isAuthenticating;
            private set => SetProperty(ref _isAuthenticating, value);
        }

        private StateLinkAuthenticationStatus _authenticationStatus;

        public StateLinkAuthenticationStatus AuthenticationStatus
        {
            get => _authenticationStatus;
            private set => SetProperty(ref _authenticationStatus, value);
        }

        private ActionCommandBase _authenticateCommand;

        /// <summary>
        /// Created on first use and reused after that; a failure while running it is shown as a
        /// toast with the navigation error text.
        /// </summary>
        public System.Windows.Input.ICommand AuthenticateCommand => _authenticateCommand ??=
            CreateCommand(UserAction.StateLinkAuthenticate, Authenticate)
                .WithShowToastErrorAction(_uiContext, Infrastructure.ViewModels.Properties.Resources.Infrastructure_NavigationError);

        public void Authenticate()
        {
            var authForm = _authenticationService.GetAuthenticationForm();
            // The form is fetched from the service on each call, so every sign-in dialog starts
            // from the service's current form.
            Context.UiContext.ShowAuthenticateStateLinkForm(authForm);
        }

        private void OnAuthenticationStatusUpdated(object sender, StateLinkAuthenticationStatus status)
        {
            // The event argument is ignored and the status is read again on the UI thread. These
            // updates use the default showErrorInProgress of false, so an InProgress status
            // reached after submit hides the error.
            Context.UiDispatchService.InvokeAsync(
                () => UpdateAuthenticationStatus(_authenticationService.AuthenticationStatus));
        }

        public void OnFormSubmitting(bool isRequiredForSearch)
        {
            _isRequiredForSearch = isRequiredForSearch;
            // The flag is passed as showErrorInProgress too, so a search that needs the link and
            // is submitted during sign-in shows the error at once.
            UpdateAuthenticationStatus(_authenticationService.AuthenticationStatus, _isRequiredForSearch);
        }

        /// <summary>
        /// Example: with the link required, a submit during InProgress shows the error and blocks
        /// the field. A later InProgress event hides the error but keeps the block, and Authenticated
        /// clears everything. For NotAuthenticated and Error, both the error and the block equal the
        /// required flag.
        /// </summary>
        private void UpdateAuthenticationStatus(StateLinkAuthenticationStatus newStatus,
            bool showErrorInProgress = false)
        {
            AuthenticationStatus = newStatus;
            switch (AuthenticationStatus)
            {
                case StateLinkAuthenticationStatus.NotAuthenticated:
                    _errorInfo.IsErrorVisible = _isRequiredForSearch;
                    IsAuthenticating = false;
                    IsBlocked = _isRequiredForSearch;
                    break;
                case StateLinkAuthenticationStatus.InProgress:
                    _errorInfo.IsErrorVisible = showErrorInProgress;
                    IsAuthenticating = true;
                    IsBlocked = _isRequiredForSearch;
                    break;
                case StateLinkAuthenticationStatus.Authenticated:
                    _errorInfo.IsErrorVisible = false;
                    IsAuthenticating = false;
                    IsBlocked = false;
                    break;
                case StateLinkAuthenticationStatus.Error:
                    _errorInfo.IsErrorVisible = _isRequiredForSearch;
                    IsAuthenticating = false;
                    IsBlocked = _isRequiredForSearch;
                    break;
                default:
                    // Any status value outside the four handled ones throws instead of leaving the
                    // field in an unknown state.
                    throw new Infrastructure.Util.Exceptions.ResponderException($"Unknown value {newStatus} of {nameof(newStatus)} found");
            }
        }

        public override void CommitToModel()
        {
            // nothing to commit
        }

        public override void Destroy()
        {
            base.Destroy();
            // Unsubscribes so the service, whose lifetime can exceed this field's, no longer calls
            // into a destroyed field.
            _authenticationService.StatusUpdated -= OnAuthenticationStatusUpdated;
        }
    }
}
