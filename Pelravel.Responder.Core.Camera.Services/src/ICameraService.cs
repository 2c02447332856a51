/*
 * Connection entry point: state with a change event, the last request, and nullable device,
 * live-stream and recording services. It also connects and returns the current auth token.
 */
namespace Pelravel.Responder.Core.Camera.Services;

public interface ICameraService
{
    event EventHandler StateChanged;

    CameraConnectionState State { get; }

    CameraConnectionRequest LastConnectionRequest { get; }
    ICameraDeviceService? DeviceService { get; }

    ICameraLiveStreamService? LiveStreamService { get; }

    ICameraRecordingService? RecordingService { get; }

    Task ConnectAsync(CameraConnectionRequest request, CancellationToken cancellationToken);

    string GetCurrentAuthToken();
}
