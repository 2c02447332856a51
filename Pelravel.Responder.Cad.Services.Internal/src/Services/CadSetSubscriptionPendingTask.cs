/*
 * Sends the set of subscribed CAD incidents and units over the streaming gateway as an
 * event-subscription update request. Each change in ICadSubscriptions copies the subscribed
 * incident and unit ids into a new CadSubscription swapped in under _lock and then marks the task
 * pending. DoExecuteAsync takes that object and sends it with fresh request ids, and
 * RemoveSubscriptions swaps in empty sets.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Subscriptions;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public class CadSetSubscriptionPendingTask : BasePendingTask
{
    

    private readonly ICadSubscriptions _cadSubscriptions;
    private readonly IStreamingService _streamingService;
    /// <summary>
    /// Latest incident and unit ids to send; replaced or rewritten only under _lock.
    /// </summary>
    private CadSubscription _subscriptions;
    private readonly object _lock = new object();

    public CadSetSubscriptionPendingTask(ILogger logger, ICadSubscriptions cadSubscriptions, IStreamingService streamingService) : base(logger)
    {
        _cadSubscriptions = cadSubscriptions;
        _streamingService = streamingService;
        // Starting with empty sets means a run before any change sends an empty subscription.
        _subscriptions = CleanSubscriptions();
        _cadSubscriptions.SubscriptionsChanged += CadSubscriptionsOnSubscriptionsChanged;
    }

    private void CadSubscriptionsOnSubscriptionsChanged(object? sender, EventArgs e)
    {
        _cadSubscriptions.GetSubscriptions(out var cadSubscriptionsSubscribedIncidents, out var cadSubscriptionsSubscribedUnits);
        UpdateSubscriptions(cadSubscriptionsSubscribedIncidents, cadSubscriptionsSubscribedUnits);
    }

    private void UpdateSubscriptions(IReadOnlyCollection<ICadIncident> cadSubscriptionsSubscribedIncidents, IReadOnlyCollection<ICadUnit> cadSubscriptionsSubscribedUnits)
    {
        lock (_lock)
        {
            // ToList keeps the given order and any repeated ids; for example, incidents with ids X
            // and Y become [X, Y].
            _subscriptions = new CadSubscription
            {
                IncidentDetails =cadSubscriptionsSubscribedIncidents.Select(x => x.IncidentId).ToList(),
                UnitDetails = cadSubscriptionsSubscribedUnits.Select(x => x.UnitId).ToList()
            };
        }

        // SetPending is called only after the lock is released.
        SetPending();
    }

    protected override async Task DoExecuteAsync(CancellationToken cancellationToken)
    {
        CadSubscription cadSubscription;
        lock (_lock)
        {
            // Only the reference is read under the lock; C# forbids await inside a lock block, so
            // the request is built and sent after it.
            cadSubscription = _subscriptions;
        }

        var eventSubscriptionUpdateRequest = CreateEventSubscriptionUpdateRequest(cadSubscription);

        await _streamingService.SendRequestAsync(eventSubscriptionUpdateRequest, cancellationToken);
    }

    public void RemoveSubscriptions()
    {
        lock (_lock)
        {
            // Replacing the object rather than emptying it leaves a reference already taken by
            // DoExecuteAsync holding the ids it read.
            _subscriptions = CleanSubscriptions();
        }
    }

    private EventSubscriptionUpdateRequest CreateEventSubscriptionUpdateRequest(CadSubscription subscriptions)
    {
        // RequestId and CorrelationId are new GUID strings on every send, so no two requests share
        // them.
        return new EventSubscriptionUpdateRequest()
        {
            RequestId = Guid.NewGuid().ToString(),
                Payload = new EventSubscriptionUpdateRequestPayload()
                {
                    Cad = subscriptions,
                    CorrelationId = Guid.NewGuid().ToString()
                }
        };
        }

    private static CadSubscription CleanSubscriptions()
    {
        return new CadSubscription
        {
            IncidentDetails = new HashSet<string>(),
            UnitDetails = new HashSet<string>()
        };
    }
}
