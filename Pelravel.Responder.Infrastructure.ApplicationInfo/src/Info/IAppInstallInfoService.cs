/*
 * Gives callers access to the installation identity object.
 */
namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Info {
    public interface IAppInstallInfoService {
        IAppInstallInfo AppInstallationInfo { get; }
    }
}
