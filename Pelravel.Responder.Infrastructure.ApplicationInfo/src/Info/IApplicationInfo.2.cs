/*
 * Exposes read-only version, display name, release and icon details of the running application,
 * plus whether a current package exists.
 */
namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Info;

/// <summary>
/// Represents the application version info
/// </summary>
public interface IApplicationInfo
{
    string Version { get; }
    string DisplayName { get; }

    string ReleaseChannel { get; }
    string ReleaseVersionNumber { get; }
    string ReleaseVersionLabel { get; }
    string CobaltIconVersion { get; }
    bool HasCurrentPackage { get; }
}
