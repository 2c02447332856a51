/*
 * Exposes the dispatch data of the current session and follows the responder's own unit and its
 * assigned incident. Incident and unit collections come from the repository, either as change
 * streams or as snapshots. When the session's dispatch state changes, subscriptions are cleared
 * and the current unit and incident are set or cleared. Later changes to the unit can swap the
 * incident, and changes to the incident are passed on. State is updated under one lock, and change
 * events are raised after it is released; LoadAsync queues the subscription task and Unload clears
 * it.
 */
using DynamicData;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Session;
using Pelravel.Responder.App.Services.Cad.Models.Subscriptions;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Context;
using Pelravel.Responder.App.Services.Internal.Cad.Models;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

/// <inheritdoc />
public class CadService : ICadServiceInternal
{
    private readonly ILogger<CadService> _logger;
    private readonly ICadRepository _cadRepository;
    private readonly ICadSubscriptions _subscriptions;
    private readonly IPendingTaskRunner _subscriptionRunner;
    private readonly CadSetSubscriptionPendingTask _subscriptionTask;
    private ICadIncident? _currentIncident;
    private ICadUnit? _currentUnit;
    private readonly object _lock = new();

    /// <inheritdoc />
    public CadService(ILogger<CadService> logger, ICadRepository cadRepository, IOptions<CadSettings> settings, IPendingTaskRunnerFactory pendingTaskRunnerFactory, ICadSubscriptions subscriptions, IStreamingService streamingService)
    {
        _logger = logger;
        _cadRepository = cadRepository;
        _subscriptions = subscriptions;
        // The runner built from the SubscriptionRunner settings drives the single subscription
        // task created below.
        _subscriptionRunner = pendingTaskRunnerFactory.Create(settings.Value.SubscriptionRunner);
        _subscriptionTask = new CadSetSubscriptionPendingTask(_logger, subscriptions, streamingService);

        // Subscribed for the service's lifetime; this handler is the only place where the current
        // unit is set.
        _cadRepository.CurrentSession.CadStateChanged += CurrentSessionOnCadStateChanged;
    }

    /// <inheritdoc />
    public ICadCurrentSessionInternal CurrentSessionInternal => _cadRepository.CurrentSession;

    /// <inheritdoc />
    public ICadCurrentSession CurrentSession => CurrentSessionInternal;

    /// <inheritdoc />
    public IObservable<IChangeSet<ICadIncident, string>> ConnectToIncidentChanges()
    {
        // Transform maps each change to the interface type, so subscribers see adds, updates and
        // removals keyed by string id.
        return _cadRepository.Incidents.ConnectToChanges().Transform(incident => incident as ICadIncident);
    }

    /// <inheritdoc />
    public IObservable<IChangeSet<ICadUnit, string>> ConnectToUnitChanges()
    {
        return _cadRepository.Units.ConnectToChanges().Transform(unit => unit as ICadUnit);
    }

    /// <inheritdoc />
    public event EventHandler<EntityChangeArgs<ICadIncident>>? CurrentIncidentChanged;

    /// <inheritdoc />
    public event EventHandler<EntityChangeArgs<ICadUnit>>? CurrentUnitChanged;

    /// <inheritdoc />
    public ICadIncident? CurrentIncident
    {
        // The private setters also take _lock; nesting them inside the handlers' lock works
        // because Monitor locks are re-entrant.
        get { lock (_lock) { return _currentIncident; } }
        private set { lock (_lock) { _currentIncident = value; } }
    }

    /// <inheritdoc />
    public ICadUnit? CurrentUnit
    {
        get { lock (_lock) { return _currentUnit; } }
        private set { lock (_lock) { _currentUnit = value; } }
    }

    /// <inheritdoc />
    public ICadCurrentUser CurrentUser => _cadRepository.CurrentCadUser;

    /// <inheritdoc />
    public bool Unsubscribe<T>(object subscriber) where T : ICadSubscribable
    {
        return _subscriptions.Unsubscribe<T>(subscriber);
    }

    /// <inheritdoc />
    public IReadOnlyCollection<ICadIncident> GetCurrentIncidents() => _cadRepository.Incidents.GetCurrentEntities();

    /// <inheritdoc />
    public IReadOnlyCollection<ICadUnit> GetCurrentUnits() => _cadRepository.Units.GetCurrentEntities();

    private void CurrentSessionOnCadStateChanged(object? sender, CadState e)
    {
        EntityChangeArgs<ICadIncident>? incidentChangeArgs = null;
        EntityChangeArgs<ICadUnit>? unitChangeArgs = null;

        // Subscriptions are cleared on every state change, connected or not, before the current
        // unit and incident are rebuilt.
        RemoveSubscriptions();

        lock (_lock)
        {
            if (e == CadState.BookedOn)
            {
                // Assumes a connected session always has a current unit. Added args carry no
                // entity, so listeners read CurrentUnit.
                CurrentUnit = CurrentSession.Session.CurrentUnit!.Unit;
                CurrentUnit.ContentsChanged += UnitOnContentsChanged;
                unitChangeArgs = new EntityChangeArgs<ICadUnit>(EntityChangeType.Added);

                // An incident already assigned at connect time becomes current right away, and its
                // model changes are followed.
                if (CurrentUnit.AssignedIncidents.AssignedIncident?.Incident is ICadIncident incident)
                {
                    CurrentIncident = incident;
                    incidentChangeArgs = new EntityChangeArgs<ICadIncident>(EntityChangeType.Added);
                    CurrentIncident.ModelChanged += ModelOnContentsChanged;
                }
            }
            else
            {
                if (CurrentUnit != null)
                {
                    // Removed args carry the old unit because the property is cleared right after.
                    // The handler is detached so the old unit raises nothing here.
                    unitChangeArgs = new EntityChangeArgs<ICadUnit>(CurrentUnit, EntityChangeType.Removed);
                    CurrentUnit.ContentsChanged -= UnitOnContentsChanged;
                    CurrentUnit = null;
                }

                if (CurrentIncident != null)
                {
                    incidentChangeArgs = new EntityChangeArgs<ICadIncident>(CurrentIncident, EntityChangeType.Removed);
                    CurrentIncident.ModelChanged -= ModelOnContentsChanged;
                    CurrentIncident = null;
                }
            }
        }

        // Events are raised after the lock is released, unit first and then incident, so listeners
        // can read the properties without blocking.
        if (unitChangeArgs != null)
        {
            CurrentUnitChanged?.Invoke(this, unitChangeArgs);
        }

        RaiseCurrentIncidentChanges(incidentChangeArgs);
    }

    /// <summary>
    /// Keeps CurrentIncident in step with the unit's assignment. For example, if incident A is
    /// current and the unit is now assigned B, A is detached, a Replaced event carrying A is
    /// raised, and B is followed. If the ids match, nothing changes for the incident.
    /// </summary>
    private void UnitOnContentsChanged(object? sender, EventArgs e)
    {
        EntityChangeArgs<ICadIncident>? incidentChangeArgs = null;

        lock (_lock)
        {
            if (CurrentUnit.AssignedIncidents.AssignedIncident?.Incident is ICadIncident incident)
            {
                if (CurrentIncident == null)
                {
                    CurrentIncident = incident;
                    CurrentIncident.ModelChanged += ModelOnContentsChanged;
                    incidentChangeArgs = new EntityChangeArgs<ICadIncident>(EntityChangeType.Added);
                }
                else if (!CurrentIncident.IncidentId.Equals(incident.IncidentId))
                {
                    CurrentIncident.ModelChanged -= ModelOnContentsChanged;
                    incidentChangeArgs = new EntityChangeArgs<ICadIncident>(CurrentIncident, EntityChangeType.Replaced);
                    CurrentIncident = incident;
                    CurrentIncident.ModelChanged += ModelOnContentsChanged;
                }
            }
            else
            {
                // When the unit no longer has an assigned incident, the current one is cleared
                // with a Removed event.
                if (CurrentIncident != null)
                {
                    CurrentIncident.ModelChanged -= ModelOnContentsChanged;
                    incidentChangeArgs = new EntityChangeArgs<ICadIncident>(CurrentIncident, EntityChangeType.Removed);
                    CurrentIncident = null;
                }
            }
        }

        // A unit Changed event is raised on every contents change, even when the incident stays
        // the same.
        CurrentUnitChanged?.Invoke(this, new EntityChangeArgs<ICadUnit>(EntityChangeType.Changed));
        RaiseCurrentIncidentChanges(incidentChangeArgs);
    }

    private void ModelOnContentsChanged(object? sender, EventArgs e)
    {
        // Any change inside the followed incident is passed on as a Changed event that carries no
        // entity.
        RaiseCurrentIncidentChanges(new EntityChangeArgs<ICadIncident>(EntityChangeType.Changed));
    }

    private void RaiseCurrentIncidentChanges(EntityChangeArgs<ICadIncident>? incidentChangeArgs)
    {
        if (incidentChangeArgs != null)
        {
            CurrentIncidentChanged?.Invoke(this, incidentChangeArgs);
        }
    }

    /// <inheritdoc />
    public Task LoadAsync()
    {
        // Queues the subscription task on the runner; the returned task is already complete, so
        // loading does not wait for subscriptions.
        _subscriptionRunner.Add(_subscriptionTask);
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public void Unload()
    {
        _subscriptionRunner.Clear();
        RemoveSubscriptions();
    }

    private void RemoveSubscriptions()
    {
        _subscriptions.ClearAll();
        // Clears both the shared subscription store and whatever the pending task had set up.
        _subscriptionTask.RemoveSubscriptions();
    }
};
