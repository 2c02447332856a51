/*
 * Keeps the logged-in unit and its assigned incident in step with the repository's session, and
 * raises CurrentUnitChanged and CurrentIncidentChanged as they appear, change or go away. The
 * session's CadStateChanged drives everything: on Connected it takes the session's unit and its
 * assigned incident and hooks their ContentsChanged events, and on any other state it unhooks and
 * clears them. Unit content changes re-read the assigned incident to detect an add, replace or
 * remove. Both current fields are guarded by _lock, and events are raised only after the lock is
 * released. LoadAsync queues the shared subscription task on the runner, and Unload clears the
 * runner and the subscriptions.
 */
using DynamicData;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Internal.Context;
using Pelravel.Responder.Cad.Services.Internal.Models;
using Pelravel.Responder.Cad.Services.Internal.Models.Collection;
using Pelravel.Responder.Cad.Services.Internal.Models.Incident;
using Pelravel.Responder.Cad.Services.Internal.Models.Unit;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Cad.Services.Models.Subscriptions;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using System.Collections.Generic;
using System.Reactive.Linq;
using EventHandler = System.EventHandler;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public class CadService : ICadServiceInternal
{
    private readonly ILogger<CadService> _logger;
    private readonly ICadRepository _cadRepository;
    private readonly ICadSubscriptions _subscriptions;
    private readonly IPendingTaskRunner _subscriptionRunner;
    /// <summary>
    /// One task instance is shared: the runner executes it, while state changes and Unload reset
    /// its pending incident and unit sets.
    /// </summary>
    private readonly CadSetSubscriptionPendingTask _subscriptionTask;
    /// <summary>
    /// Guards both current fields; Monitor locks are reentrant, so the property setters can take it
    /// again inside the handlers' own lock blocks.
    /// </summary>
    private readonly object _lock = new object();
    private ICadIncident? _currentIncident;
    private ICadUnit? _currentUnit;

    public event EventHandler<EntityChangeArgs<ICadIncident>>? CurrentIncidentChanged;
    public event EventHandler<EntityChangeArgs<ICadUnit>>? CurrentUnitChanged;

    public CadService(ILogger<CadService> logger, ICadRepository cadRepository, IOptions<CadSettings> settings, IPendingTaskRunnerFactory pendingTaskRunnerFactory, 
        ICadSubscriptions subscriptions, IStreamingService streamingService)
    {
        _logger = logger;
        _cadRepository = cadRepository;
        _subscriptions = subscriptions;
        // The runner is built from the SubscriptionRunner settings, but the task is added to it
        // only in LoadAsync.
        _subscriptionRunner = pendingTaskRunnerFactory.Create(settings.Value.SubscriptionRunner);
        _subscriptionTask = new CadSetSubscriptionPendingTask(_logger, subscriptions, streamingService);
        // Subscribing here means state changes are handled from construction on, even before
        // LoadAsync runs.
        _cadRepository.CurrentSession.CadStateChanged += CurrentSessionOnCadStateChanged;
    }

    public ICadCurrentSessionInternal CurrentSessionInternal => _cadRepository.CurrentSession;
    public ICadCurrentSession CurrentSession => CurrentSessionInternal;

    public IObservable<IChangeSet<ICadIncident, string>> ConnectToIncidentChanges()
    {  
        // Transform only casts each internal incident to the public interface; the string keys
        // pass through unchanged.
        return _cadRepository.Incidents.ConnectToChanges().Transform(incident => (ICadIncident)incident);
    }

    public IObservable<IChangeSet<ICadUnit, string>> ConnectToUnitChanges()
    {   
        return _cadRepository.Units.ConnectToChanges().Transform(unit => (ICadUnit)unit);
    }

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

    public ICadCurrentUser CurrentUser => _cadRepository.CurrentCadUser;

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
    /// Clears old subscriptions first, then under the lock either sets up the unit and incident
    /// (Connected) or tears them down (any other state). The event args are built inside the lock
    /// but invoked after it, so handlers run without _lock held.
    /// </summary>
    private void CurrentSessionOnCadStateChanged(object? sender, CadState e)
    {
        EntityChangeArgs<ICadUnit>? entityChangeArgs = null;
        EntityChangeArgs<ICadIncident>? entityChangeArgs1 = null;
        RemoveSubscriptions();

        lock (_lock)
        {
            if (e == CadState.Connected)
            {
                CurrentUnit = CurrentSession.Session.CurrentUnit.Unit;
                CurrentUnit.ContentsChanged += UnitOnContentsChanged;
                // The Add args carry only the change type; listeners read CurrentUnit for the new
                // value.
                entityChangeArgs = new EntityChangeArgs<ICadUnit>(EntityChangeType.Add);
                var assignedIncident = CurrentUnit.AssignedIncidents.AssignedIncident;
                // A unit with no assigned incident raises only the unit event.
                if (assignedIncident?.Incident is not null)
                {
                    CurrentIncident = assignedIncident.Incident;
                    entityChangeArgs1 = new EntityChangeArgs<ICadIncident>(EntityChangeType.Add);
                    CurrentIncident.ContentsChanged += IncidentOnContentsChanged;
                }
            }
            else
            {
                if (CurrentUnit is not null)
                {
                    // Remove args carry the departing unit, because CurrentUnit is already null by
                    // the time listeners run.
                    entityChangeArgs = new EntityChangeArgs<ICadUnit>(CurrentUnit, EntityChangeType.Remove);
                    // Unhooking before clearing stops later edits of this unit from reaching
                    // UnitOnContentsChanged.
                    CurrentUnit.ContentsChanged -= UnitOnContentsChanged;
                    CurrentUnit = null;
                }

                if (CurrentIncident is not null)
                {
                    entityChangeArgs1 = new EntityChangeArgs<ICadIncident>(CurrentIncident, EntityChangeType.Remove);
                    CurrentIncident.ContentsChanged -= IncidentOnContentsChanged;
                    CurrentIncident = null;
                }
            }
        }

        // The unit event always fires before the incident event.
        if (entityChangeArgs is not null)
        {
            CurrentUnitChanged?.Invoke(this, entityChangeArgs);
        }

        if (entityChangeArgs1 is not null)
        {
            CurrentIncidentChanged?.Invoke(this, entityChangeArgs1);
        }
    }

    /// <summary>
    /// Re-evaluates the assignment on every content change of the current unit. Example: with
    /// incident A current, an assignment to B raises Replace carrying A and rehooks to B; an
    /// assignment to A again raises no incident event; no assignment raises Remove carrying A.
    /// </summary>
    private void UnitOnContentsChanged(object? sender, EventArgs e)
    {
        EntityChangeArgs<ICadIncident>? entityChangeArgs = null;

        lock (_lock)
        {
            var newIncident = CurrentUnit.AssignedIncidents.AssignedIncident?.Incident;
            if (newIncident is not null)
            {
                if (CurrentIncident is null)
                {
                    CurrentIncident = newIncident;
                    CurrentIncident.ContentsChanged += IncidentOnContentsChanged;
                    entityChangeArgs = new EntityChangeArgs<ICadIncident>(EntityChangeType.Add);
                }
                else if (!CurrentIncident.IncidentId.Equals(newIncident.IncidentId))
                {
                    // Incidents are compared by IncidentId, not by reference, so a new object with
                    // the same id keeps the old one current and raises nothing.
                    CurrentIncident.ContentsChanged -= IncidentOnContentsChanged;
                    entityChangeArgs = new EntityChangeArgs<ICadIncident>(CurrentIncident, EntityChangeType.Replace);
                    CurrentIncident = newIncident;
                    CurrentIncident.ContentsChanged += IncidentOnContentsChanged;
                }
            }
            else if (CurrentIncident is not null)
            {
                CurrentIncident.ContentsChanged -= IncidentOnContentsChanged;
                entityChangeArgs = new EntityChangeArgs<ICadIncident>(CurrentIncident, EntityChangeType.Remove);
                CurrentIncident = null;
            }
        }

        // The unit Update fires on every contents change, whether or not the incident changed, and
        // before any incident event.
        CurrentUnitChanged?.Invoke(this, new EntityChangeArgs<ICadUnit>(EntityChangeType.Update));
        if (entityChangeArgs is not null)
        {
            CurrentIncidentChanged?.Invoke(this, entityChangeArgs);
        }
    }

    /// <summary>
    /// Forwards any content change of the current incident as an Update with no entity attached.
    /// </summary>
    private void IncidentOnContentsChanged(object? sender, EventArgs e)
    {
        CurrentIncidentChanged?.Invoke(this, new EntityChangeArgs<ICadIncident>(EntityChangeType.Update));
    }

    public Task LoadAsync()
    {
        // Nothing is awaited here, so the returned task is already complete.
        _subscriptionRunner.Add(_subscriptionTask);
        return Task.CompletedTask;
    }

    public void Unload()
    {
        // The runner is cleared first, then the subscription sets are reset.
        _subscriptionRunner.Clear();
        RemoveSubscriptions();
    }

    /// <summary>
    /// Clears both the subscriber registry and the task's own copy of the ids, which is left
    /// holding empty sets.
    /// </summary>
    private void RemoveSubscriptions()
    {
        _subscriptions.ClearAll();
        _subscriptionTask.RemoveSubscriptions();
    }
}
