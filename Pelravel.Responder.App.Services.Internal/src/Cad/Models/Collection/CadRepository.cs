/*
 * Keeps the in-memory session, incident and unit models in step with local storage. Each update
 * waits until coded values are provisioned, changes memory under one shared lock, and then writes
 * or removes the stored record. LoadAsync restores preferences, then loads units with their
 * locations and incidents with their hazards, comments and previous incidents. Any failure in that
 * stage empties both collections and every entity store, and the session is read back last. An
 * incident part is applied only when its incident has data; otherwise the stored part is deleted.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Distribution;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Session;
using Pelravel.Responder.App.Services.Internal.Cad.Dtos;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using V2PremiseHazards = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.V2PremiseHazards;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using DynamicData;
using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.App.Services.Internal.Cad.Repositories;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;

[ExcludeFromCodeCoverage]
public class CadRepository(
    ICadContextInternal context,
    IUserPreferencesService userPreferencesService,
    ICadSessionRepository sessionRepository,
    ICadIncidentRepository incidentRepository,
    ICadUnitRepository unitRepository,
    ICadPremiseHazardRepository premiseHazardRepository,
    ICadUnitLocationRepository locationRepository,
    ICadIncidentCommentsRepository commentsRepository,
    ICadPreviousIncidentsRepository previousIncidentsRepository)
    : ICadRepository, ICadModelReferenceServiceInternal, ICadUpdateHandler, ISessionAware
{
    private readonly ILogger<CadRepository> _logger = context.LoggerFactory.CreateLogger<CadRepository>();
    private readonly CadCurrentSession _currentSession = new(context, userPreferencesService,
        context.LoggerFactory.CreateLogger<CadCurrentSession>());
    /// <summary>
    /// Incidents are keyed by the dto's EntityId, while units below are keyed by Id.
    /// </summary>
    private readonly CadIncidentCollection _incidents = new(
        key => new CadIncident(context.LoggerFactory.CreateLogger<CadIncident>(), key, context),
        annotated => annotated.EntityId
    );
    private readonly CadEntityCollection<CadUnit, string, AnnotatedUnit> _units = new(
        unitId => new CadUnit(unitId, context),
        annotated => annotated.Id
    );
    /// <summary>
    /// This one lock guards every in-memory change to the session, incidents, units and unit
    /// locations, so event updates and storage loads never interleave. Storage calls stay outside
    /// it because a lock cannot span an await.
    /// </summary>
    private readonly object _entityUpdateLock = new();

    public ICadCurrentSessionInternal CurrentSession => _currentSession;

    public ICadEntityCollection<CadIncident, string> Incidents => _incidents;

    public ICadEntityCollection<CadUnit, string> Units => _units;

    public async Task UpdateSessionAsync(SessionStatusAndContents currentSessionDto, CancellationToken cancellationToken)
    {
        // Cancellation only affects this wait. The later storage call takes no token, so once the
        // wait passes, the update runs to completion.
        await context.CodedValueSource.WaitUntilProvisioned(cancellationToken);

        lock (_entityUpdateLock)
            _currentSession.UpdateFromCurrentSession(currentSessionDto);

        // The write comes after the in-memory change, so if it fails, memory is ahead of storage
        // until the next update.
        await sessionRepository.PutAsync(currentSessionDto);
    }

    public async Task UpdateIncidentAsync(AnnotatedIncident incidentDto, CancellationToken cancellationToken)
    {
        await context.CodedValueSource.WaitUntilProvisioned(cancellationToken);

        lock (_entityUpdateLock)
            _incidents.UpdateFromDto(incidentDto);

        await incidentRepository.PutAsync(incidentDto);
    }

    public async Task UpdateCommentsAsync(string incidentEntityId, string incidentCommentsEtag,
        EventResponseIncidentCommentsData incidentComments, CancellationToken token)
    {
        await context.CodedValueSource.WaitUntilProvisioned(token);

        // Added and set comments are merged into one list, with Add first, and each is passed
        // through ToNonNull. For example, 2 added and 1 set gives 3 comments applied together.
        var comments = incidentComments.Add.ToNonNull().Concat(incidentComments.Set.ToNonNull()).ToList();
        SavedIncidentComments savedComments;

        lock (_entityUpdateLock)
            savedComments = _incidents.UpdateComments(incidentEntityId, incidentCommentsEtag, comments);

        await commentsRepository.PutAsync(savedComments);
    }

    public async Task RemoveIncidentAsync(string incidentId, CancellationToken cancellationToken)
    {
        await context.CodedValueSource.WaitUntilProvisioned(cancellationToken);

        lock (_entityUpdateLock)
            _incidents.Remove(incidentId);

        // Removing an incident also deletes its stored hazards, comments and previous incidents.
        // All four removals start together, and WhenAll throws only after every one has finished.
        Task[] tasks =
        [
            incidentRepository.RemoveAsync(incidentId),
            premiseHazardRepository.RemoveAsync(incidentId),
            commentsRepository.RemoveAsync(incidentId),
            previousIncidentsRepository.RemoveAsync(incidentId),
        ];

        await Task.WhenAll(tasks);
    }

    public async Task RemoveUnitAsync(string key, CancellationToken cancellationToken)
    {
        await context.CodedValueSource.WaitUntilProvisioned(cancellationToken);

        lock (_entityUpdateLock)
            _units.Remove(key);

        await unitRepository.RemoveAsync(key);
    }

    public async Task UpdateUnitAsync(AnnotatedUnit annotatedUnit, CancellationToken cancellationToken)
    {
        await context.CodedValueSource.WaitUntilProvisioned(cancellationToken);

        lock (_entityUpdateLock)
            _units.UpdateFromDto(annotatedUnit);

        await unitRepository.PutAsync(annotatedUnit);
    }

    public async Task RemoveCommentsAsync(string incidentId, CancellationToken token)
    {
        await context.CodedValueSource.WaitUntilProvisioned(token);
        // Only the stored comments are removed. The in-memory incident keeps its comments.
        await commentsRepository.RemoveAsync(incidentId);
    }

    public async Task UpdatePreviousIncidentsAsync(string incidentId, string etag,
        ICollection<PreviousIncident> previousIncidents, CancellationToken token)
    {
        await context.CodedValueSource.WaitUntilProvisioned(token);

        var saved = new SavedPreviousIncidents(incidentId, etag, previousIncidents);

        lock (_entityUpdateLock)
        {
            _incidents.UpdatePreviousIncidents(saved);
        }

        await previousIncidentsRepository.PutAsync(saved);
    }

    public async Task RemovePreviousIncidentsAsync(string incidentId, CancellationToken token)
    {
        await context.CodedValueSource.WaitUntilProvisioned(token);
        // Only storage is cleared, as with comments.
        await previousIncidentsRepository.RemoveAsync(incidentId);
    }

    public async Task UpdatePremiseHazardsAsync(string incidentEntityId, string addressEtag,
        V2PremiseHazards premiseHazards, CancellationToken cancellationToken)
    {
        await context.CodedValueSource.WaitUntilProvisioned(cancellationToken);

        var saved = new SavedPremiseHazards(incidentEntityId, addressEtag, premiseHazards);

        lock (_entityUpdateLock)
            _incidents.UpdatePremiseHazards(saved);

        await premiseHazardRepository.PutAsync(saved);
    }

    public async Task RemovePremiseHazardsAsync(string incidentEntityId, CancellationToken token)
    {
        await context.CodedValueSource.WaitUntilProvisioned(token);
        // Only storage is cleared, as with comments.
        await premiseHazardRepository.RemoveAsync(incidentEntityId);
    }

    public Task StoreUnitLocationAsync(EventResponseUnitLocation locations, CancellationToken token)
    {
        // Locations are neither gated on provisioning nor applied to memory here. They reach units
        // only through LoadUnitLocationsFromStorageAsync on the next load.
        return locationRepository.PutAsync(locations);
    }

    public Task RemoveUnitLocationAsync(string eventId, CancellationToken token)
    {
        return locationRepository.RemoveAsync(eventId);
    }

    public async Task LoadAsync()
    {
        try
        {
            // A preferences error is logged and does not stop the rest of the load.
            _currentSession.LoadSavedPreferences();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error loading saved cad preferences");
        }

        try
        {
            // Units and incidents load concurrently. If either throws, the whole entity load
            // counts as failed.
            await Task.WhenAll(LoadUnitDetailsFromStorageAsync(), LoadIncidentDetailsFromStorageAsync());
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error loading cad repository");
            // Partial data is not kept. Both collections are emptied and all six entity stores are
            // wiped, so the next start begins empty.
            await HandleLoadFailureAsync();
        }

        // The session loads outside the try, so an error here reaches the caller. The session
        // store is never wiped by a load failure.
        await LoadSessionFromStorageAsync();
    }

    private Task HandleLoadFailureAsync()
    {
        _incidents.Unload();
        _units.Unload();

        // The session store is not in this list, so a saved session survives.
        Task[] tasks =
        [
            incidentRepository.RemoveAllAsync(),
            unitRepository.RemoveAllAsync(),
            premiseHazardRepository.RemoveAllAsync(),
            locationRepository.RemoveAllAsync(),
            commentsRepository.RemoveAllAsync(),
            previousIncidentsRepository.RemoveAllAsync(),
        ];

        return Task.WhenAll(tasks);
    }

    private async Task LoadSessionFromStorageAsync()
    {
        // TryGetAsync may yield nothing, and that result is still passed to
        // UpdateFromCurrentSession.
        var session = await sessionRepository.TryGetAsync();

        lock (_entityUpdateLock)
            _currentSession.UpdateFromCurrentSession(session);
    }

    private async Task LoadUnitDetailsFromStorageAsync()
    {
        var units = await unitRepository.GetAllAsync();

        lock (_entityUpdateLock)
        {
            units.ForEach(unit => _units.UpdateFromDto(unit));
        }

        // Locations load only after units are in the collection, because each location is matched
        // to a unit.
        await LoadUnitLocationsFromStorageAsync();
    }

    private async Task LoadUnitLocationsFromStorageAsync()
    {
        var locations = await locationRepository.GetAllAsync();
        // A temporary cache rekeys the current units by CallSign and is disposed when the method
        // returns.
        using var unitsByCallSign = _units.ConnectToChanges()
            .ChangeKey(x => x.CallSign)
            .AsObservableCache();
        
        foreach (var location in locations)
        {
          // A location whose CallSignId matches no loaded unit is skipped and stays in storage.
          var unit = unitsByCallSign.Lookup(location.Data.CallSignId);
          
          if (unit.HasValue)
          {
              lock (_entityUpdateLock)
                unit.Value.UpdateFromUnitLocations(CadUnitLocations.FromEventResponse(location));
          }
        }
    }

    private async Task LoadIncidentDetailsFromStorageAsync()
    {
        var incidents = await incidentRepository.GetAllAsync();

        lock (_entityUpdateLock)
        {
            incidents.ForEach(incident => _incidents.UpdateFromDto(incident));
        }

        // These parts load only after the incident dtos are applied, because LoadIncidentPart
        // checks each incident for data.
        Task[] tasks =
        [
            LoadPremiseHazardsFromStorageAsync(),
            LoadIncidentCommentsFromStorageAsync(),
            LoadPreviousIncidentsFromStorageAsync(),
        ];

        await Task.WhenAll(tasks);
    }

    private async Task LoadPremiseHazardsFromStorageAsync()
    {
        var premiseHazards = await premiseHazardRepository.GetAllAsync();

        // Each stored record gets its own apply and delete actions and is handled concurrently.
        await Task.WhenAll(premiseHazards.Select(x =>
            LoadIncidentPart(x.IncidentId,
                () => _incidents.UpdatePremiseHazards(x),
                () => premiseHazardRepository.RemoveAsync(x.IncidentId))));
    }

    private async Task LoadIncidentCommentsFromStorageAsync()
    {
        var incidentComments = await commentsRepository.GetAllAsync();

        await Task.WhenAll(incidentComments.Select(x =>
            LoadIncidentPart(x.IncidentId,
                () => _incidents.UpdateComments(x.IncidentId, x.Etag, x.Comments),
                () => commentsRepository.RemoveAsync(x.IncidentId))));
    }

    private async Task LoadPreviousIncidentsFromStorageAsync()
    {
        var incidentComments = await previousIncidentsRepository.GetAllAsync();

        await Task.WhenAll(incidentComments.Select(x =>
            LoadIncidentPart(x.IncidentId,
                () => _incidents.UpdatePreviousIncidents(x),
                () => previousIncidentsRepository.RemoveAsync(x.IncidentId))));
    }

    /// <summary>
    /// Holding a reference keeps the incident model available for the check, and the using releases
    /// it afterwards. A part whose incident has no dto is deleted from storage instead of applied.
    /// For example, hazards saved for an incident that did not load are removed.
    /// </summary>
    private async Task LoadIncidentPart(string incidentId, Action update, Func<Task> remove)
    {
        using var incident = _incidents.GetReference(incidentId);

        if (incident.Entity.DtoAvailable)
        {
            lock (_entityUpdateLock)
                update();
        }
        else
        {
            await remove();
        }
    }

    public void SessionEnding()
    {
        _currentSession.SessionEnding();
    }

    public void Unload()
    {
        // Unload clears memory only. Stored data stays for the next LoadAsync.
        _currentSession.Unload();
        _incidents.Unload();
        _units.Unload();
    }

    /// <summary>
    /// This is null whenever the session has no current session or user.
    /// </summary>
    public ICadCurrentUser? CurrentCadUser => _currentSession?.Session?.CurrentUser;

    public ICadEntityReference<CadIncident> GetIncidentReference(string key)
    {
        return _incidents.GetReference(key);
    }

    public ICadEntityReference<CadUnit> GetUnitReference(string unitId)
    {
        return _units.GetReference(unitId);
    }
}
