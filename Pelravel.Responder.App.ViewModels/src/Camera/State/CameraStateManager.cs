/*
 * Drives camera navigation and notifications from the camera service's connection state. Each
 * state change is dispatched to the UI thread, where any earlier connection-failure toast is
 * closed and the app navigates to the connection page or the dashboard. A failure shows an error
 * toast whose Retry button reconnects with the last connection request. A successful connection
 * stores the host or service URL in global preferences, and each newly received recording opens
 * the tags dialog for the active device. DisplayInitialView must be called once to show the first
 * view; Destroy unsubscribes and closes every toast in the Camera group.
 */
using Pelravel.Responder.App.ViewModels.Camera.Navigation;
using Pelravel.Responder.App.ViewModels.Camera.Properties;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.ViewModels.Camera.State
{
    public class CameraStateManager : IDestructible
    {
        /// <summary>
        /// Group key shared by all toasts this class raises, so Destroy can close them together.
        /// </summary>
        public const string NotificationGroup = "Camera";
        /// <summary>
        /// Key of the connection-failure toast; every state change closes toasts with this key
        /// first, so at most one stale failure toast remains visible.
        /// </summary>
        private const string ConnectionFailKey = "CameraFailKey";
        private readonly IUiContext _uiContext;
        private readonly ICameraService _cameraService;
        private readonly IUserSessionService _userSessionService;
        private readonly IGlobalPreferencesService _globalPreferencesService;

        public CameraStateManager(IUiContext uiContext, ICameraService cameraService,
            IUserSessionService userSessionService, IGlobalPreferencesService globalPreferencesService)
        {
            _uiContext = uiContext;
            _cameraService = cameraService;
            _userSessionService = userSessionService;
            _globalPreferencesService = globalPreferencesService;
            _cameraService.StateChanged += CameraServiceOnStateChanged;
            _cameraService.RecordingService.NewRecordingReceived += CameraServiceOnNewRecordingReceived;
        }

        public void DisplayInitialView()
        {
            // Passes false so a DisconnectedWithError state found at start-up shows no toast and
            // triggers no navigation; the returned task is not awaited.
            OnStateChangedAsync(false);
        }

        private void CameraServiceOnNewRecordingReceived(object sender, string eventId)
        {
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                // The device is read when the dispatched action runs, not when the event was
                // raised.
                ShowCameraTagsFormDialog(_cameraService.DeviceService.ActiveDevice, eventId);
            });
        }

        private void CameraServiceOnStateChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(() => OnStateChangedAsync(true));
        }

        /// <summary>
        /// Maps the current connection state to a view; allowErrors is true only for real
        /// state-change events.
        /// </summary>
        private async Task OnStateChangedAsync(bool allowErrors)
        {
            await _uiContext.ToastNotificationService.CloseAllWithKeyAsync(ConnectionFailKey);

            switch (_cameraService.State)
            {
                // Every state other than Connected and DisconnectedWithError lands on the connection
                // page, including the transitional Connecting and DisconnectingUserRequested states.
                case CameraConnectionState.NotInitialized:
                case CameraConnectionState.Connecting:
                case CameraConnectionState.DisconnectingUserRequested:
                    await NavigateCameraConnectionAsync();
                    break;
                case CameraConnectionState.Connected:
                    // Saved before navigating, taken from the request that produced this
                    // connection.
                    SaveLastUsedUrl();
                    await NavigateCameraDashboardAsync();
                    break;
                case CameraConnectionState.DisconnectedWithError:
                    // With allowErrors false a DisconnectedWithError state is ignored entirely,
                    // leaving the current view in place.
                    if (allowErrors)
                    {
                        ShowErrorToast();
                        await NavigateCameraConnectionAsync();
                    }
                    
                    break;
                default:
                    // Reached only for a state value not listed above.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void SaveLastUsedUrl()
        {
            _globalPreferencesService.CameraUrl = _cameraService.LastConnectionRequest.HostOrServiceUrl;
        }

        private async Task NavigateCameraConnectionAsync()
        {
            await _uiContext.NavigateCameraConnectionAsync();
        }

        private async Task NavigateCameraDashboardAsync()
        {
            await _uiContext.NavigateCameraDashboardAsync();
        }

        private void ShowErrorToast()
        {
            // The button callback receives the toast instance so the retry handler can close it.
            var retryButton = new ToastNotificationButton(Resources.Camera_RetryConnect, x => RetryConnectAsync(x));

            _uiContext.ToastNotificationService.ShowError(Resources.Camera_ConnectionError, new ToastConfig
            {
                Button = retryButton,
                Key = ConnectionFailKey,
                GroupKey = NotificationGroup
            });
        }

        /// <summary>
        /// Closes the failure toast, navigates to the camera main view, then starts a
        /// session-scoped connect with the last connection request without awaiting it; the
        /// resulting state changes drive further navigation through OnStateChangedAsync.
        /// </summary>
        private async Task RetryConnectAsync(IToastNotification toastNotification)
        {
            toastNotification.Close();
            await _uiContext.NavigateCameraMainAsync();
            _userSessionService.FireAndForgetInSession(token => _cameraService.ConnectAsync(_cameraService.LastConnectionRequest, token));
        }

        private void ShowCameraTagsFormDialog(ICameraDevice device, string eventId)
        {
            _uiContext.ShowCameraTagsFormDialog(device, eventId);
        }

        public void Destroy()
        {
            _cameraService.StateChanged -= CameraServiceOnStateChanged;
            _cameraService.RecordingService.NewRecordingReceived -= CameraServiceOnNewRecordingReceived;
            _uiContext.ToastNotificationService.CloseAllWithGroupKeyAsync(NotificationGroup);
        }
    }
}
