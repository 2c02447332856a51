/*
 * Tracks the dispatch connection status from the event-subscription status responses on the
 * streaming gateway. It resets to Uninitialized when the session ends or the CAD state becomes
 * NotLoggedIn or Unavailable. Every change goes through TryUpdateStatus, which under _lock
 * compares, logs and stores the status and recomputes the disconnect time. StatusChanged fires
 * afterwards, outside the lock, and only when the status actually changed.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public class CadStatusService : ICadStatusService, ISessionAware
{
    private readonly ILogger<CadStatusService> _logger;
    /// <summary>
    /// Starts Uninitialized and returns there on every reset.
    /// </summary>
    private CadStatus _status;
    /// <summary>
    /// Time the link was seen going down; it is null while the status is Connected or
    /// Uninitialized.
    /// </summary>
    private DateTimeOffset? _disconnectedAt;
    private readonly object _lock = new object();

    public event EventHandler? StatusChanged;

    public CadStatusService(ILogger<CadStatusService> logger, IStreamingResponseRegister streamingResponseRegister, ICadService cadService)
    {
        _logger = logger;
        _status = CadStatus.Uninitialized;
        
        // Other CAD states, including Connected, are ignored here; only gateway responses move the
        // status to Connected.
        cadService.CurrentSession.CadStateChanged += OnCadStateChanged;
        
        streamingResponseRegister.RegisterForResponse<EventSubscriptionStatusResponse>(EventSubscriptionStatusResponseHandler);
    }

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
        switch (state)
        {
            case CadState.NotLoggedIn:
            case CadState.Unavailable:
                Reset();
                break;
        }
    }

    private void Reset()
    {
        if (TryUpdateStatus(CadStatus.Uninitialized))
        {
            FireStatusChanged();
        }
    }

    private Task EventSubscriptionStatusResponseHandler(EventSubscriptionStatusResponse response, CancellationToken cancellationToken)
    {
        // Completes synchronously; the cancellation token is not used.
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
            // Repeated values are dropped: receiving Up twice gives one Connected change and one
            // StatusChanged.
            statusChanged = _status != newStatus;
            if (statusChanged)
            {
                _logger.LogInformation("Cad status changed from {OldStatus} to {NewStatus}",_status, newStatus);
                _status = newStatus;
                UpdateDisconnectedAtUnsafe(newStatus);
            }
        }

        return statusChanged;
    }

    /// <summary>
    /// The caller must hold _lock. Disconnecting keeps an earlier time: after Up then Reset the
    /// time is now, and Dead followed by Reset keeps the Dead time. Dead always stamps a new time,
    /// and Connected or Uninitialized clears it.
    /// </summary>
    private void UpdateDisconnectedAtUnsafe(CadStatus newStatus)
    {
        _disconnectedAt = newStatus switch
        {
            CadStatus.Connected => null,
            CadStatus.Disconnecting => _disconnectedAt ?? DateTimeOffset.Now,
            CadStatus.Disconnected => DateTimeOffset.Now,
            _ => null
        };
        
        _logger.LogInformation("Cad status disconnected at {DisconnectedTime}",_disconnectedAt);
    }

    private static CadStatus ToCadStatus(EventSubscriptionStatusResponsePayloadStatus status)
    {
        // Unmapped values fall back to Uninitialized, which also clears the disconnect time.
        return status switch
        {
            EventSubscriptionStatusResponsePayloadStatus.Up => CadStatus.Connected,
            EventSubscriptionStatusResponsePayloadStatus.Reset => CadStatus.Disconnecting,
            EventSubscriptionStatusResponsePayloadStatus.Dead => CadStatus.Disconnected,
            _ => CadStatus.Uninitialized
        };
    }

    private void FireStatusChanged()
    {
        StatusChanged?.Invoke(this, EventArgs.Empty);
    }
}
