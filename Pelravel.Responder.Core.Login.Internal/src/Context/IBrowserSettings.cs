namespace Pelravel.Responder.Core.Login.Internal.Context;

public interface IBrowserSettings
{
    /// <summary>
    /// Only for supported platforms, force the use of the Chrome browser for login tasks.
    /// </summary>
    bool ForceChrome { get; }
}
