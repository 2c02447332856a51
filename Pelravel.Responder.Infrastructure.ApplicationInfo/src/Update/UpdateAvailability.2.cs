namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Update;

/// <summary>
/// Represents the availability state of packages
/// </summary>
public enum UpdateAvailability
{
    /// <summary>
    /// Check for updates was not performed yet
    /// </summary>
    NotChecked,

    /// <summary>
    /// Not running as a packaged app (not an installed version)
    /// </summary>
    NotUpdatable,

    /// <summary>
    /// Check for updates worked, however no update was found on server
    /// </summary>
    NoUpdates,

    /// <summary>
    /// An update is available and can be installed by the user
    /// </summary>
    OptionalUpdate,

    /// <summary>
    /// A required update is available and should be immediately installed
    /// </summary>
    RequiredUpdate,

    /// <summary>
    /// No internet connection is available and update check failed
    /// </summary>
    Offline,

    /// <summary>
    /// Debugging purposes - argument for fake version (-XSetVersion=1.1.1.1)
    /// </summary>
    FakeUpdate,

    /// <summary>
    /// Unable to retrieve a version of update or any other error with the update check mechanism
    /// </summary>
    Error
}
