namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Info;

/// <summary>
/// Basic app installation info
/// </summary>
public interface IAppInstallInfo
{
    string AppInstallId { get; }
}

/// <summary>
/// Represents a service that provide (cobalt) installation info
/// </summary>
public interface IAppInstallInfoService
{
    IAppInstallInfo AppInstallationInfo { get; }
}
