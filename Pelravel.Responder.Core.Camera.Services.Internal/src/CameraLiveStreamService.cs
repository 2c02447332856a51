/*
 * Drives live video for the active camera of the active device. The usual order of calls is
 * StartLivestreamAsync, then GetLiveStreamInfoAsync to fetch the gateway's session offer, then
 * PutLivestreamInfoAsync to send the answer back, which marks the stream Livestreaming. Failures
 * in the offer and answer steps drop the state to Idle. State and active camera share one lock,
 * and change events are raised outside it. A new active device selects its first camera, and
 * switching cameras while Livestreaming restarts the stream in the background.
 */
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class CameraLiveStreamService : ICameraLiveStreamService
{
    private readonly ILogger<CameraLiveStreamService> _logger;
    private readonly ICameraDeviceService _cameraDeviceService;
    private readonly ICameraContext _cameraContext;
    private readonly object _lock = new();
    private LivestreamState _livestreamState;
    private ICamera _activeCamera;

    public CameraLiveStreamService(ICameraContext cameraContext, ICameraDeviceService cameraDeviceService)
    {
        _logger = cameraContext.LoggerFactory.CreateLogger<CameraLiveStreamService>();
        _cameraDeviceService = cameraDeviceService;
        _cameraContext = cameraContext;
        _cameraDeviceService.ActiveDeviceChanged += CameraDeviceServiceOnActiveDeviceChanged;
    }

    public event EventHandler LiveStreamStateChanged;

    private ICameraDevice ActiveDevice => _cameraDeviceService.ActiveDevice;

    public ICamera ActiveCamera
    {
        get
        {
            lock (_lock)
            {
                return _activeCamera;
            }
        }
        set
        {
            var fireAndForgetLiveStream = false;
            lock (_lock)
            {
                // Cameras are compared by Id, so a different object with the same Id keeps the old
                // one and does not restart the stream.
                if (_activeCamera?.Id != value?.Id)
                {
                    _activeCamera = value;
                    fireAndForgetLiveStream = true;
                }
            }

            // The state is read again outside the lock, and the restart runs only for a real
            // camera change to a non-null camera while Livestreaming.
            if (fireAndForgetLiveStream && LivestreamState == LivestreamState.Livestreaming && value != null)
            {
                _cameraContext.UserSessionService.FireAndForgetInSession(StartLivestreamAsync, true);
            }
        }
    }

    public LivestreamState LivestreamState
    {
        get
        {
            lock (_lock)
            {
                return _livestreamState;
            }
        }
        private set
        {
            var fire = false;
            lock (_lock)
            {
                if (_livestreamState != value)
                {
                    _livestreamState = value;
                    fire = true;
                }
            }

            if (fire)
            {
                LiveStreamStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public async Task StartLivestreamAsync(CancellationToken cancellationToken)
    {
        // Starting from Idle first sends a stop and ignores its failure. StopLivestreamAsync sets
        // Idle either way, so the next step still sees Idle.
        if (LivestreamState == LivestreamState.Idle)
        {
            try
            {
                await StopLivestreamAsync(cancellationToken);
            }
            catch
            {
                // ignored
            }
        }


        var oldState = LivestreamState;
        // From Livestreaming, for example after a camera switch, the state is kept and the fourth
        // argument to LiveStreamStartAsync is true. From any other state the state becomes
        // Starting and that argument is false.
        if (oldState != LivestreamState.Livestreaming)
        {
             LivestreamState = LivestreamState.Starting;
        }

        try
        {
            await _cameraContext.Client.LiveStreamStartAsync(ActiveDevice.Id, ActiveCamera.Id, true, LivestreamState == LivestreamState.Livestreaming,
                cancellationToken);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Error while starting Livestream");
            // With no active device or camera, the Id access throws inside the try and is handled
            // like any other failure: the earlier state is put back and the error rethrown.
            LivestreamState = oldState;
            throw;
        }
    }

    public async Task<LiveStreamInfo> GetLiveStreamInfoAsync(CancellationToken cancellationToken)
    {
        try
        {
            var response = await _cameraContext.Client.LiveStreamInfoGetAsync(ActiveDevice.Id, ActiveCamera.Id,
                cancellationToken);

            return LiveStreamInfo.Create(response.Result.SdpOfferText);
        }
        catch
        {
            LivestreamState = LivestreamState.Idle;
            throw;
        }
    }

    public async Task PutLivestreamInfoAsync(string sdpAnswer, CancellationToken cancellationToken)
    {
        try
        {
            // The answer is rewritten before it is sent, and only a successful put marks the
            // stream Livestreaming.
            var request = ReplaceLocalCandidatesFromAnswer(sdpAnswer);

            await _cameraContext.Client.LiveStreamInfoPutAsync(ActiveDevice.Id, ActiveCamera.Id,
                new LiveStreamInfoRequest
                {
                    SdpAnswerText = request
                },
                cancellationToken);

            LivestreamState = LivestreamState.Livestreaming;
        }
        catch
        {
            LivestreamState = LivestreamState.Idle;
            throw;
        }
    }

    public async Task StopLivestreamAsync(CancellationToken cancellationToken)
    {
        try
        {
            // The null-conditional Ids let a stop be sent with no active device or camera. The
            // state becomes Idle whether the call succeeds or fails.
            await _cameraContext.Client.LiveStreamStopAsync(ActiveDevice?.Id, ActiveCamera?.Id, cancellationToken);
            LivestreamState = LivestreamState.Idle;
        }
        catch
        {
            LivestreamState = LivestreamState.Idle;
            throw;
        }
    }

    internal void NotifyLiveStreamUpdate(WSNotificationLiveviewStatusUpdate liveStatusUpdate)
    {
        // Only the Started status is acted on, and other statuses leave the state unchanged.
        if (liveStatusUpdate.Data == LiveviewStatusUpdateNotificationEnum.Started)
        {
            LivestreamState = LivestreamState.Started;
        }
    }

    internal async Task UnloadAsync()
    {
        if (LivestreamState != LivestreamState.Idle)
        {
            try
            {
                await StopLivestreamAsync(CancellationToken.None);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Error unloading live stream");
            }
            finally
            {
                // The fields are written directly under the lock, so this last reset raises no
                // event and skips the ActiveCamera setter's restart logic.
                lock (_lock)
                {
                    _livestreamState = LivestreamState.Idle;
                    _activeCamera = null;
                }
            }
        }
    }

    private void CameraDeviceServiceOnActiveDeviceChanged(object sender, EventArgs e)
    {
        // An empty dictionary yields a default pair whose Value is null, and a null device also
        // gives a null camera.
        var newActiveCamera = ActiveDevice?.Cameras.FirstOrDefault().Value;
        ActiveCamera = newActiveCamera;
    }

    private static string ReplaceLocalCandidatesFromAnswer(string sdp)
    {
        var localRegex = new Regex(@"\S+\.local", RegexOptions.None, TimeSpan.FromSeconds(1));
        var replaceCount = 0;
        return localRegex.Replace(sdp, _ => $"127.0.0.{++replaceCount}");
    }
}
