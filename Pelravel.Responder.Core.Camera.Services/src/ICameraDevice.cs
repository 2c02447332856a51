/*
 * A camera device with its identity, a status snapshot and its cameras keyed by string. It also
 * offers cancellable async operations for officer login, starting and stopping recording,
 * refreshing state and fetching a tags form.
 */
using Pelravel.Responder.Core.Camera.Services.Tagging;

namespace Pelravel.Responder.Core.Camera.Services;

public interface ICameraDevice
{
    string Id { get; }
    string Name { get; }
    string DeviceType { get; }
    ICameraDeviceState State { get; }

    IReadOnlyDictionary<string, ICamera> Cameras { get; }

    Task LoginAsync(string officerId, CancellationToken cancellationToken);

    Task StartRecordingAsync(CancellationToken cancellationToken);

    Task StopRecordingAsync(CancellationToken cancellationToken);

    Task RefreshStateAsync(CancellationToken cancellationToken);

    Task<ICameraTagsForm> GetTagsFormAsync(CancellationToken cancellationToken);
}
