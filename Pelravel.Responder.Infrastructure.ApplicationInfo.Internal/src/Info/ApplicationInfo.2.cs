/*
 * Exposes application and package details. Release fields come straight from the configured
 * ApplicationInfoSettings, while package values are read from IPackageSource on each access.
 * Building an instance also copies the release version number into
 * GlobalLoggingVariables.AppVersion, so logging picks it up once an instance exists.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Context;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Packaging;
using Pelravel.Responder.Infrastructure.Logging.Identity;
using Windows.ApplicationModel;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Info;

public class ApplicationInfo : IApplicationInfo
{
    private readonly ILogger<ApplicationInfo> _logger;
    private readonly IPackageSource _packageSource;
    private readonly ApplicationInfoSettings _settings;

    public ApplicationInfo(ILogger<ApplicationInfo> logger, IPackageSource packageSource, IOptions<ApplicationInfoSettings> settingsOptions)
    {
        _logger = logger;
        _packageSource = packageSource;
        _settings = settingsOptions.Value;

        // This must follow the _settings assignment, because ReleaseVersionNumber reads from it; a
        // missing setting copies null.
        GlobalLoggingVariables.AppVersion = ReleaseVersionNumber;
    }

    /// <summary>
    /// The package is not cached: each read asks the package source again.
    /// </summary>
    private Package? CurrentPackage => _packageSource.CurrentPackage;

    public string? ReleaseChannel => _settings.ReleaseChannel;

    public string? ReleaseVersionNumber => _settings.ReleaseVersionNumber;

    public string? ReleaseVersionLabel => _settings.ReleaseVersionLabel;

    public string? CobaltIconVersion => _settings.CobaltIconVersion;

    /*
     * Application properties.
     */

    public string? Version => ReleaseVersionLabel;

    public bool HasCurrentPackage => _packageSource.HasCurrentPackage;

    /*
     * Package properties
     */

    // The Appx package version, or "No Package".
    public string PackageVersion
    {
        get
        {
            if (CurrentPackage == null)
            {
                return "No Package";
            }

            var packageVersion = CurrentPackage.Id.Version;
            return $"{packageVersion.Major}.{packageVersion.Minor}.{packageVersion.Build}.{packageVersion.Revision}";
        }
    }

    /// <summary>
    /// Null when there is no current package; a derived class may override it.
    /// </summary>
    public virtual string? DisplayName => CurrentPackage?.DisplayName;
}
