namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Session;

/// <summary>
/// Class representing a cobalt session
/// </summary>
public static class ApplicationSession
{
    /// <summary>
    /// The cobalt session id of the current app run
    /// </summary>
    public static string SessionId { get; } = Guid.NewGuid().ToString();
}
