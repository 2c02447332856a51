/*
 * Holds the in-memory CAD state (current session, incidents and units) and mirrors server updates
 * into storage. Most update methods first wait until coded values are provisioned, then apply the
 * change in memory under one shared lock, then write or remove the stored copy outside that lock.
 * LoadAsync rebuilds memory from storage at start. On any failure it logs, unloads both
 * collections and clears the entity stores, so the next start begins empty. Callers reach entities
 * through counted references that they must dispose.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Dtos;
using Pelravel.Responder.Cad.Services.Internal.Distribution;
using Pelravel.Responder.Cad.Services.Internal.Models.Incident;
using Pelravel.Responder.Cad.Services.Internal.Models.Unit;
using Pelravel.Responder.Cad.Services.Internal.Repositories;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using System;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Collection;

public class CadRepository : ICadRepository, ICadModelReferenceServiceInternal, ICadUpdateHandler, ISessionAware
{
    private readonly ILogger<CadRepository> _logger;
    private readonly ICadContextInternal _context;
    private readonly ICadSessionRepository _sessionRepository;
    private readonly ICadIncidentRepository _incidentRepository;
    private readonly ICadUnitRepository _unitRepository;
    private readonly ICadPremiseHazardRepository _premiseHazardRepository;
    private readonly ICadUnitLocationRepository _locationRepository;
    private readonly ICadIncidentCommentsRepository _commentsRepository;
    private readonly ICadPreviousIncidentsRepository _previousIncidentsRepository;
    private readonly CadCurrentSession _currentSession;
    private readonly CadIncidentCollection _incidents;
    private readonly CadEntityCollection<CadUnit, string, AnnotatedUnit> _units;
    /// <summary>
    /// Serialises every in-memory change across session, incidents and units. Storage calls run
    /// after it is released, so awaited I/O never happens inside the lock.
    /// </summary>
    private readonly object _entityUpdateLock = new();

    public CadRepository(ICadContextInternal context,
        ICadBookOnParamsRepository bookOnParamsRepository,
        ICadSessionRepository sessionRepository,
        ICadIncidentRepository incidentRepository,
        ICadUnitRepository unitRepository,
        ICadPremiseHazardRepository premiseHazardRepository,
        ICadUnitLocationRepository locationRepository, ICadIncidentCommentsRepository commentsRepository,
        ICadPreviousIncidentsRepository previousIncidentsRepository, ICadMonitorAreasRepository monitorAreasRepository)
    {
        _context = context;
        _sessionRepository = sessionRepository;
        _incidentRepository = incidentRepository;
        _unitRepository = unitRepository;
        _premiseHazardRepository = premiseHazardRepository;
        // The session object is built here from injected pieces rather than injected itself, and
        // shares the context's logger factory.
        _currentSession = new CadCurrentSession(_context, bookOnParamsRepository, _context.LoggerFactory.CreateLogger<CadCurrentSession>(),
            monitorAreasRepository);
        // Incidents are keyed by EntityId and units by Id. The same key functions are used when
        // applying updates, so both must agree with the keys callers pass to GetReference.
        _incidents = new CadIncidentCollection(CreateIncident, annotated => annotated.EntityId);
        _units = new CadEntityCollection<CadUnit, string, AnnotatedUnit>(CreateUnit, annotated => annotated.Id);
        _locationRepository = locationRepository;
        _commentsRepository = commentsRepository;
        _previousIncidentsRepository = previousIncidentsRepository;
        _logger = _context.LoggerFactory.CreateLogger<CadRepository>();
    }

    public ICadCurrentSessionInternal CurrentSession => _currentSession;

    public ICadEntityCollection<CadIncident, string> Incidents => _incidents;

    public ICadEntityCollection<CadUnit, string> Units => _units;

    public async Task UpdateSessionAsync(SessionStatusAndContents currentSessionDto, CancellationToken cancellationToken)
    {
        //wait until we're sure that we're provisioned before updating the repository and database.
        await _context.CodedValueSource.WaitUntilProvisioned(cancellationToken);

        lock (_entityUpdateLock)
        {
            _currentSession.UpdateFromCurrentSession(currentSessionDto);
        }

        // Memory is updated before storage, so a failed write leaves memory ahead of what is
        // stored.
        await _sessionRepository.PutAsync(currentSessionDto).ConfigureAwait(false);
    }

    public async Task UpdateIncidentAsync(AnnotatedIncident incidentDto, CancellationToken cancellationToken)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(cancellationToken);

        lock (_entityUpdateLock)
        {
            _incidents.UpdateFromDto(incidentDto);
        }

        await _incidentRepository.PutAsync(incidentDto).ConfigureAwait(false);
    }

    public async Task UpdateCommentsAsync(string incidentEntityId, string incidentCommentsEtag,
        EventResponseIncidentCommentsData incidentComments, CancellationToken token)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(token);

        // Added and set comments are handled alike. For example, 2 added plus 1 set give a list of
        // 3 handed to the incident.
        var newComments = incidentComments.Add.ToNonNull().Concat(incidentComments.Set.ToNonNull()).ToList();
        SavedIncidentComments savedIncidentComments;
        lock (_entityUpdateLock)
        {
            savedIncidentComments = _incidents.UpdateComments(incidentEntityId, incidentCommentsEtag, newComments);
        }

        await _commentsRepository.PutAsync(savedIncidentComments).ConfigureAwait(false);
    }

    public async Task RemoveIncidentAsync(string incidentId, CancellationToken cancellationToken)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(cancellationToken);

        lock (_entityUpdateLock)
        {
            // Empties the incident in memory. If nothing references it, it is dropped and marked
            // obsolete.
            _incidents.Remove(incidentId);
        }

        // The four stores are cleared concurrently. WhenAll waits for all of them, and the
        // returned task faults if any of them fails.
        var removeDetailsTask = _incidentRepository.RemoveAsync(incidentId);
        var removeHazardTask = _premiseHazardRepository.RemoveAsync(incidentId);
        var removeCommentsTask = _commentsRepository.RemoveAsync(incidentId);
        var removePreviousIncidentsTask = _previousIncidentsRepository.RemoveAsync(incidentId);
        
        await Task.WhenAll(removeDetailsTask, removeHazardTask, removeCommentsTask, removePreviousIncidentsTask);
    }

    public async Task RemoveUnitAsync(string key, CancellationToken cancellationToken)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(cancellationToken);

        lock (_entityUpdateLock)
        {
            _units.Remove(key);
        }

        await _unitRepository.RemoveAsync(key).ConfigureAwait(false);
    }

    public async Task UpdateUnitAsync(AnnotatedUnit annotatedUnit, CancellationToken cancellationToken)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(cancellationToken);
        lock (_entityUpdateLock)
        {
            _units.UpdateFromDto(annotatedUnit);
        }

        await _unitRepository.PutAsync(annotatedUnit).ConfigureAwait(false);
    }

    /// <summary>
    /// Touches storage only: comments already loaded on the in-memory incident are left as they
    /// are.
    /// </summary>
    public async Task RemoveCommentsAsync(string incidentId, CancellationToken token)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(token);

        await _commentsRepository.RemoveAsync(incidentId).ConfigureAwait(false);
    }

    public async Task UpdatePreviousIncidentsAsync(string incidentId, string etag,
        ICollection<PreviousIncident> previousIncidents, CancellationToken token)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(token);
        var savedPreviousIncidents = new SavedPreviousIncidents(incidentId, etag, previousIncidents);

        lock (_entityUpdateLock)
        {
            _incidents.UpdatePreviousIncidents(savedPreviousIncidents);
        }

        await _previousIncidentsRepository.PutAsync(savedPreviousIncidents).ConfigureAwait(false);
    }

    /// <summary>
    /// Like RemoveCommentsAsync, this removes the stored earlier incidents but leaves the in-memory
    /// incident unchanged.
    /// </summary>
    public async Task RemovePreviousIncidentsAsync(string incidentId, CancellationToken token)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(token);
        await _previousIncidentsRepository.RemoveAsync(incidentId).ConfigureAwait(false);
    }

    public async Task UpdatePremiseHazardsAsync(string incidentEntityId, string addressEtag,
        V2PremiseHazards premiseHazards, CancellationToken cancellationToken)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(cancellationToken);

        var savedPremiseHazards = new SavedPremiseHazards(incidentEntityId, addressEtag, premiseHazards);
        lock (_entityUpdateLock)
        {
            _incidents.UpdatePremiseHazards(savedPremiseHazards);
        }

        await _premiseHazardRepository.PutAsync(savedPremiseHazards).ConfigureAwait(false);
    }

    public async Task RemovePremiseHazardsAsync(string incidentEntityId, CancellationToken token)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(token);
        await _premiseHazardRepository.RemoveAsync(incidentEntityId).ConfigureAwait(false);
    }

    private CadIncident CreateIncident(string key)
    {
        return new CadIncident(key, _context);
    }

    /// <summary>
    /// Location calls skip the provisioning wait, ignore the token and only touch storage.
    /// In-memory units get locations only during loading.
    /// </summary>
    public Task StoreUnitLocationAsync(EventResponseUnitLocation locations, CancellationToken token)
    {
        return _locationRepository.PutAsync(locations);
    }

    public Task RemoveUnitLocationAsync(string eventId, CancellationToken token)
    {
        return _locationRepository.RemoveAsync(eventId);
    }

    private CadUnit CreateUnit(string unitId)
    {
        return new CadUnit(unitId, _context);
    }

    public async Task LoadAsync()
    {
        try
        {
            // Session, units, incidents with their parts, and book-on params with monitor areas
            // are loaded concurrently. The first failure among them sends control to the catch.
            await Task.WhenAll(LoadSessionFromStorageAsync(), LoadUnitDetailsFromStorageAsync(),
                LoadIncidentDetailsFromStorageAsync(), LoadCadCurrentSessionAsync());
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error loading cad repository");
            await HandleLoadFailureAsync();
        }
    }

    /// <summary>
    /// Only the two entity collections are unloaded, and the session store is not among the six
    /// that are cleared, so the session survives a failed load.
    /// </summary>
    private Task HandleLoadFailureAsync()
    {
        _incidents.Unload();
        _units.Unload();
        return Task.WhenAll(_incidentRepository.RemoveAllAsync(),
            _unitRepository.RemoveAllAsync(),
            _premiseHazardRepository.RemoveAllAsync(),
            _locationRepository.RemoveAllAsync(),
            _commentsRepository.RemoveAllAsync(),
            _previousIncidentsRepository.RemoveAllAsync());
    }

    /// <summary>
    /// Whatever TryGetAsync returns, including a missing session, is passed straight to the session
    /// update.
    /// </summary>
    private async Task LoadSessionFromStorageAsync()
    {
        var sessionAndContents = await _sessionRepository.TryGetAsync().ConfigureAwait(false);
        lock (_entityUpdateLock)
        {
            _currentSession.UpdateFromCurrentSession(sessionAndContents);
        }
    }

    private async Task LoadUnitDetailsFromStorageAsync()
    {
        var units = await _unitRepository.GetAllAsync().ConfigureAwait(false);
        lock (_entityUpdateLock)
        {
            units.ForEach(unit => _units.UpdateFromDto(unit));
        }

        // Locations are loaded only after units, because they are matched against units already in
        // the observable cache.
        await LoadUnitLocationsFromStorageAsync();
    }

    private async Task LoadUnitLocationsFromStorageAsync()
    {
        var locations = await _locationRepository.GetAllAsync().ConfigureAwait(false);
        // A temporary cache rekeyed by CallSign, disposed when the method ends. Only populated
        // units appear in it, since it is fed by ConnectToChanges.
        using var cadUnitsCache = _units.ConnectToChanges().ChangeKey(x => x.CallSign).AsObservableCache();
        foreach (var unitLocation in locations)
        {
            var unit = cadUnitsCache.Lookup(unitLocation.Data.CallSignId);
            // A location whose unit was not loaded is skipped and stays in storage.
            if (!unit.HasValue) continue;

            lock (_entityUpdateLock)
            {
                unit.Value.UpdateFromUnitLocations(CadUnitLocations.FromEventResponse(unitLocation));
            }
        }
    }

    private async Task LoadIncidentDetailsFromStorageAsync()
    {
        var incidents = await _incidentRepository.GetAllAsync().ConfigureAwait(false);
        lock (_entityUpdateLock)
        {
            incidents.ForEach(incident => _incidents.UpdateFromDto(incident));
        }

        // Hazards, comments and earlier incidents are loaded after the incident details, because
        // LoadIncidentPart keeps or discards each part by checking whether its incident has
        // details.
        await Task.WhenAll(LoadPremiseHazardsFromStorageAsync(), LoadIncidentCommentsFromStorageAsync(),
            LoadPreviousIncidentsFromStorageAsync()).ConfigureAwait(false);
    }

    private async Task LoadPremiseHazardsFromStorageAsync()
    {
        var premiseHazards = await _premiseHazardRepository.GetAllAsync().ConfigureAwait(false);

        await Task.WhenAll(premiseHazards.Select(x => LoadIncidentPart(x.IncidentId,
            () => _incidents.UpdatePremiseHazards(x), () => _premiseHazardRepository.RemoveAsync(x.IncidentId)))).ConfigureAwait(false);
    }

    private async Task LoadIncidentCommentsFromStorageAsync()
    {
        var incidentComments = await _commentsRepository.GetAllAsync().ConfigureAwait(false);

        await Task.WhenAll(incidentComments.Select(x => LoadIncidentPart(x.IncidentId,
            () => _incidents.UpdateComments(x.IncidentId, x.Etag, x.Comments), () => _commentsRepository.RemoveAsync(x.IncidentId)))).ConfigureAwait(false);
    }

    private async Task LoadPreviousIncidentsFromStorageAsync()
    {
        var previousIncidents = await _previousIncidentsRepository.GetAllAsync().ConfigureAwait(false);

        await Task.WhenAll(previousIncidents.Select(x => LoadIncidentPart(x.IncidentId,
            () => _incidents.UpdatePreviousIncidents(x), () => _previousIncidentsRepository.RemoveAsync(x.IncidentId)))).ConfigureAwait(false);
    }

    /// <summary>
    /// Holding a reference keeps the incident alive while it is checked. If it has no details
    /// (DtoAvailable is false), the stored part belongs to no known incident and is removed from
    /// storage instead of applied. Releasing the reference at the end drops an empty incident
    /// created only for this check.
    /// </summary>
    private async Task LoadIncidentPart(string incidentId, Action update, Func<Task> remove)
    {
        using var incident = _incidents.GetReference(incidentId);
        if (incident.Entity.DtoAvailable)
        {
            lock (_entityUpdateLock)
            {
                update();
            }
        }
        else
        {
            await remove().ConfigureAwait(false);
        }
    }

    private Task LoadCadCurrentSessionAsync()
    {
        // Book-on params and monitor areas load concurrently; both live on the session object.
        return Task.WhenAll(_currentSession.LoadBookOnParamsAsync(), _currentSession.LoadMonitorAreasAsync());
    }

    public void SessionEnding()
    {
        _currentSession.SessionEnding();
    }

    /// <summary>
    /// Clears memory only. Unlike a failed load, storage is kept, so the next LoadAsync can restore
    /// it.
    /// </summary>
    public void Unload()
    {
        _currentSession.Unload();
        _incidents.Unload();
        _units.Unload();
    }

    public ICadCurrentUser CurrentCadUser => _currentSession.Session.CurrentUser;

    /// <summary>
    /// Each call adds one count for the key. The returned reference must be disposed, or the
    /// incident is never removed from memory.
    /// </summary>
    public ICadEntityReference<CadIncident> GetIncidentReference(string key)
    {
        return _incidents.GetReference(key);
    }

    public ICadEntityReference<CadUnit> GetUnitReference(string unitId)
    {
        return _units.GetReference(unitId);
    }
}
