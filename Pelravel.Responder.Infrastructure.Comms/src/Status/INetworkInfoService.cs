namespace Pelravel.Responder.Infrastructure.Comms.Status;

/// <summary>
/// Interface for network information service.
/// </summary>
/// This is here because some platforms like MAUI have APIs to determine network activity.
/// On Windows and Linux, we use other ways to respond to network status because the APIs seem to fail and
/// because due to security policies or restrictions it is not possible to determine the network status.
public interface INetworkInfoService
{
    /// <summary>
    /// Event triggered when the network connection changes.
    /// </summary>
    event EventHandler ConnectionChanged;

    /// <summary>
    /// Gets the current network connection information.
    /// </summary>       
    INetworkConnectionInfo CurrentConnection { get; }
}
