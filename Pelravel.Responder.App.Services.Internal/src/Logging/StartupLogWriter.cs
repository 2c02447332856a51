/*
 * Writes one critical log entry for a fatal startup error, together with machine, runtime,
 * application, host, device and update status details joined into a single block of lines.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Identity.Device;

namespace Pelravel.Responder.App.Services.Internal.Logging;

public class StartupLogWriter : IStartupLogWriter
{
    private readonly ILogger<StartupLogWriter> _logger;
    private readonly IApplicationInfo _applicationInfo;
    private readonly IHostEnvironment _hostEnvironment;
    private readonly IDeviceService _deviceService;
    private readonly IUpdateService _updateService;

    public StartupLogWriter(ILogger<StartupLogWriter> logger,
        IApplicationInfo applicationInfo,
        IHostEnvironment hostEnvironment,
        IDeviceService deviceService,
        IUpdateService updateService)
    {
        _logger = logger;
        _applicationInfo = applicationInfo;
        _hostEnvironment = hostEnvironment;
        _deviceService = deviceService;
        _updateService = updateService;
    }

    public void LogCriticalStartupFailure(Exception exception)
    {
        // Any failure while gathering the details is logged as an error instead of thrown, so
        // reporting a startup failure cannot raise a second exception.
        try
        {
            var sysInfo = new List<string>();
            sysInfo.Add($"Occurred at {DateTime.Now}");
            sysInfo.Add($"System information: Windows version {Environment.OSVersion}, runtime {Environment.Version}, machine {Environment.MachineName}, user {Environment.UserName}");
            sysInfo.Add($"Current directory: {Environment.CurrentDirectory}");
            sysInfo.Add($"Responder information: version {_applicationInfo.Version}, name {_applicationInfo.DisplayName}");
            sysInfo.Add($"Host information: environment {_hostEnvironment.EnvironmentName}, application {_hostEnvironment.ApplicationName}, context {_hostEnvironment.ContentRootPath}");
            // The null-conditional access yields an empty value in the text when no device service
            // was supplied.
            sysInfo.Add($"Device: {_deviceService?.Device}");
            sysInfo.Add($"Update status: {_updateService.LastStatus}");

            var lines = sysInfo;
            // Lines are joined with newline characters and passed as the SystemInfo structured
            // parameter, so they appear in one log entry together with the exception.
            var combined = string.Join('\n', lines);
            _logger.LogCritical(exception, "Fatal error starting CommandCentral Responder\nSystem info: {SystemInfo}\n", combined);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error writing startup log");
        }
    }
}
