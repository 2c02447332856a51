/*
 * Holds an install identifier that starts as a fresh random GUID string per instance and can be
 * reassigned.
 */
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Info;

public class SavedAppInstallInfo : IAppInstallInfo
{
    public string? AppInstallId { get; set; }

    public SavedAppInstallInfo()
    {
        AppInstallId = Guid.NewGuid().ToString();
    }
}
