/*
 * Turns a Windows connection profile, or its absence, into a fixed snapshot of connected state,
 * link type and signal bars, with value equality so two snapshots of the same link compare equal.
 */
using System;
using Windows.Networking.Connectivity;
using Pelravel.Responder.Infrastructure.Comms.Status;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Windows.Connectivity;

public class NetworkConnectionInfo : INetworkConnectionInfo {
    public bool IsConnected { get; }
    public NetworkConnectionType ConnectionType { get; }
    public int? SignalStrength { get; }

    /// <summary>
    /// A null profile means no internet connection. Any non-null profile counts as connected, and
    /// its signal bars are copied as reported, which may be null.
    /// </summary>
    public NetworkConnectionInfo(ConnectionProfile? connectionProfile) {
        if (connectionProfile != null) {
            IsConnected = true;
            SignalStrength = connectionProfile.GetSignalBars();

            // Wi-Fi is tested before mobile broadband. A profile that is neither falls through to
            // Lan.
            if (connectionProfile.IsWlanConnectionProfile) {
                ConnectionType = NetworkConnectionType.Wifi;
                return;
            }

            if (connectionProfile.IsWwanConnectionProfile) {
                ConnectionType = NetworkConnectionType.Mobile;
                return;
            }

            ConnectionType = NetworkConnectionType.Lan;
        } else {
            IsConnected = false;
            ConnectionType = NetworkConnectionType.None;
        }
    }

    /// <summary>
    /// Value equality over all three properties. The service compares snapshots with this before it
    /// raises a change event.
    /// </summary>
    public override bool Equals(object? obj) {
        return obj is NetworkConnectionInfo other && Equals(other);
    }

    protected bool Equals(NetworkConnectionInfo other) {
        return SignalStrength == other.SignalStrength && IsConnected == other.IsConnected && ConnectionType == other.ConnectionType;
    }

    /// <summary>
    /// Hashes the same three fields that Equals compares, so equal snapshots hash alike.
    /// </summary>
    public override int GetHashCode() {
        return HashCode.Combine(SignalStrength, IsConnected, (int) ConnectionType);
    }
}
