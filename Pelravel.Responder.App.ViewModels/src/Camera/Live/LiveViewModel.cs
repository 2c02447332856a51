/*
 * Drives the live video panel for the active camera device: it keeps a list of that device's
 * cameras and translates between the player's VideoPlayerState and the live stream service's
 * LivestreamState. Setting VideoPlayerState to Playing or Paused asks the service to start or
 * stop streaming. The service then raises LiveStreamStateChanged, which is mapped back onto the
 * player state; at Started this also fetches the stream offer into SdpOffer. When the view
 * sets SdpAnswer, the answer is sent back to the service. Service events are marshalled to the UI
 * thread, and Destroy detaches them.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Controls.Video;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Camera.Live;

public class LiveViewModel : BaseLoggingViewModel, IDestructible
{
    private readonly IUserSessionService _sessionService;
    private readonly ICameraService _cameraService;
    private ICamera? _selectedCamera;
    private LiveStreamInfo? _sdpOffer;
    private string? _sdpAnswer;
    /// <summary>
    /// UpdateHasError and OnLivestreamStateChangedUnsafe write this field directly rather than
    /// through the setter, so their updates never trigger start or stop requests.
    /// </summary>
    private VideoPlayerState _videoPlayerState = VideoPlayerState.Paused;
    private bool _hasError;

    public ObservableCollection<ICamera> Cameras { get; } = [];

    public LiveViewModel(ILogger<LiveViewModel> logger,
                         IUiContext uiContext,
                         IUserSessionService sessionService,
                         ICameraService cameraService)
        : base(logger, uiContext)
    {
        _sessionService = sessionService;
        _cameraService = cameraService;
        _cameraService.LiveStreamService.LiveStreamStateChanged += OnLivestreamStateChanged;
        _cameraService.DeviceService.ActiveDeviceChanged += OnActiveDeviceChanged;
        // Runs once during construction, so the camera list reflects a device that was already
        // active before any ActiveDeviceChanged event arrives.
        Initialize();
    }

    public LiveStreamInfo? SdpOffer
    {
        get => _sdpOffer;
        private set => SetProperty(ref _sdpOffer, value);
    }

    public string? SdpAnswer
    {
        get => _sdpAnswer;
        set
        {
            // Only a changed, non-empty answer is sent. Resetting the answer to null, as happens
            // on Idle and before a new offer, sends nothing.
            if (SetProperty(ref _sdpAnswer, value) && !string.IsNullOrEmpty(value))
            {
                // The lambda reads the field rather than value, so it sends whatever answer is
                // current at the moment it runs.
                _sessionService.FireAndForgetInSession(token => PutLiveStreamInfoAsync(_sdpAnswer, token), true);
            }
        }
    }

    public ICamera? SelectedCamera
    {
        get => _selectedCamera;
        set
        {
            if (SetProperty(ref _selectedCamera, value))
            {
                // Pushes the selection into the live stream service, which keeps the service's
                // ActiveCamera in step with this property.
                _cameraService.LiveStreamService.ActiveCamera = value;
            }
        }
    }

    public VideoPlayerState VideoPlayerState
    {
        get => _videoPlayerState;
        set
        {
            if (SetProperty(ref _videoPlayerState, value))
            {
                OnVideoPlayerStateChanged();
            }
        }
    }

    public bool HasError
    {
        get => _hasError;
        set => SetProperty(ref _hasError, value);
    }

    private void OnVideoPlayerStateChanged()
    {
        switch (VideoPlayerState)
        {
            case VideoPlayerState.Paused:
                _sessionService.FireAndForgetInSession(StopLivestreamAsync);
                break;
            case VideoPlayerState.Playing:
                // A start is requested only from Idle, so moving to Playing while the
                // service is already pending or streaming does not issue a second start.
                if (_cameraService.LiveStreamService.LivestreamState == LivestreamState.Idle)
                {
                    _sessionService.FireAndForgetInSession(StartLivestreamAsync);
                }
                break;
        }
    }

    private async Task StartLivestreamAsync(CancellationToken token)
    {
        try
        {
            UpdateHasError(false);
            await _cameraService.LiveStreamService.StartLivestreamAsync(token);
        }
        catch (Exception ex)
        {
            UpdateHasError(true);
            _logger.LogWarning(ex, "Failed to start livestream: {Message}", ex.Message);
        }
    }

    private async Task StopLivestreamAsync(CancellationToken token)
    {
        try
        {
            UpdateHasError(false);
            await _cameraService.LiveStreamService.StopLivestreamAsync(token);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to stop livestream: {Message}", ex.Message);
        }
    }

    /// <summary>
    /// Runs on the UI thread. On an error it first forces the player to Paused through the field,
    /// so no StopLivestreamAsync is triggered, and then sets HasError. Clearing the error leaves
    /// the player state unchanged.
    /// </summary>
    private void UpdateHasError(bool hasError)
    {
        _uiContext.DispatchService.InvokeAsync(() =>
        {
            if (hasError)
            {
                SetProperty(ref _videoPlayerState, VideoPlayerState.Paused);
            }
            HasError = hasError;
        });
    }

    private void OnActiveDeviceChanged(object? sender,
                                       EventArgs e)
    {
        // Always invoke on the UI thread.
        _uiContext.DispatchService.InvokeAsync(() =>
        {
            Initialize();
        });
    }

    private void Initialize()
    {
        Cameras.Clear();
        // Handles both a missing active device and a device with no camera dictionary. In either
        // case the list stays empty and the selection is cleared.
        if (_cameraService.DeviceService.ActiveDevice?.Cameras?.Values is not null)
        {
            Cameras.AddRange(_cameraService.DeviceService.ActiveDevice.Cameras.Values);
            // Restores the service's current camera rather than picking one, so the selection can
            // be null even when the list has cameras.
            SelectedCamera = _cameraService.LiveStreamService.ActiveCamera;
        }
        else
        {
            SelectedCamera = null;
        }
    }

    private void OnLivestreamStateChanged(object? sender,
                                          EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(OnLivestreamStateChangedUnsafe);
    }

    private void OnLivestreamStateChangedUnsafe()
    {
        // Starting, Started and Livestreaming map to Playing, and Idle to Paused. For example, a
        // move to Started keeps the player Playing and starts fetching the offer, while Idle
        // also clears both SDP values. An unknown state is
        // logged and leaves the player state unchanged.
        LivestreamState state = _cameraService.LiveStreamService.LivestreamState;
        VideoPlayerState playerState;

        switch (state)
        {
            case LivestreamState.Starting:
                playerState = VideoPlayerState.Playing;
                break;
            case LivestreamState.Started:
                playerState = VideoPlayerState.Playing;
                _sessionService.FireAndForgetInSession(GetLivestreamInfoAsync);
                break;
            case LivestreamState.Livestreaming:
                playerState = VideoPlayerState.Playing;
                break;
            case LivestreamState.Idle:
                playerState = VideoPlayerState.Paused;
                SdpAnswer = null;
                SdpOffer = null;
                break;
            default:
                _logger.LogError("Unknown Livestream state: {LivestreamState}", state);
                return;
        }

        // Update directly to avoid pushing back up to the LiveStreamService.
        SetProperty(ref _videoPlayerState, playerState);
    }

    private async Task PutLiveStreamInfoAsync(string answer,
                                              CancellationToken token)
    {
        try
        {
            await _cameraService.LiveStreamService.PutLivestreamInfoAsync(answer, token);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error putting livestream info");
            UpdateHasError(true);
        }
    }

    private async Task GetLivestreamInfoAsync(CancellationToken token)
    {
        try
        {
            LiveStreamInfo livestreamInfo = await _cameraService.LiveStreamService.GetLiveStreamInfoAsync(token);
            // The fetch finishes off the UI thread, so the result is applied through the
            // dispatcher. SdpAnswer is cleared before the new offer is set, so an earlier answer
            // is never left standing beside it.
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                SdpAnswer = null;
                SdpOffer = livestreamInfo;
            }, token);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error getting livestream info");
            UpdateHasError(true);
        }
    }

    /// <summary>
    /// Unhooks both service event handlers, so later device or stream changes no longer reach this
    /// instance.
    /// </summary>
    public void Destroy()
    {
        _cameraService.DeviceService.ActiveDeviceChanged -= OnActiveDeviceChanged;
        _cameraService.LiveStreamService.LiveStreamStateChanged -= OnLivestreamStateChanged;
    }
}
