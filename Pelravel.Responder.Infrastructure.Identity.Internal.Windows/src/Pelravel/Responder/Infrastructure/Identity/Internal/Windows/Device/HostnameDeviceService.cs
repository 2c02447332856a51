/*
 * Supplies the current machine as an IDevice: the settings' DeviceNameFormat becomes a formatter
 * that places the hostname at {0}, and Initialise builds a HostnameDevice with it. Device stays
 * null until Initialise completes.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Infrastructure.Identity.Device;

namespace Pelravel.Responder.Infrastructure.Identity.Internal.Windows.Device;

/// <summary>
/// Implementation for resolving device details based on the hostname the application is running on.
/// </summary>
public class HostnameDeviceService : IDeviceService
{
    private readonly Func<string, string> _deviceIdFormatter;
    private readonly ILogger<HostnameDevice> _hostnameDeviceLogger;

    public HostnameDeviceService(IOptions<DeviceNameSettings> deviceNameSettings, ILogger<HostnameDevice> hostnameDeviceLogger) : this(CreateDeviceIdFormatter(deviceNameSettings), hostnameDeviceLogger) { }

    /// <summary>
    /// For example a format of "PC-{0}" with hostname HOST01 gives PC-HOST01; a malformed format
    /// only throws later, when the device is built.
    /// </summary>
    protected static Func<string, string> CreateDeviceIdFormatter(IOptions<DeviceNameSettings> deviceNameSettings)
    {
        var deviceNameFormat = deviceNameSettings.Value.DeviceNameFormat;
        return hostname => string.Format(deviceNameFormat, hostname);
    }

    protected HostnameDeviceService(Func<string, string> deviceIdFormatter, ILogger<HostnameDevice> hostnameDeviceLogger)
    {
        _deviceIdFormatter = deviceIdFormatter;
        _hostnameDeviceLogger = hostnameDeviceLogger;
    }

    public IDevice Device { get; set; }

    public async Task Initialise()
    {
        // Construction blocks on the native call and the WMI query, so it runs on the thread pool;
        // its exceptions surface through the returned task.
        await Task.Run(() =>
        {
            Device = new HostnameDevice(_deviceIdFormatter, _hostnameDeviceLogger);
        });
    }
}
