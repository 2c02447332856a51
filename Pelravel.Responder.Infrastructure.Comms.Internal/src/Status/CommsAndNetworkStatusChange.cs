using Pelravel.Responder.Infrastructure.Comms.Internal.Poller;
using Pelravel.Responder.Infrastructure.Comms.Status;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Status;

public class CommsAndNetworkStatusChange : CommsStatusChange
{
    private INetworkConnectionInfo? OldNetwork { get; }
    private INetworkConnectionInfo? NewNetwork { get; }

    public CommsAndNetworkStatusChange(CommsStatus oldStatus,
        CommsStatus newStatus,
        INetworkConnectionInfo? oldNetwork,
        INetworkConnectionInfo? newNetwork) : base(oldStatus, newStatus)
    {
        OldNetwork = oldNetwork;
        NewNetwork = newNetwork;
    }

    public void UpdatePolling(ICommsStatusPoller poller)
    {
        var isPolling = poller.IsPolling;

        var nowDown = NewStatus == CommsStatus.ConnectionFailing;
        var nowUp = NewStatus == CommsStatus.Connected;

        if (!isPolling && nowDown)
        {
            poller.Start();
        }
        else if (!isPolling && nowUp && HasLostNetwork())
        {
            poller.Start();
        }
        else if (isPolling && !nowDown)
        {
            poller.Stop();
        }
        else if (isPolling && IsPossibleNetworkImprovement())
        {
            // Use this opportunity to check for network changes - looks like there's an improved network
            // potentially available
            poller.Stop();
            poller.Start();
        }
    }

    private bool IsPossibleNetworkImprovement()
    {
        if (NewNetwork == null || !NewNetwork.IsConnected)
        {
            return false;
        }

        if (OldNetwork == null || !OldNetwork.IsConnected)
        {
            // Not presently up, but have just become up
            return true;
        }

        if (OldNetwork.ConnectionType != NewNetwork.ConnectionType)
        {
            // If the connection type is different, we want to use it, even if it seems to be in a worse state (due to
            // spotty coverage).
            // It will likely be better to fail-fast (e.g. wifi, cellular -> ethernet, cellular) and use the improved
            // connection than to delay and wait for the presently failing connection to be reconnected
            return true;
        }

        if (OldNetwork.SignalStrength is { } oldStrength
            && NewNetwork.SignalStrength is { } newStrength
            && newStrength > oldStrength)
        {
            return true;
        }

        return false;
    }

    private bool HasLostNetwork()
    {
        return OldNetwork != null
               && OldNetwork.IsConnected
               && !NewNetwork!.IsConnected;
    }
}
