/*
 * Represents one gateway device built from its device record and its camera list. It sends
 * device-level commands through the shared client using the device Id: officer login, record start
 * and stop, state refresh and tags form loading. State starts as Unknown and changes only when a
 * refresh succeeds.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
using Pelravel.Responder.Core.Camera.Services.Tagging;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class CameraDevice : ICameraDevice
{
    private readonly ICameraContext _cameraContext;
    private readonly ILogger<CameraDevice> _logger;

    public CameraDevice(
        ICameraContext cameraContext,
        Device deviceDto,
        CameraList cameraListDto)
    {
        _cameraContext = cameraContext;
        _logger = _cameraContext.LoggerFactory.CreateLogger<CameraDevice>();

        Id = deviceDto.Id;
        Name = deviceDto.Name;
        DeviceType = deviceDto.DeviceType;

        State = CameraDeviceState.Unknown;

        // Cameras without an Id are dropped, and the rest are keyed by Id text. A null camera list
        // leaves Cameras null rather than empty, and two cameras with the same Id make
        // ToDictionary throw.
        Cameras = cameraListDto?.Data
            .Where(x => x.Id.HasValue)
            .Select(x => new Camera(x))
            .Cast<ICamera>()
            .ToDictionary(x => x.Id);
    }

    public string Id { get; }
    public string Name { get; }
    public string DeviceType { get; }
    public ICameraDeviceState State { get; private set; }
    public IReadOnlyDictionary<string, ICamera> Cameras { get; }

    public Task LoginAsync(string officerId, CancellationToken cancellationToken)
    {
        return _cameraContext.Client.OfficerLoginAsync(Id, new OfficerRequested { Id = officerId }, cancellationToken);
    }

    public async Task StartRecordingAsync(CancellationToken cancellationToken)
    {
        await _cameraContext.Client.RecordStartAsync(Id, cancellationToken);
    }

    public async Task StopRecordingAsync(CancellationToken cancellationToken)
    {
        await _cameraContext.Client.RecordStopAsync(Id, cancellationToken);
    }

    public async Task RefreshStateAsync(CancellationToken cancellationToken)
    {
        // Failures are logged and swallowed, so State keeps its previous value and the caller is
        // not told that the refresh failed.
        try
        {
            var response = await _cameraContext.Client.GetDeviceStateAsync(Id, cancellationToken);
            State = new CameraDeviceState(response.Result);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Error refreshing camera state");
        }
    }

    public async Task<ICameraTagsForm> GetTagsFormAsync(CancellationToken cancellationToken)
    {
        var configResponse = await _cameraContext.Client.GetDeviceConfigAsync(Id, cancellationToken);
        // The device configuration result is handed to the form factory, which builds the tagging
        // form from it.
        return _cameraContext.CameraTagsFormFactory.CreateForm(configResponse.Result);
    }
}
