/*
 * A form field that shows the status of state link authentication and can block a search until
 * authentication succeeds. It reads the service's status at construction and subscribes to
 * StatusUpdated, sending each update to the UI dispatcher. Each status is mapped to three flags:
 * error visibility, IsAuthenticating and IsBlocked. The field only blocks or shows an error once
 * OnFormSubmitting has marked it as required. Before the first submit it never blocks.
 * AuthenticateCommand shows the authentication form supplied by the service, and any failure is
 * logged and reported as an error toast. Destroy detaches the event handler.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.Util.Exceptions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using Pelravel.Responder.Search.Services;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Navigation;
using System;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchInput
{
    public class StateLinkFieldViewModel : BaseFieldViewModel
    {
        private readonly ILogger<StateLinkFieldViewModel> _logger;
        private readonly IStateLinkAuthenticationService _authenticationService;
        /// <summary>
        /// Handed to the base field through InitializeErrorInfo; only its visibility is changed
        /// here, in UpdateAuthenticationStatus.
        /// </summary>
        private readonly StateLinkErrorInfo _errorInfo;
        private bool _isRequiredForSearch;
        private bool _isAuthenticating;
        private ActionCommand? _authenticateCommand;
        private StateLinkAuthenticationStatus _authenticationStatus;

        public StateLinkFieldViewModel(SearchInputFormViewModel parentVm, IFormViewModelContext formViewModelContext, IStateLinkAuthenticationService authenticationService) : base(parentVm, formViewModelContext)
        {
            _logger = formViewModelContext.LoggerFactory.CreateLogger<StateLinkFieldViewModel>();
            _authenticationService = authenticationService;
            _errorInfo = new StateLinkErrorInfo(formViewModelContext);
            InitializeErrorInfo(_errorInfo);

            _authenticationService.StatusUpdated += OnAuthenticationStatusUpdated;
            // Reads the current status at once, so the flags are correct before any StatusUpdated
            // event arrives.
            UpdateAuthenticationStatus(_authenticationService.AuthenticationStatus);
        }

        public override string Name => Properties.Resources.Search_EnableStateLink;

        public override string Label => Properties.Resources.Search_EnableStateLink;

        public bool IsAuthenticating
        {
            get => _isAuthenticating;
            private set => SetProperty(ref _isAuthenticating, value);
        }

        public StateLinkAuthenticationStatus AuthenticationStatus
        {
            get => _authenticationStatus;
            private set => SetProperty(ref _authenticationStatus, value);
        }

        public ActionCommand AuthenticateCommand => _authenticateCommand ??= new ActionCommand(Authenticate);

        /// <summary>
        /// async void, so any exception would not reach the caller; both fetching the form and
        /// showing it are inside the try.
        /// </summary>
        public async void Authenticate()
        {
            try
            {
                var authForm = _authenticationService.GetAuthenticationForm();

                await Context.UiContext.ShowAuthenticateStateLinkFormAsync(authForm);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Could not show authentication form");
                Context.UiContext.ToastNotificationService.ShowError(Resources.Infrastructure_NavigationError);
            }
        }

        private void OnAuthenticationStatusUpdated(object? sender, StateLinkAuthenticationStatus status)
        {
            // Ignores the status in the event argument and rereads the service when the dispatched
            // action runs, so the latest status is always the one applied.
            Context.UiDispatchService.InvokeAsync(() => UpdateAuthenticationStatus(_authenticationService.AuthenticationStatus));
        }

        public void OnFormSubmitting(bool isRequiredForSearch)
        {
            _isRequiredForSearch = isRequiredForSearch;
            // Passes the required flag as showErrorInProgress, so submitting while authentication
            // is still in progress shows the error, whereas later in-progress events from the
            // service hide it again.
            UpdateAuthenticationStatus(_authenticationService.AuthenticationStatus, _isRequiredForSearch);
        }

        private void UpdateAuthenticationStatus(StateLinkAuthenticationStatus newStatus, bool showErrorInProgress = false)
        {
            AuthenticationStatus = newStatus;

            // Worked cases: if the field is required and the status is Failed or NotStarted, the
            // error shows and the field blocks. Authenticated always clears both flags. If the
            // field is not required, no status shows the error or blocks.
            switch (AuthenticationStatus)
            {
                case StateLinkAuthenticationStatus.NotStarted:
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
                case StateLinkAuthenticationStatus.Failed:
                    _errorInfo.IsErrorVisible = _isRequiredForSearch;
                    IsAuthenticating = false;
                    IsBlocked = _isRequiredForSearch;
                    break;
                default:
                    // An unrecognised status throws; when it arrives through the event, the
                    // exception is raised inside the dispatched action.
                    throw new ResponderException($"Unknown value {newStatus} of {nameof(newStatus)} found");
            }

        }

        /// <summary>
        /// Intentionally empty: the field holds no value of its own to write into the model.
        /// </summary>
        public override void CommitToModel()
        {

        }

        public override void Destroy()
        {
            base.Destroy();
            // Detaching the handler stops further updates and stops the service's event from
            // keeping this field reachable.
            _authenticationService.StatusUpdated -= OnAuthenticationStatusUpdated;
        }
    }
}
