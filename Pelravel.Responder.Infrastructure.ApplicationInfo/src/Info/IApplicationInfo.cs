/*
 * Describes the running build: its version strings, release channel and label, icon version and
 * package details.
 */
namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Info {
    public interface IApplicationInfo {
        string Version { get; }
        string ReleaseChannel { get; }
        string ReleaseVersionNumber { get; }
        string ReleaseVersionLabel { get; }
        string CobaltIconVersion { get; }
        IPackageInfo PackageInfo { get; }
    }
}
