/*
 * Shows a dialog for an incident assigned to the unit and keeps its text and a map graphic in step
 * with the incident. It plays the dispatch sound once, unless a native toast already carries
 * audio. OnShown reads the incident and unit from the navigation parameters and may raise a native
 * toast. Initialize then subscribes to incident changes, which are queued on the UI dispatcher to
 * refresh the details and recentre the map. A map layer wrapper shows its layer only while the
 * unit is booked on and the caller wants it visible. A book-on model maps the session state and
 * feature flag onto bindable properties, raises StateChanged, and turns failed book-ons into a
 * retry toast or a replace-session dialog.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Cad.UnitLocations;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.Mapping.ViewModels.View;
using Pelravel.Responder.Infrastructure.Platform.AppActivity;
using Pelravel.Responder.Infrastructure.Platform.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using System;
using System.Linq;
using System.Windows.Input;

namespace Pelravel.Responder.App.ViewModels.Cad.Notification
{

    /// <summary>
    /// OnClosed destroys the map context passed to the constructor, so the caller should not use
    /// that context after this dialog closes.
    /// </summary>
    public class CadAssignedIncidentNotificationViewModel : BaseDialogViewModel, ITrackIsLoaded
    {
        private readonly IMapContext _mapContext;
        private readonly ILoginManager _loginManager;
        private readonly IApplicationActivityMonitor _activityMonitor;

        /// <summary>
        /// The incident whose ContentsChanged handler is attached. DestroyIncident detaches the
        /// handler but leaves this field set.
        /// </summary>
        private ICadIncident? _incident;
        private string? _callSign;
        private string? _locationSummary;
        private string? _nature;
        private string? _modifyingCircumstances;
        private string _priority;
        private bool _showFooter;
        /// <summary>
        /// Set to true up front when the native toast is playing audio, so PlayNotificationSound
        /// skips the in-app sound. Otherwise it becomes true once the sound has played.
        /// </summary>
        private bool _hasPlayedSound;
        /// <summary>
        /// The sound needs both an incident and a loaded view. Whichever of Initialize or
        /// OnLoadedInView happens second triggers it.
        /// </summary>
        private bool _isViewLoaded;

        private ActionCommandBase? _navigateCommand;
        private readonly IMapGraphic _graphic;

        public CadAssignedIncidentNotificationViewModel(ILogger<CadAssignedIncidentNotificationViewModel> logger, IUiContext uiContext, IMapContext mapContext, ILoginManager loginManager, IApplicationActivityMonitor activityMonitor) : base(logger, uiContext)
        {
            _mapContext = mapContext;
            _loginManager = loginManager;
            _activityMonitor = activityMonitor;

            // Location display is switched off for this map context before the incident layer is
            // added.
            _mapContext.Controller.LocationDisplayController.IsEnabled = false;

            // Each instance creates one layer and one graphic. UpdateIncidentDetails moves and
            // restyles this graphic rather than adding new ones.
            var layer = _mapContext.Controller.GraphicsLayerController.AddLayer("Assigned Incident");
            _graphic = layer.AddGraphic();
            _graphic.IsSelectable = false;
        }

        public IMapContext MapContext => _mapContext;

        public IMapGraphic Graphic => _graphic;

        public string? LocationSummary
        {
            get => _locationSummary;
            private set => SetProperty(ref _locationSummary, value);
        }

        public string? Nature
        {
            get => _nature;
            private set => SetProperty(ref _nature, value);
        }

        public string? ModifyingCircumstances
        {
            get => _modifyingCircumstances;
            private set => SetProperty(ref _modifyingCircumstances, value);
        }

        public string? CallSign
        {
            get => _callSign;
            private set => SetProperty(ref _callSign, value);
        }

        public string? Priority
        {
            get => _priority;
            private set => SetProperty(ref _priority, value);
        }

        public bool ShowFooter
        {
            get => _showFooter;
            private set => SetProperty(ref _showFooter, value);
        }

        /// <summary>
        /// Created on first access. The scope lambda reads _incident when it runs, so the action is
        /// tagged with the incident that is current at that moment.
        /// </summary>
        public ICommand NavigateCommand => _navigateCommand ??= CreateCommand(UserAction.CadAssignedIncidentNotificationShow, Navigate).WithAdditionalScopes(s => s.Incident(_incident));

        public override void OnShown(Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models.NavigationParameters parameters)
        {
            base.OnShown(parameters);

            var incident = parameters.Get<ICadIncident>("Incident");
            var unit = parameters.Get<ICadUnit>("Unit");

            // The native toast is raised when the user is logged in or the app is not active,
            // and this flag also suppresses the in-app sound. For example, a user who is not logged in
            // with the app in front gets no toast and hears the in-app sound instead.
            var isNativePlayingSound = _loginManager.State == LoginState.LoggedIn || !_activityMonitor.IsActive;

            // This is read once at show time. Both the footer and the toast's view-incident button
            // appear only when no other dialog is open in the region.
            ShowFooter = !_uiContext.DialogService.Region.OpenDialogs.Any();

            if (isNativePlayingSound == true)
            {
                // A failure is logged and swallowed, so Initialize still runs and the dialog still
                // fills in.
                try
                {
                    _uiContext.DisplayNativeIncidentAssignedNotification(incident, ShowFooter);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Failed to show native notification for assigned incident {number}", incident?.IncidentNumber);
                }
            }

            Initialize(incident, unit, isNativePlayingSound);
        }

        /// <summary>
        /// Detaches the change handler from the current incident. This is called before switching
        /// incidents and on close, so the old incident stops updating this instance.
        /// </summary>
        void DestroyIncident()
        {
            if (_incident != null)
            {
                _incident.ContentsChanged -= IncidentOnContentsChanged;

            }
        }

        /// <summary>
        /// Rebinds only when the incident differs by Equals. Showing again with the same incident
        /// keeps the subscription and does not replay the sound. A null incident only detaches the
        /// previous handler, and CallSign is refreshed in every case.
        /// </summary>
        void Initialize(ICadIncident? incident, ICadUnit? unit, bool isNativePlayingSound)
        {
            if (!Equals(_incident, incident))
            {
                DestroyIncident();

                if (incident != null)
                {
                    // Reset for each new incident, so a different incident gets its own sound
                    // unless native audio covers it.
                    _hasPlayedSound = isNativePlayingSound;

                    _incident = incident;
                    _incident.ContentsChanged += IncidentOnContentsChanged;
                    UpdateIncidentDetails();

                    // Plays now only if the view is already loaded. Otherwise OnLoadedInView plays
                    // it.
                    PlayNotificationSound();
                }
            }
            CallSign = unit?.CallSign;
        }

        public void OnLoadedInView()
        {
            _isViewLoaded = true;
            PlayNotificationSound();
        }

        public void OnUnloadedInView()
        {
            // While this is false, a newly set incident cannot play the sound until the view loads
            // again.
            _isViewLoaded = false;
        }

        private void PlayNotificationSound()
        {
            if (_hasPlayedSound == false && _incident != null && _isViewLoaded == true)
            {
                var packUri = _uiContext.AudioService.BuildPackUri("IncidentDispatchNotification.wav");
                _uiContext.AudioService.Play(packUri);
                _hasPlayedSound = true;
            }
        }

        /// <summary>
        /// The refresh is queued on the UI dispatcher rather than run inside the handler, so
        /// property setters and map updates run there.
        /// </summary>
        void IncidentOnContentsChanged(object? sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateIncidentDetails);
        }

        void UpdateIncidentDetails()
        {
            if (_incident != null)
            {
                Nature = _incident.Nature?.Nature?.DisplayStringPreferDisplayValue();
                ModifyingCircumstances = _incident.Nature?.ModifyingCircumstance?.ToDisplayString();
                LocationSummary = _incident.Location?.DisplayText;
                Priority = _incident.Priority.Value;

                // Location and icon become null when the incident has no address location or icon.
                // The map is then left where it was.
                _graphic.Location = _incident.Location?.Address?.Location;
                _graphic.IconDefinition = _incident.Icon?.ToMapIconDefinition();

                if (_graphic.Location is { } location)
                {
                    // Recentres on every refresh that has a location, always at scale 8000, so a
                    // user's pan is undone by the next incident change.
                    _mapContext?.Controller.ViewpointController.SetMapCenterAndScale(location, ViewpointConstants.MapCentreScale);
                }
            }
        }

        /// <summary>
        /// The command action. The finally block closes the dialog whether navigation succeeds,
        /// throws, or there is no incident. Failures are logged, since nothing awaits this method.
        /// </summary>
        private async void Navigate()
        {
            try
            {
                if (_incident != null)
                {
                    await _uiContext.NavigationService.NavigateIncidentExpandedViewAsync(_incident, navigationActions: CadIncidentNavigationActions.ShowSummary);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to navigate to incident {number}", _incident?.IncidentNumber);
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// Clears the native toasts in the "cad" group so this incident's toast does not outlive
        /// the dialog. It then detaches the incident handler and destroys the map context.
        /// </summary>
        public override void OnClosed()
        {
            base.OnClosed();

            _uiContext.ClearNativeCadNotifications();
            DestroyIncident();

            _mapContext?.Destroy();
        }
    }

    /// <summary>
    /// Layer visibility is the AND of the unit being booked on and a flag set by the caller. For
    /// example, with the flag true while booked off, the layer is hidden. It reappears on the
    /// StateChanged that reports booked on, without the caller doing anything.
    /// </summary>
    public class CadBookOnAwareMapGraphicsLayer<T> : MapGraphicsLayerViewModel<T> where T : IMapGraphicViewModel
    {
        private readonly ICadBookOnStateViewModel _bookOnState;
        /// <summary>
        /// Defaults to true, so the layer follows the book-on state alone until
        /// UpdateDesiredVisibility is called.
        /// </summary>
        private bool _desiredVisibility = true;

        public CadBookOnAwareMapGraphicsLayer(ICadBookOnStateViewModel bookOnState)
        {
            _bookOnState = bookOnState;

            // Subscribed here and removed only in Destroy.
            _bookOnState.StateChanged += BookOnStateOnStateChanged;
        }

        public override void Initialize(IMapContext mapContext, IMapGraphicsLayer layer)
        {
            base.Initialize(mapContext, layer);

            // Layer is null before Initialize, so earlier visibility changes are only stored, and
            // they are applied here.
            RefreshLayerVisibility();
        }

        public void UpdateDesiredVisibility(bool desiredVisibility)
        {
            _desiredVisibility = desiredVisibility;

            RefreshLayerVisibility();
        }

        void BookOnStateOnStateChanged(object? sender, EventArgs e)
        {
            RefreshLayerVisibility();
        }

        void RefreshLayerVisibility()
        {
            if (Layer != null)
            {
                Layer.IsVisible = _bookOnState.IsBookedOn && _desiredVisibility;
            }
        }

        public override void Destroy()
        {
            _bookOnState.StateChanged -= BookOnStateOnStateChanged;
            base.Destroy();
        }
    }

    /// <summary>
    /// Turns the current dispatch session state, and whether the dispatch feature is enabled, into
    /// bindable properties. It raises StateChanged after every refresh.
    /// </summary>
    public class CadBookOnStateViewModel : BaseLoggingViewModel, ICadBookOnStateViewModel
    {
        /// <summary>
        /// Shared by the failure toast so RefreshState can close it. Any state change or feature
        /// update therefore removes a stale failure toast.
        /// </summary>
        private const string BookOnFailKey = "BookOnFailKey";

        private readonly ICadCurrentSession _currentSession;
        private readonly IFeatureService _featureService;

        private string? _title;
        private bool _isBusy;
        private bool _canBookOn;
        private bool _isBookedOn;

        private ActionCommandBase? _bookOnCommand;


        public event EventHandler? StateChanged;

        public CadBookOnStateViewModel(ILogger<CadBookOnStateViewModel> logger, IUiContext uiContext, ICadService cadService, IFeatureService featureService) : base(logger, uiContext)
        {
            // The session is taken once from the service. Handlers for all three events queue
            // their work on the dispatcher.
            _currentSession = cadService.CurrentSession;
            _featureService = featureService;

            _currentSession.CadStateChanged += CurrentSessionOnCadStateChanged;
            _currentSession.BookOnFailed += CurrentSessionOnBookOnFailed;
            _featureService.FeaturesUpdated += FeatureServiceOnFeaturesUpdated;

            // The first refresh runs on the constructing thread, not through the dispatcher.
            RefreshState();
        }

        public string? Title
        {
            get => _title;
            private set => SetProperty(ref _title, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }

        public bool CanBookOn
        {
            get => _canBookOn;
            private set => SetProperty(ref _canBookOn, value);
        }

        public bool IsBookedOn
        {
            get => _isBookedOn;
            private set => SetProperty(ref _isBookedOn, value);
        }

        /// <summary>
        /// CanExecute reads CanBookOn. RefreshState raises CanExecuteChanged so the command enables
        /// only in BookedOff.
        /// </summary>
        public ICommand BookOnCommand => _bookOnCommand ??= CreateCommand(UserAction.BookedOnStateOnStartBookingDetailsForm, BookOn, () => CanBookOn);

        public void BookOn()
        {
            _uiContext.ShowBookOnDialog();
        }

        void CurrentSessionOnCadStateChanged(object? sender, CadState e)
        {
            _uiContext.DispatchService.InvokeAsync(RefreshState);
        }

        void FeatureServiceOnFeaturesUpdated(object? sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(RefreshState);
        }

        void CurrentSessionOnBookOnFailed(object? sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(ShowErrorIfFailed);
        }

        void RefreshState()
        {
            // The returned task is not awaited, so the refresh carries on at once.
            _uiContext.ToastNotificationService.CloseAllWithKeyAsync(BookOnFailKey);

            // With the dispatch feature off, the session state is ignored and every property reads
            // as unavailable.
            if (_featureService.IsCadEnabled())
            {
                UpdateFromCurrentSession();
            }
            else
            {
                SetUnavailable();
            }

            _bookOnCommand?.RaiseCanExecuteChanged();
            // Raised after all properties are set, so listeners such as the book-on-aware layer
            // read the new IsBookedOn.
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        void UpdateFromCurrentSession()
        {
            // Only BookedOff allows booking on, and only BookedOn sets IsBookedOn. The two
            // transition states are busy and show a title. A state not listed throws.
            switch (_currentSession.CadState)
            {
                case CadState.BookingOn:

                    CanBookOn = false;
                    IsBookedOn = false;
                    IsBusy = true;
                    Title = Resources.Cad_BookOnTransitionTitle;

                    break;

                case CadState.BookingOff:

                    CanBookOn = false;
                    IsBookedOn = false;
                    IsBusy = true;
                    Title = Resources.Cad_BookOffTransitionTitle;

                    break;

                case CadState.BookedOn:

                    CanBookOn = false;
                    IsBookedOn = true;
                    IsBusy = false;
                    Title = null;

                    break;

                case CadState.BookedOff:

                    CanBookOn = true;
                    IsBookedOn = false;
                    IsBusy = false;
                    Title = null;

                    break;

                case CadState.Unloaded:

                    SetUnavailable();

                    break;

                default:

                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Used both when the feature is disabled and when the unit is not signed on.
        /// </summary>
        void SetUnavailable()
        {
            CanBookOn = false;
            IsBookedOn = false;
            IsBusy = false;
            Title = null;
        }

        /// <summary>
        /// Runs after BookOnFailed and reads the last result with the parameters of that attempt. A
        /// SessionConflict on an attempt that did not ask to remove the previous session opens the
        /// conflict dialog. Any other failure shows the retry toast, including a conflict after
        /// removal was requested. A null or successful result shows nothing.
        /// </summary>
        void ShowErrorIfFailed()
        {
            var result = _currentSession.GetLastResult();
            var bookOnParamsUsed = _currentSession.BookOnParams;

            if (result != null && result.Success == false)
            {
                if (result.ErrorCode == ApiErrorErrorCode.BookOnSessionExist && bookOnParamsUsed.RemovePreviousSession == false)
                {
                    ShowConflictMessage(result.ToErrorMessage(includeErrorCode: false));
                }
                else
                {
                    ShowErrorToast(result.ToErrorMessage());
                }
            }
        }

        void ShowErrorToast(string? message)
        {
            // Retry closes the toast before starting a new book-on. The retry task is not awaited.
            var retryButton = new ToastNotificationButton(
                content: Infrastructure.ViewModels.Properties.Resources.Infrastructure_Retry,
                executeAction: t =>
                {
                    t.Close();
                    _ = _currentSession.RetryBookOnAsync();
                }
            );
            // Falls back to the default message when the result gives none. The key lets
            // RefreshState close this toast.
            _uiContext.ToastNotificationService.ShowError(message ?? Resources.Cad_DefaultErrorMessage, new ToastConfig
            {
                Button = retryButton,
                Key = BookOnFailKey,
                GroupKey = "cad",
            });
        }

        void ShowConflictMessage(string message)
        {
            // The default button retries and removes the previous session. The cancel button is
            // given no action.
            var removePreviousSessionButton = MessageDialogButton.DefaultButton(Resources.Cad_BookOnRemovePreviousSession, () => _ = _currentSession.RetryBookOnAndRemovePreviousSessionAsync());
            var cancelButton = MessageDialogButton.CancelButton(Infrastructure.ViewModels.Properties.Resources.Infrastructure_Cancel);

            _uiContext.DialogService.ShowMessage(
                title: Resources.Cad_BookOnErrorDialogTitle,
                content: $"{message}\n\n{Resources.Cad_BookOnRetryRemoveSessionMessage}",
                buttons: [cancelButton, removePreviousSessionButton]
            );
        }
    }

    /// <summary>
    /// Builds the native system toast for an assigned incident. It also clears toasts in the "cad"
    /// group, the group key the book-on failure toast uses too.
    /// </summary>
    public static class CadNotificationServiceExtensions
    {
        public static void DisplayNativeIncidentAssignedNotification(this IUiContext uiContext, ICadIncident? incident, bool showViewIncidentButton)
        {
            // Any earlier native "cad" toast is cleared first, so at most one assigned-incident
            // toast is shown.
            uiContext.ClearNativeCadNotifications();

            // Does what NavigateCommand does: opens the incident summary and closes the in-app
            // dialog. The navigation task is not awaited.
            var viewIncidentButton = new NativeToastButton(Resources.Cad_NotificationNavigateIncident, new ActionCommand(() =>
            {
                uiContext.NavigationService.NavigateIncidentExpandedViewAsync(incident, navigationActions: CadIncidentNavigationActions.ShowSummary);
                uiContext.DialogService.Close<CadAssignedIncidentNotificationViewModel>();
            }));

            var buttons = showViewIncidentButton == true ? new[] { viewIncidentButton } : [];

            // Keeps only the last four characters of a longer incident number. A ten-character
            // number yields its final four, and numbers of four or fewer pass through unchanged.
            var incidentNumber = incident.IncidentNumber?.Length > 4 ? incident.IncidentNumber[^4..] : incident.IncidentNumber;

            // Joins nature, modifying circumstance and the shortened incident number with the
            // vertical separator. Priority goes on its own line above them.
            var natureAndPriority = Infrastructure.Util.Text.TextUtil.ConcatenateWithSeparator(
                                        Infrastructure.ViewModels.Properties.Resources.Infrastructure_VerticalSeparator,
                                        incident.Nature?.Nature?.DisplayStringPreferDisplayValue(),
                                        incident.Nature?.ModifyingCircumstance?.ToDisplayString(),
                                        incidentNumber);

            var priority = string.Format(Resources.Cad_PriorityTextDescription, incident.Priority.Value);

            var audio = new NativeToastAudio(uiContext.AudioService.BuildMsAppxUri("IncidentDispatchNotification.wav"));

            // The toast is identified by the incident id. Its subtitle lines are priority, then
            // the joined details, then the location text.
            var toastConfig = new NativeToastConfig(incident.IncidentId, Resources.Cad_AssignedNotificationTitle, buttons)
            {
                Subtitle = Infrastructure.Util.Text.TextUtil.ConcatenateWithSeparator(System.Environment.NewLine, priority, natureAndPriority, incident.Location?.DisplayText),
                Audio = audio,
                GroupKey = "cad",
            };

            uiContext.NotificationService.DisplayToast(toastConfig);
        }

        /// <summary>
        /// Closes every native toast with the "cad" group key, which covers the assigned-incident
        /// toast.
        /// </summary>
        public static void ClearNativeCadNotifications(this IUiContext uiContext)
        {
            uiContext.NotificationService.CloseAllWithGroupKey("cad");
        }
    }
}
