/*
 * Loads the gateway's devices and makes the first one the active device, raising
 * ActiveDeviceChanged whenever it is set or cleared. Each device is built after its own camera
 * list call and a state refresh, and all devices are built in parallel. The active device is read
 * and written under a lock. The event is raised after the lock is released, so handlers can read
 * ActiveDevice without blocking.
 */
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class CameraDeviceService : ICameraDeviceService
{
    private readonly ILogger<CameraDeviceService> _logger;
    private readonly ICameraContext _cameraContext;
    private ICameraDevice _activeDevice;
    private readonly object _lock;

    public event EventHandler ActiveDeviceChanged;

    public CameraDeviceService(ICameraContext cameraContext)
    {
        _cameraContext = cameraContext;
        _logger = _cameraContext.LoggerFactory.CreateLogger<CameraDeviceService>();
        _lock = new object();
    }

    public ICameraDevice ActiveDevice
    {
        get
        {
            lock (_lock)
            {
                return _activeDevice;
            }
        }
    }

    internal async Task LoadActiveDeviceAsync(CancellationToken cancellationToken)
    {
        // Get all devices from syririo
        var devicesListResponse = await GetDevicesAsync(cancellationToken);
        _logger.LogInformation($"Received {devicesListResponse.Count} devices");
        foreach (var device in devicesListResponse)
        {
            _logger.LogInformation($"Found device: Name: {device.Name}, Id: {device.Id}, Type: {device.DeviceType}");
        }

        // With no devices, FirstOrDefault gives null and the active device is cleared. The event
        // is still raised.
        UpdateActiveDevice(devicesListResponse.FirstOrDefault());
    }

    private async Task<List<ICameraDevice>> GetDevicesAsync(CancellationToken cancellationToken)
    {
        var devicesResponse = await _cameraContext.Client.GetDevicesAsync(cancellationToken);
        // Task.WhenAll keeps the order of the gateway's device list, so the gateway's first device
        // becomes active. If any camera list call fails, the whole load throws and the active
        // device is left unchanged.
        var list = await Task.WhenAll(devicesResponse.Result.Data.Select(dto => CreateDeviceAsync(dto, cancellationToken)).ToList());
        return list.ToList();
    }

    private async Task<ICameraDevice> CreateDeviceAsync(Device dto, CancellationToken cancellationToken)
    {
        var camerasListResponse = await _cameraContext.Client.GetCamerasAsync(dto.Id, cancellationToken);
        var device = new CameraDevice(_cameraContext, dto, camerasListResponse.Result);
        await device.RefreshStateAsync(cancellationToken);
        return device;
    }

    internal void Unload()
    {
        UpdateActiveDevice(null);
    }

    private void UpdateActiveDevice(ICameraDevice newDevice)
    {
        lock (_lock)
        {
            _activeDevice = newDevice;
        }

        ActiveDeviceChanged?.Invoke(this, EventArgs.Empty);
    }
}
