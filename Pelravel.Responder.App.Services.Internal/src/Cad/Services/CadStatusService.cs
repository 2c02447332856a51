/*
 * Tracks the dispatch connection status from the server's event-subscription status messages,
 * along with when the link was last seen dropping. Status responses are mapped to CadStatus. A
 * session ending, or the CAD state falling back to NotConnected or Connecting, resets the status
 * to Unknown. Every path goes through TryUpdateStatus, which changes _status and _disconnectedAt
 * together under _lock. StatusChanged is raised only on a real change, after the lock is released.
 */
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

public class CadStatusService : ICadStatusService, ISessionAware
{
    private readonly ILogger<CadStatusService> _logger;

    private readonly object _lock = new();

    private CadStatus _status;
    private DateTimeOffset? _disconnectedAt;

    public CadStatusService(ILogger<CadStatusService> logger,
        IStreamingResponseRegister streamingResponseRegister,
        ICadService cadService)
    {
        _logger = logger;

        _status = CadStatus.Unknown;

        // Hooks only the CurrentSession object held when this service is built.
        cadService.CurrentSession.CadStateChanged += OnCadStateChanged;
        
        streamingResponseRegister.RegisterForResponse<EventSubscriptionStatusResponse>(EventSubscriptionStatusResponseHandler);
    }

    public event EventHandler? StatusChanged;

    public CadStatus Status
    {
        get
        {
            lock (_lock)
            {
                return _status;
            }
        }
    }

    public DateTimeOffset? DisconnectedAt
    {
        get 
        { 
            lock (_lock)
            {
                return _disconnectedAt;
            }
        }
    }

    public void SessionEnding()
    {
        Reset();
    }

    private void OnCadStateChanged(object? sender, CadState state)
    {
        if (state is CadState.BookedOff or CadState.BookingOn)
        {
            Reset();
        }
    }

    private void Reset()
    {
        if (TryUpdateStatus(CadStatus.Unknown))
        {
            FireStatusChanged();
        }
    }

    private Task EventSubscriptionStatusResponseHandler(EventSubscriptionStatusResponse response, CancellationToken cancellationToken)
    {
        UpdateCadStatus(response.Payload.Status);

        return Task.CompletedTask;
    }

    private void UpdateCadStatus(EventSubscriptionStatusResponsePayloadStatus status)
    {
        var cadStatus = ToCadStatus(status);
        
        if (TryUpdateStatus(cadStatus))
        {
            FireStatusChanged();
        }
    }

    private bool TryUpdateStatus(CadStatus newStatus)
    {
        bool statusChanged;
            
        lock (_lock)
        {
            // A repeated message with the same status is ignored, so listeners see one event per
            // real transition.
            statusChanged = _status != newStatus;

            if (statusChanged)
            {
                _logger.LogInformation("Cad status changed from {OldStatus} to {NewStatus}", _status, newStatus);

                _status = newStatus;

                UpdateDisconnectedAtUnsafe(newStatus);
            }
        }
            
        return statusChanged;
    }

    /// <summary>
    /// The caller must already hold _lock, as TryUpdateStatus does.
    /// </summary>
    private void UpdateDisconnectedAtUnsafe(CadStatus newStatus)
    {
        // Example: Disconnected at time T sets T, and a following FullyConnected keeps T. If
        // PartiallyConnected or Unknown comes in between, the value is cleared to null, and the
        // later FullyConnected stamps the current time.
        _disconnectedAt = newStatus switch
        {
            CadStatus.Connected => _disconnectedAt ?? DateTimeOffset.Now,
            CadStatus.Disconnected => DateTimeOffset.Now,
            _ => null,
        };
        
        _logger.LogInformation("Cad status disconnected at {DisconnectedTime}", _disconnectedAt);
    }

    private static CadStatus ToCadStatus(EventSubscriptionStatusResponsePayloadStatus status)
    {
        // Any other value maps to Unknown, which clears DisconnectedAt to null.
        return status switch
        {
            EventSubscriptionStatusResponsePayloadStatus.SubscriptionStarting => CadStatus.Reconnecting,
            EventSubscriptionStatusResponsePayloadStatus.SubscriptionActive => CadStatus.Connected,
            EventSubscriptionStatusResponsePayloadStatus.SubscriptionClosed => CadStatus.Disconnected,
            _ => CadStatus.Unknown,
        };
    }

    private void FireStatusChanged()
    {
        // Subscribers run on whichever thread delivered the status response or the CAD state
        // change.
        StatusChanged?.Invoke(this, EventArgs.Empty);
    }
}
