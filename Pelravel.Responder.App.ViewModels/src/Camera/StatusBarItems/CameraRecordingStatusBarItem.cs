/*
 * A status-bar toggle that starts and stops recording on the camera service's active device, shown
 * only when the car camera feature is enabled. Camera state, recording status and active-device
 * events are each marshalled onto the UI dispatcher, where RefreshState recomputes IsEnabled,
 * re-raises IsRecording and re-evaluates the command. While a toggle request is in flight,
 * _isUpdating keeps the command disabled so a second click cannot send an overlapping start or
 * stop. Destroy unsubscribes from all three events and then asks the device to stop if it is still
 * recording.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Pelravel.Responder.App.ViewModels.Camera.StatusBarItems
{
    public class CameraRecordingStatusBarItem : StatusBarItemViewModel
    {
        private readonly ICameraService _cameraService;
        private readonly IFeatureService _featureService;
        /// <summary>
        /// The device that toggles act on; null means the command cannot execute and the item is
        /// disabled.
        /// </summary>
        private ICameraDevice _activeDevice;
        /// <summary>
        /// Created lazily by ToggleRecordingCommand; stays null until first read, hence the
        /// null-conditional RaiseCanExecuteChanged calls.
        /// </summary>
        private ActionCommandBase _toggleRecordingCommand;
        private bool _isUpdating;

        public CameraRecordingStatusBarItem(ILogger<CameraRecordingStatusBarItem> logger,
            IUiContext uiContext, ICameraService cameraService, IFeatureService featureService)
            : base(10, StatusBarPosition.Left, logger, uiContext, false)
        {
            _cameraService = cameraService;
            _featureService = featureService;
            _cameraService.StateChanged += CameraServiceOnStateChanged;
            _cameraService.RecordingService.RecordingStatusChanged += CameraServiceOnRecordingStatusChanged;
            _cameraService.DeviceService.ActiveDeviceChanged += CameraServiceOnActiveDeviceChanged;
            // Picks up a device that was already active before this item subscribed, since
            // ActiveDeviceChanged will not fire for it.
            RefreshActiveDevice();
        }

        /// <summary>
        /// Reads live from the recording service rather than a cached field, and is false when
        /// RecordingService is null.
        /// </summary>
        public bool IsRecording => _cameraService.RecordingService?.IsRecording == true;
        public ICommand ToggleRecordingCommand => _toggleRecordingCommand ??= CreateCommand(UserAction.ChangeCarCameraRecordingState, ToggleRecordingAsync, CanToggleRecording, true);

        public override bool IsAvailable()
        {
            return _featureService.IsCarCameraEnabled();
        }

        private bool CanToggleRecording() => _activeDevice != null && !_isUpdating;

        private async Task ToggleRecordingAsync()
        {
            try
            {
                // Captures the device in a local so a device change during the await does not
                // redirect the stop or start to another camera; with no device nothing is sent.
                if (_activeDevice is { } device)
                {
                    // Disables the command before the await; the finally always clears it, even on
                    // failure or when no device was set.
                    UpdateIsUpdating(true);

                    // The direction is decided from IsRecording at click time: recording leads to
                    // a stop request, otherwise a start request.
                    await (IsRecording
                        ? StopRecordingAsync(device)
                        : StartRecordingAsync(device));
                }
            }
            catch (Exception e)
            {
                // Failures are only logged; the recording status shown is whatever the service
                // reports on its next status event.
                _logger.LogError(e, "Error toggling recording");
            }
            finally
            {
                UpdateIsUpdating(false);
            }
        }

        private async Task StartRecordingAsync(ICameraDevice device)
        {
            _logger.LogInformation("Starting recording");
            await device.StartRecordingAsync(CancellationToken.None);
            _logger.LogInformation("Completed start recording request");
        }

        private async Task StopRecordingAsync(ICameraDevice device)
        {
            _logger.LogInformation("Stopping recording");
            await device.StopRecordingAsync(CancellationToken.None);
            _logger.LogInformation("Completed stop recording request");
        }

        private void CameraServiceOnStateChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(RefreshState);
        }

        private void CameraServiceOnRecordingStatusChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(RefreshState);
        }

        private void CameraServiceOnActiveDeviceChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(RefreshActiveDevice);
        }

        private void RefreshActiveDevice()
        {
            UpdateActiveDevice(_cameraService.DeviceService.ActiveDevice);
        }

        private void UpdateActiveDevice(ICameraDevice cameraDevice)
        {
            // Skips the refresh when the same device is reported again.
            if (!Equals(_activeDevice, cameraDevice))
            {
                _activeDevice = cameraDevice;
                RefreshState();
            }
        }

        private void RefreshState()
        {
            // Enabled only when the service is Connected and a device is active; being busy with a
            // toggle affects only the command, not IsEnabled.
            IsEnabled = _cameraService.State == CameraConnectionState.Connected && _activeDevice != null;
            RaisePropertyChanged(nameof(IsRecording));
            _toggleRecordingCommand?.RaiseCanExecuteChanged();
        }

        private void UpdateIsUpdating(bool value)
        {
            _isUpdating = value;
            RefreshState();
        }

        private void TryStopRecordingOnActiveDevice()
        {
            if (IsRecording)
            {
                _ = StopRecordingAsync(_activeDevice).ContinueWith(
                    t => _logger.LogError(t.Exception, "Error stopping recording"),
                    TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            _cameraService.StateChanged -= CameraServiceOnStateChanged;
            _cameraService.RecordingService.RecordingStatusChanged -= CameraServiceOnRecordingStatusChanged;
            _cameraService.DeviceService.ActiveDeviceChanged -= CameraServiceOnActiveDeviceChanged;
            // Runs after unsubscribing, so the resulting status change is not routed back into
            // this item.
            TryStopRecordingOnActiveDevice();
        }
    }
}
