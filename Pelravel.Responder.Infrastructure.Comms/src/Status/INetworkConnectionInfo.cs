namespace Pelravel.Responder.Infrastructure.Comms.Status;

/// <summary>
/// Interface providing information about the current network connection.
/// Uses platform API's to obtain the information.
/// Not used on Linux, where status is updated from received messages from the server or if no messages are received for many seconds.
/// </summary>
public interface INetworkConnectionInfo
{
    /// <summary>
    /// Type of network connection: LAN, Wifi, Cell network, etc.
    /// </summary>
    NetworkConnectionType ConnectionType { get; }

    /// <summary>
    /// True if the network is connected.
    /// </summary>
    bool IsConnected { get; }

    /// <summary>
    /// Signal strength in percentage if available.
    /// </summary>
    int? SignalStrength { get; }
}
