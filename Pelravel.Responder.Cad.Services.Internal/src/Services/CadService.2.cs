/*
 * Keeps the signed-in unit and its assigned incident as the current unit and incident, and turns
 * CAD state changes and content changes into CurrentUnitChanged and CurrentIncidentChanged events.
 * It also exposes the repository's incident and unit caches as change streams and snapshots. It
 * owns a CadSetSubscriptionPendingTask that sends the subscribed incident and unit ids over the
 * streaming service whenever ICadSubscriptions reports a change. _currentUnit and _currentIncident
 * are guarded by _lock, and each handler builds its event arguments inside the lock and raises the
 * events after leaving it. LoadAsync must run for the subscription task to be queued; Unload and
 * every CAD state change clear the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Internal.Models.Collection;
using Pelravel.Responder.Cad.Services.Internal.Models.Incident;
using Pelravel.Responder.Cad.Services.Internal.Models.Unit;
using Pelravel.Responder.Cad.Services.Internal.Context;
using Pelravel.Responder.Cad.Services.Internal.Models;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Cad.Services.Models.Subscriptions;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public class CadService : ICadServiceInternal
{
    private readonly ILogger<CadService> _logger;
    private readonly ICadRepository _cadRepository;
    private readonly ICadSubscriptions _subscriptions;

    /// <summary>
    /// Apart from the constructor, both are read and written only through the locked properties
    /// below.
    /// </summary>
    private ICadIncident? _currentIncident;
    private ICadUnit? _currentUnit;

    public event EventHandler<EntityChangeArgs<ICadIncident>>? CurrentIncidentChanged;
    public event EventHandler<EntityChangeArgs<ICadUnit>>? CurrentUnitChanged;

    private readonly object _lock = new();
    /// <summary>
    /// Runner created from CadSettings.SubscriptionRunner; it holds _subscriptionTask between
    /// LoadAsync and Unload.
    /// </summary>
    private readonly IPendingTaskRunner _subscriptionRunner;
    private readonly CadSetSubscriptionPendingTask _subscriptionTask;

    public CadService(
        ILogger<CadService> logger,
        ICadRepository cadRepository,
        IOptions<CadSettings> settings,
        IPendingTaskRunnerFactory pendingTaskRunnerFactory,
        ICadSubscriptions subscriptions,
        IStreamingService streamingService)
    {
        _logger = logger;
        _cadRepository = cadRepository;
        _subscriptions = subscriptions;
        _subscriptionRunner = pendingTaskRunnerFactory.Create(settings.Value.SubscriptionRunner);
        _subscriptionTask = new CadSetSubscriptionPendingTask(_logger, subscriptions, streamingService);

        // _cadRepository must be set first, because CurrentSession reads it. A session already
        // signed in at construction raises no events, so the handlers are hooked here directly for
        // the existing unit and incident.
        _currentUnit = CurrentSession.Session?.CurrentUnit.Unit;
        if (_currentUnit != null)
        {
            _currentUnit.ContentsChanged += UnitOnContentsChanged;
        }
        _currentIncident = CurrentUnit?.AssignedIncidents.AssignedIncident?.Incident;
        if (_currentIncident != null)
        {
            _currentIncident.ContentsChanged += IncidentOnContentsChanged;
        }
        // From here on, each CAD state change runs CurrentSessionOnCadStateChanged.
        _cadRepository.CurrentSession.CadStateChanged += CurrentSessionOnCadStateChanged;
    }

    public ICadCurrentSessionInternal CurrentSessionInternal => _cadRepository.CurrentSession;

    public ICadCurrentSession CurrentSession => CurrentSessionInternal;

    public IObservable<IChangeSet<ICadIncident, string>> ConnectToIncidentChanges()
    {
        // Transform only changes the item type to the public interface; keys stay the repository's
        // string keys.
        return _cadRepository.Incidents
            .ConnectToChanges()
            .Transform(incident => (ICadIncident)incident);
    }

    public IObservable<IChangeSet<ICadUnit, string>> ConnectToUnitChanges()
    {
        return _cadRepository.Units
            .ConnectToChanges()
            .Transform(unit => (ICadUnit)unit);
    }

    /// <summary>
    /// Locking keeps readers on other threads from seeing a half-done swap. C# locks are reentrant,
    /// so the handlers below can call these setters while they already hold _lock.
    /// </summary>
    public ICadIncident? CurrentIncident
    {
        get
        {
            lock (_lock)
            {
                return _currentIncident;
            }
        }
        private set
        {
            lock (_lock)
            {
                _currentIncident = value;
            }
        }
    }

    public ICadUnit? CurrentUnit
    {
        get
        {
            lock (_lock)
            {
                return _currentUnit;
            }
        }
        private set
        {
            lock (_lock)
            {
                _currentUnit = value;
            }
        }
    }

    public ICadCurrentUser? CurrentUser => _cadRepository.CurrentCadUser;

    public bool Unsubscribe<T>(object subscriber) where T : ICadSubscribable
    {
        return _subscriptions.Unsubscribe<T>(subscriber);
    }

    public IReadOnlyCollection<ICadIncident> GetCurrentIncidents()
    {
        return _cadRepository.Incidents.GetCurrentEntities();
    }

    public IReadOnlyCollection<ICadUnit> GetCurrentUnits()
    {
        return _cadRepository.Units.GetCurrentEntities();
    }

    /// <summary>
    /// Signed rebuilds the current unit and incident from the session. Any other state is treated
    /// as leaving: both are removed and their old values are reported.
    /// </summary>
    private void CurrentSessionOnCadStateChanged(object? sender, CadState e)
    {
        EntityChangeArgs<ICadUnit>? unitEvent = null;
        EntityChangeArgs<ICadIncident>? incidentEvent = null;
        // Runs before the state is examined, so subscriptions are cleared on every state change,
        // including signing in again.
        RemoveSubscriptions();
        lock (_lock)
        {
            if (e == CadState.Signed)
            {
                // Session is assumed to be non-null whenever the state is Signed.
                CurrentUnit = CurrentSession.Session!.CurrentUnit.Unit;
                CurrentUnit.ContentsChanged += UnitOnContentsChanged;

                // Added arguments carry only the change type; listeners read the new value from
                // CurrentUnit.
                unitEvent = new EntityChangeArgs<ICadUnit>(EntityChangeType.Added);
                var assignedIncident = CurrentUnit.AssignedIncidents.AssignedIncident;
                if (assignedIncident?.Incident != null)
                {
                    CurrentIncident = assignedIncident.Incident;
                    incidentEvent = new EntityChangeArgs<ICadIncident>(EntityChangeType.Added);
                    CurrentIncident.ContentsChanged += IncidentOnContentsChanged;
                }
            }
            else
            {
                if (CurrentUnit != null)
                {
                    // Removed arguments carry the old unit, because CurrentUnit is already null by
                    // the time listeners run.
                    unitEvent = new EntityChangeArgs<ICadUnit>(CurrentUnit, EntityChangeType.Removed);
                    CurrentUnit.ContentsChanged -= UnitOnContentsChanged;
                    CurrentUnit = null;
                }

                if (CurrentIncident != null)
                {
                    incidentEvent = new EntityChangeArgs<ICadIncident>(CurrentIncident, EntityChangeType.Removed);
                    CurrentIncident.ContentsChanged -= IncidentOnContentsChanged;
                    CurrentIncident = null;
                }
            }
        }

        // The unit event is raised before the incident event, and both are raised after _lock is
        // released.
        if (unitEvent != null)
        {
            CurrentUnitChanged?.Invoke(this, unitEvent);
        }
        if (incidentEvent != null)
        {
            CurrentIncidentChanged?.Invoke(this, incidentEvent);
        }
    }

    /// <summary>
    /// Compares the unit's assigned incident with CurrentIncident by IncidentId. For example, with
    /// CurrentIncident A and the unit now assigned B, A is unhooked, a MappingChanged event
    /// carrying A is built, and B becomes current and is hooked. If the id is unchanged, no
    /// incident event is raised.
    /// </summary>
    private void UnitOnContentsChanged(object? sender, EventArgs e)
    {
        EntityChangeArgs<ICadIncident>? incidentEvent = null;
        lock (_lock)
        {
            // CurrentUnit is assumed to be non-null because this handler is hooked only to the
            // current unit.
            var incident = CurrentUnit!.AssignedIncidents.AssignedIncident?.Incident;
            if (incident != null)
            {
                if (CurrentIncident == null)
                {
                    CurrentIncident = incident;
                    CurrentIncident.ContentsChanged += IncidentOnContentsChanged;
                    incidentEvent = new EntityChangeArgs<ICadIncident>(EntityChangeType.Added);
                }
                else if (!CurrentIncident.IncidentId.Equals(incident.IncidentId))
                {
                    CurrentIncident.ContentsChanged -= IncidentOnContentsChanged;
                    incidentEvent = new EntityChangeArgs<ICadIncident>(CurrentIncident, EntityChangeType.MappingChanged);
                    CurrentIncident = incident;
                    CurrentIncident.ContentsChanged += IncidentOnContentsChanged;
                }
            }
            else if (CurrentIncident != null)
            {
                CurrentIncident.ContentsChanged -= IncidentOnContentsChanged;
                incidentEvent = new EntityChangeArgs<ICadIncident>(CurrentIncident, EntityChangeType.Removed);
                CurrentIncident = null;
            }
        }

        // A Changed unit event is raised on every content change of the unit, before any incident
        // event.
        CurrentUnitChanged?.Invoke(this, new EntityChangeArgs<ICadUnit>(EntityChangeType.Changed));
        if (incidentEvent != null)
        {
            CurrentIncidentChanged?.Invoke(this, incidentEvent);
        }
    }

    /// <summary>
    /// Forwards each content change of the current incident as a Changed event that carries no
    /// value.
    /// </summary>
    private void IncidentOnContentsChanged(object? sender, EventArgs e)
    {
        CurrentIncidentChanged?.Invoke(this, new EntityChangeArgs<ICadIncident>(EntityChangeType.Changed));
    }
    
    /// <summary>
    /// Queues the subscription task and returns at once; the ids are sent when the runner executes
    /// the task.
    /// </summary>
    public Task LoadAsync()
    {
        _subscriptionRunner.Add(_subscriptionTask);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Clears the runner first so it no longer holds the task, then empties the subscriptions.
    /// </summary>
    public void Unload()
    {
        _subscriptionRunner.Clear();
        RemoveSubscriptions();
    }

    /// <summary>
    /// Clears the registrations in ICadSubscriptions and resets the task's ids to empty sets; the
    /// task is not marked pending here.
    /// </summary>
    private void RemoveSubscriptions()
    {
        _subscriptions.ClearAll();
        _subscriptionTask.RemoveSubscriptions();
    }
}

/// <summary>
/// Turns ICadSubscriptions changes into a CadSubscription of incident and unit ids, and sends it
/// over the streaming service when the pending-task runner executes it. _subscriptions is guarded
/// by _lock.
/// </summary>
public class CadSetSubscriptionPendingTask : BasePendingTask
{
    private readonly ICadSubscriptions _cadSubscriptions;
    private readonly IStreamingService _streamingService;
    private readonly object _lock = new();

    private Core.GatewayClients.Generated.Streaming.CadSubscription _subscriptions;

    public CadSetSubscriptionPendingTask(ILogger logger, ICadSubscriptions cadSubscriptions, IStreamingService streamingService)
        : base(logger)
    {
        _cadSubscriptions = cadSubscriptions;
        _streamingService = streamingService;

        // Starts with empty id sets, so an execution before any change sends an empty
        // subscription.
        _subscriptions = CleanSubscriptions();
        _cadSubscriptions.SubscriptionsChanged += CadSubscriptionsOnSubscriptionsChanged;
    }

    private void CadSubscriptionsOnSubscriptionsChanged(object? sender, EventArgs e)
    {
        // Reads the full current set of subscriptions rather than a difference, so each update
        // replaces both id lists.
        _cadSubscriptions.GetSubscriptions(out var sensorIncidents, out var sensorUnits);
        UpdateSubscriptions(sensorIncidents, sensorUnits);
    }

    private void UpdateSubscriptions(IReadOnlyCollection<ICadIncident> cadSubscriptionsSubscribedIncidents,
        IReadOnlyCollection<ICadUnit> cadSubscriptionsSubscribedUnits)
    {
        lock (_lock)
        {
            // The lists are written into the existing object. For example, subscribed incidents
            // with ids X and Y give IncidentDetails [X, Y], in that order.
            _subscriptions.IncidentDetails = cadSubscriptionsSubscribedIncidents.Select(x => x.IncidentId).ToList();
            _subscriptions.UnitDetails = cadSubscriptionsSubscribedUnits.Select(x => x.UnitId).ToList();
        }
        // The task is marked pending only after the lock is released, so the runner sends the ids
        // just written.
        SetPending(true);
    }

    protected override async Task DoExecuteAsync(CancellationToken cancellationToken)
    {
        Core.GatewayClients.Generated.Streaming.CadSubscription cadSubscription;
        lock (_lock)
        {
            // Only the reference is copied under the lock, because await cannot appear inside a
            // lock block.
            cadSubscription = _subscriptions;
        }
        var request = CreateEventSubscriptionUpdateRequest(cadSubscription);
        await _streamingService.SendRequestAsync(request, cancellationToken);
    }
    
    public void RemoveSubscriptions()
    {
        lock (_lock)
        {
            // Swapping in a fresh object leaves unchanged any object that DoExecuteAsync has
            // already taken.
            _subscriptions = CleanSubscriptions();
        }
    }

    private EventSubscriptionUpdateRequest CreateEventSubscriptionUpdateRequest(Core.GatewayClients.Generated.Streaming.CadSubscription subscriptions)
    {
        // Each call creates new GUID strings for RequestId and CorrelationId.
        var eventSubscriptionUpdateRequest = new EventSubscriptionUpdateRequest
        {
            RequestId = Guid.NewGuid().ToString(),
            Payload = new EventSubscriptionUpdateRequestPayload
            {
                Cad = subscriptions,
                CorrelationId = Guid.NewGuid().ToString()
            }
        };
        return eventSubscriptionUpdateRequest;
    }

    private static Core.GatewayClients.Generated.Streaming.CadSubscription CleanSubscriptions()
    {
        // The empty collections are HashSet instances, whereas UpdateSubscriptions assigns lists.
        return new Core.GatewayClients.Generated.Streaming.CadSubscription
        {
            IncidentDetails = new HashSet<string>(),
            UnitDetails = new HashSet<string>()
        };
    }
}
