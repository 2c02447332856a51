/*
 * Keeps the incident and unit IDs the user follows and sends them to the streaming server as an
 * event subscription update. A change event from ICadSubscriptions rebuilds the ID lists under
 * _lock and calls SetPending. When DoExecuteAsync runs, it reads the stored subscription and sends
 * one request. RemoveSubscriptions swaps in empty sets without marking the task pending.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Subscriptions;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

public class CadSetSubscriptionPendingTask : BasePendingTask
{
    private readonly ICadSubscriptions _cadSubscriptions;
    private readonly IStreamingService _streamingService;

    private CadSubscription _subscriptions;
    private readonly object _lock = new();

    public CadSetSubscriptionPendingTask(ILogger logger, ICadSubscriptions cadSubscriptions, IStreamingService streamingService)
        : base(logger)
    {
        _cadSubscriptions = cadSubscriptions;
        _streamingService = streamingService;

        // Starts with empty sets, so a send before any change event carries an empty subscription
        // rather than null lists.
        _subscriptions = CleanSubscriptions();

        _cadSubscriptions.SubscriptionsChanged += CadSubscriptionsOnSubscriptionsChanged;
    }

    private void CadSubscriptionsOnSubscriptionsChanged(object? sender, EventArgs e)
    {
        _cadSubscriptions.GetSubscriptions(out var incidents, out var units);
        
        UpdateSubscriptions(incidents, units);
    }

    private void UpdateSubscriptions(IReadOnlyCollection<ICadIncident> cadSubscriptionsSubscribedIncidents, IReadOnlyCollection<ICadUnit> cadSubscriptionsSubscribedUnits)
    {
        lock (_lock)
        {
            // Select keeps source order and any duplicate IDs; an empty collection yields an empty
            // list, which subscribes to nothing.
            _subscriptions = new CadSubscription
            {
                IncidentDetails = cadSubscriptionsSubscribedIncidents.Select(x => x.IncidentId).ToList(),
                UnitDetails = cadSubscriptionsSubscribedUnits.Select(x => x.UnitId).ToList()
            };
        }
        
        // Called after the lock is released, so base-class work never runs while _lock is held.
        SetPending();
    }

    protected override async Task DoExecuteAsync(CancellationToken cancellationToken)
    {
        CadSubscription subscriptions;
        
        lock (_lock)
        {
            // Only the reference is taken under the lock, because an await is not allowed inside a
            // lock statement.
            subscriptions = _subscriptions;
        }
        
        var request = CreateEventSubscriptionUpdateRequest(subscriptions);
        await _streamingService.SendRequestAsync(request, cancellationToken);
    }

    public void RemoveSubscriptions()
    {
        lock (_lock)
        {
            // No SetPending here, so the empty subscription goes out only the next time the task
            // executes.
            _subscriptions = CleanSubscriptions();
        }
    }

    private EventSubscriptionUpdateRequest CreateEventSubscriptionUpdateRequest(CadSubscription subscriptions)
    {
        // Each send gets fresh GUIDs, so repeated sends of the same lists are still distinct
        // requests.
        return new EventSubscriptionUpdateRequest
        {
            RequestId = Guid.NewGuid().ToString(),
            Payload = new EventSubscriptionUpdateRequestPayload
            {
                Cad = subscriptions,
                CorrelationId = Guid.NewGuid().ToString(),
            },
        };
    }

    private static CadSubscription CleanSubscriptions()
    {
        return new CadSubscription
        {
            IncidentDetails = new HashSet<string>(),
            UnitDetails = new HashSet<string>(),
        };
    }
}
