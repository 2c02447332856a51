/*
 * Exposes the identifier of this application installation as a string.
 */
namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Info {
    public interface IAppInstallInfo {
        string AppInstallId { get; }
    }
}
