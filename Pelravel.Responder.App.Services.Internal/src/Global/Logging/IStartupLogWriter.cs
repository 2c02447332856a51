/*
 * Collects environment, app version, package, host environment and host name values as key/value
 * pairs. These pairs are written either as properties on a log scope or as a text block inside a
 * critical startup-failure entry. Both paths enumerate GetStartupLogProperties afresh, so the
 * values are read again on every call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Identity.HostInfo;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Attribute;
using Pelravel.Responder.Infrastructure.Util.Parsing;

namespace Pelravel.Responder.App.Services.Internal.Global.Logging;

public interface IStartupLogWriter
{
    void StartupProperties(ILogScope scope);
    void LogCriticalStartupFailure(Exception exception);
}

public class StartupLogWriter : IStartupLogWriter
{
    private readonly ILogger<StartupLogWriter> _logger;
    private readonly IApplicationInfo _applicationInfo;
    private readonly IHostEnvironment _hostEnvironment;
    private readonly IHostInfoService _hostInfoService;
    private readonly IUpdateService _updateService;

    public StartupLogWriter(
        ILogger<StartupLogWriter> logger,
        IApplicationInfo applicationInfo,
        IHostEnvironment hostEnvironment,
        IHostInfoService hostInfoService,
        IUpdateService updateService)
    {
        _logger = logger;
        _applicationInfo = applicationInfo;
        _hostEnvironment = hostEnvironment;
        _hostInfoService = hostInfoService;
        _updateService = updateService;
    }

    public void StartupProperties(ILogScope scope)
    {
        foreach ((string? key, string value) in GetStartupLogProperties())
        {
            scope.AddProperty(key, value);
        }
    }

    /// <summary>
    /// Any exception thrown while gathering the properties or writing the critical entry is caught
    /// and logged as an error, so it is not propagated to the caller.
    /// </summary>
    public void LogCriticalStartupFailure(Exception exception)
    {
        try
        {
            // One "key: value" line is built per property and passed as the SystemInfo
            // placeholder.
            StringBuilder sb = new StringBuilder();
            foreach ((string? key, string value) in GetStartupLogProperties())
            {
                sb.AddProperty(key, value);
            }

            _logger.LogCritical(exception, "Fatal error starting CommandCentral Responder\n\nSystem info\n{SystemInfo}\n",
                sb.ToString());
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error writing startup log");
        }
    }

    /// <summary>
    /// The pairs are produced lazily, so each value is read only when the caller's loop reaches it,
    /// and a failing getter throws inside that loop. appUpdateStatus and hostname are null when
    /// their source is null; appBuildDate becomes an empty string when no display value is
    /// available.
    /// </summary>
    private IEnumerable<(string key, string value)> GetStartupLogProperties()
    {
        yield return ("envOperatingSystem", Environment.OSVersion.ToString());
        yield return ("envNetRuntime", Environment.Version.ToString());
        yield return ("envMachine", Environment.MachineName);
        yield return ("envUser  ", Environment.UserName);

        yield return ("appVersion", _applicationInfo.Version);
        yield return ("appBuildDate", BuildDateTimeAttribute.GetBuildDate().ToDateDisplayValue() ?? string.Empty);
        yield return ("appUpdateStatus", _updateService.LastStatus?.ToString());

        yield return ("packageName", _applicationInfo.PackageInfo.Name);
        yield return ("packageDisplayName", _applicationInfo.PackageInfo.DisplayName);
        yield return ("packageVersion", _applicationInfo.PackageInfo.Version);

        yield return ("hostEnvironmentName", _hostEnvironment.EnvironmentName);
        yield return ("hostEnvironmentApplicationName", _hostEnvironment.ApplicationName);
        yield return ("hostEnvironmentContext", _hostEnvironment.ContentRootPath);

        yield return ("hostname", _hostInfoService.HostInfo?.ToString());
    }
}

public static class LogBuilderExtensions
{
    /// <summary>
    /// Appends one line ending in a newline; for example, key appVersion with value 1.2 gives
    /// "appVersion: 1.2".
    /// </summary>
    public static void AddProperty(this StringBuilder sb, string key, string value)
    {
        sb.AppendLine($"{key}: {value}");
    }
}
