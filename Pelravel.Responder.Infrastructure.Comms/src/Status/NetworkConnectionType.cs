namespace Pelravel.Responder.Infrastructure.Comms.Status;

/// <summary>
/// Enum representing the type of network connection: Not connected, LAN, WiFi or Cell network.
/// </summary>
public enum NetworkConnectionType
{
    None,
    Lan,
    Wifi,
    Mobile,
}
