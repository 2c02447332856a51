/*
 * Keeps the in-memory CAD model (current session, incidents and units) in step with a set of
 * persistent repositories. Most update and remove methods first wait for the coded value source to
 * be provisioned. They then change the in-memory model, where one is involved, before writing or
 * deleting the stored copy. LoadAsync rebuilds the model from storage: session, units with their
 * locations, and incidents together with their hazards, comments and previous incidents. Those
 * parts are applied only to incidents whose details loaded, and stored parts for any other
 * incident are deleted. If loading throws, the collections are unloaded and every repository
 * except the session one is cleared.
 */
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Distribution;
using Pelravel.Responder.Cad.Services.Internal.Dtos;
using Pelravel.Responder.Cad.Services.Internal.Models.Incident;
using Pelravel.Responder.Cad.Services.Internal.Models.Unit;
using Pelravel.Responder.Cad.Services.Internal.Repositories;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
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

    /// <summary>
    /// The one session object handed to every incident and unit built by CreateIncident and
    /// CreateUnit.
    /// </summary>
    private readonly CadCurrentSession _currentSession;
    private readonly CadIncidentCollection _incidents;
    private readonly CadEntityCollection<CadUnit, string, AnnotatedUnit> _units;
    
    public CadRepository(
        ICadContextInternal context,
        ICadBookOnParamsRepository bookOnParamsRepository,
        ICadSessionRepository sessionRepository,
        ICadIncidentRepository incidentRepository,
        ICadUnitRepository unitRepository,
        ICadPremiseHazardRepository premiseHazardRepository,
        ICadUnitLocationRepository locationRepository,
        ICadIncidentCommentsRepository commentsRepository,
        ICadPreviousIncidentsRepository previousIncidentsRepository)
    {
        _context = context;
        _sessionRepository = sessionRepository;
        _incidentRepository = incidentRepository;
        _unitRepository = unitRepository;
        _premiseHazardRepository = premiseHazardRepository;
        _currentSession = new CadCurrentSession(
            _context,
            bookOnParamsRepository,
            _context.LoggerFactory.CreateLogger<CadCurrentSession>());
        // Both collections create entities on demand through the factory methods and key incoming
        // DTOs by incident Key and unit Id respectively.
        _incidents = new CadIncidentCollection(CreateIncident, details => details.Key);
        _units = new CadEntityCollection<CadUnit, string, AnnotatedUnit>(CreateUnit, details => details.Id);
        _locationRepository = locationRepository;
        _commentsRepository = commentsRepository;
        _previousIncidentsRepository = previousIncidentsRepository;
        _logger = _context.LoggerFactory.CreateLogger<CadRepository>();
    }

    public ICadCurrentSessionInternal CurrentSession => _currentSession;

    public ICadEntityCollection<CadIncident,string> Incidents => _incidents;

    public ICadEntityCollection<CadUnit, string> Units => _units;

    public async Task UpdateSessionAsync(SessionStatusAndContents currentSessionDto, CancellationToken cancellationToken)
    {
        // Nothing below runs until the context's coded value source reports it is provisioned or
        // the token cancels.
        await _context.CodedValueSource.WaitUntilProvisioned(cancellationToken);
        
        // Memory is updated before storage; if PutAsync throws, the model keeps the new session
        // while storage keeps the previous one.
        _currentSession.UpdateFromCurrentSession(currentSessionDto);
        await _sessionRepository.PutAsync(currentSessionDto);
    }

    public async Task UpdateIncidentAsync(AnnotatedIncident incidentDto, CancellationToken cancellationToken)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(cancellationToken);
        
        _incidents.UpdateFromDetails(incidentDto);
        await _incidentRepository.PutAsync(incidentDto);
    }

    public async Task UpdateCommentsAsync(string incidentEntityId, string incidentCommentsEtag, EventResponseIncidentCommentsData incidentComments, CancellationToken token)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(token);
        
        // Added and set comments are concatenated, added first, into one list. For example, two
        // added and one set give a three-item list.
        var updatedComments = incidentComments.Add.ToNonNull()
            .Concat(incidentComments.Set.ToNonNull()).ToList();
        // The collection returns the saved comments object, and that exact object is what gets
        // persisted.
        var saved = _incidents.UpdateComments(incidentEntityId, incidentCommentsEtag, updatedComments);
        await _commentsRepository.PutAsync(saved);
    }

    public async Task RemoveIncidentAsync(string incidentId, CancellationToken cancellationToken)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(cancellationToken);
        
        // The incident leaves memory first. Its stored details, premise hazards, comments and
        // previous incidents are then deleted concurrently, and the method completes only when all
        // four deletes have finished.
        _incidents.Remove(incidentId);
        var removeAllAsync = _incidentRepository.RemoveAsync(incidentId);
        var removeAsync = _premiseHazardRepository.RemoveAsync(incidentId);
        var removeAsync1 = _commentsRepository.RemoveAsync(incidentId);
        var removeAsync2 = _previousIncidentsRepository.RemoveAsync(incidentId);
        await Task.WhenAll(removeAllAsync, removeAsync, removeAsync1, removeAsync2);
    }

    public async Task RemoveUnitAsync(string key, CancellationToken cancellationToken)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(cancellationToken);
        
        // Only the stored unit details are deleted; the location repository is not touched here.
        _units.Remove(key);
        await _unitRepository.RemoveAsync(key);
    }

    public async Task UpdateUnitAsync(AnnotatedUnit annotatedUnit, CancellationToken cancellationToken)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(cancellationToken);
        
        _units.UpdateFromDetails(annotatedUnit);
        await _unitRepository.PutAsync(annotatedUnit);
    }

    public async Task RemoveCommentsAsync(string incidentId, CancellationToken token)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(token);
        
        // Only storage changes here; no in-memory incident is updated.
        await _commentsRepository.RemoveAsync(incidentId);
    }

    public async Task UpdatePreviousIncidentsAsync(string incidentId, string etag, ICollection<PreviousIncident> previousIncidents, CancellationToken token)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(token);

        // Wrapping the list with the incident id and etag lets
        // LoadPreviousIncidentsFromStorageAsync match the stored copy to its incident later.
        var saved = new SavedPreviousIncidents(incidentId, etag, previousIncidents);
        _incidents.UpdatePreviousIncidents(saved);
        await _previousIncidentsRepository.PutAsync(saved);
    }

    public async Task RemovePreviousIncidentsAsync(string incidentId, CancellationToken token)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(token);
        await _previousIncidentsRepository.RemoveAsync(incidentId);
    }

    public async Task UpdatePremiseHazardsAsync(string incidentEntityId, string addressEtag, V2PremiseHazards premiseHazards,
        CancellationToken cancellationToken)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(cancellationToken);
        
        var savedPremiseHazards = new SavedPremiseHazards(incidentEntityId, addressEtag, premiseHazards);
        _incidents.UpdatePremiseHazards(savedPremiseHazards);
        await _premiseHazardRepository.PutAsync(savedPremiseHazards);
    }

    public async Task RemovePremiseHazardsAsync(string incidentEntityId, CancellationToken token)
    {
        await _context.CodedValueSource.WaitUntilProvisioned(token);
        
        await _premiseHazardRepository.RemoveAsync(incidentEntityId);
    }
    
    private CadIncident CreateIncident(string key) => new CadIncident(key, _context, _currentSession);

    /// <summary>
    /// Unlike the other methods, the two unit location calls skip the provisioning wait and only
    /// write to or delete from the location repository.
    /// </summary>
    public Task StoreUnitLocationAsync(EventResponseUnitLocation locations, CancellationToken token) =>
        _locationRepository.PutAsync(locations);

    public Task RemoveUnitLocationAsync(string eventId, CancellationToken token) =>
        _locationRepository.RemoveAsync(eventId);

    private CadUnit CreateUnit(string unitId) => new CadUnit(unitId, _context, _currentSession);

    public async Task LoadAsync()
    {
        try
        {
            // The four loads run concurrently. WhenAll completes only after every one has
            // finished, so a fault in any of them reaches the catch after the others are done.
            await Task.WhenAll(
                LoadSessionFromStorageAsync(),
                LoadUnitDetailsFromStorageAsync(),
                LoadIncidentDetailsFromStorageAsync(),
                LoadCadCurrentSession());
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error loading cad repository");
            // Empties the in-memory collections and deletes stored CAD data other than the
            // session, so a later load does not rebuild from partial data; an exception here
            // propagates to the caller.
            await HandleLoadFailureAsync();
        }
    }

    private Task HandleLoadFailureAsync()
    {
        _incidents.Unload();
        _units.Unload();
        
        return Task.WhenAll(
            _incidentRepository.RemoveAllAsync(),
            _unitRepository.RemoveAllAsync(),
            _premiseHazardRepository.RemoveAllAsync(),
            _locationRepository.RemoveAllAsync(),
            _commentsRepository.RemoveAllAsync(),
            _previousIncidentsRepository.RemoveAllAsync());
    }

    private async Task LoadSessionFromStorageAsync()
    {
        var sessionDto = await _sessionRepository.TryGetAsync();
        _currentSession.UpdateFromCurrentSession(sessionDto);
    }

    private async Task LoadUnitDetailsFromStorageAsync()
    {
        var units = await _unitRepository.GetAllAsync();
        units.ForEach(unit =>
        {
            _units.UpdateFromDetails(unit);
        });

        // Locations are read only after every stored unit is in the collection, because they are
        // matched against those units.
        await LoadUnitLocationsFromStorageAsync();
    }

    private async Task LoadUnitLocationsFromStorageAsync()
    {
        var unitLocationDtos = await _locationRepository.GetAllAsync();

        // Stored locations identify units by call sign id, not unit id, so a temporary cache is
        // re-keyed by CallSign. The using disposes it once matching is done.
        using var unitCache = _units.ConnectToChanges()
            .ChangeKey(x => x.CallSign)
            .AsObservableCache();

        foreach (var unitLocationDto in unitLocationDtos)
        {
            // A location whose call sign matches no loaded unit is skipped and left in storage.
            var unit = unitCache.Lookup(unitLocationDto.Data.CallSignId);
            if (unit.HasValue)
            {
                unit.Value.UpdateFromUnitLocations(CadUnitLocations.FromEventResponse(unitLocationDto));
            }
        }
    }

    private async Task LoadIncidentDetailsFromStorageAsync()
    {
        var incidents = await _incidentRepository.GetAllAsync();
        incidents.ForEach(incident =>
        {
            _incidents.UpdateFromDetails(incident);
        });

        // Incident parts wait until all details are loaded so LoadIncidentPart can tell which
        // incidents exist; the three part kinds then load concurrently.
        await Task.WhenAll(
            LoadPremiseHazardsFromStorageAsync(),
            LoadIncidentCommentsFromStorageAsync(),
            LoadPreviousIncidentsFromStorageAsync());
    }

    private async Task LoadPremiseHazardsFromStorageAsync()
    {
        var premiseHazardsDtos = await _premiseHazardRepository.GetAllAsync();
        // Each stored hazard set is checked and applied or deleted independently and concurrently
        // through LoadIncidentPart.
        await Task.WhenAll(premiseHazardsDtos.Select(x => LoadIncidentPart(
            x.IncidentId,
            () => _incidents.UpdatePremiseHazards(x),
            () => _premiseHazardRepository.RemoveAsync(x.IncidentId))));
    }
    
    private async Task LoadIncidentCommentsFromStorageAsync()
    {
        var incidentCommentsDtos = await _commentsRepository.GetAllAsync();
        await Task.WhenAll(incidentCommentsDtos.Select(x => LoadIncidentPart(
            x.IncidentId,
            () => _incidents.UpdateComments(x.IncidentId, x.Etag, x.Comments),
            () => _commentsRepository.RemoveAsync(x.IncidentId))));
    }
    
    private async Task LoadPreviousIncidentsFromStorageAsync()
    {
        var incidents = await _previousIncidentsRepository.GetAllAsync();
        await Task.WhenAll(incidents.Select(x => LoadIncidentPart(
            x.IncidentId,
            () => _incidents.UpdatePreviousIncidents(x),
            () => _previousIncidentsRepository.RemoveAsync(x.IncidentId))));
    }

    /// <summary>
    /// Holds a reference to the incident while deciding and disposes it afterwards. If the
    /// incident's details were loaded, the part is applied in memory; otherwise the stored part is
    /// deleted. For example, comments stored for incident "A" with no stored details for "A" are
    /// removed.
    /// </summary>
    private async Task LoadIncidentPart(string incidentId, Action update, Func<Task> remove)
    {
        using var reference = _incidents.GetReference(incidentId);
        if (reference.Entity.DtoAvailable)
        {
            update();
        }
        else
        {
            await remove();
        }
    }

    private Task LoadCadCurrentSession()
    {
        return  _currentSession.Load();
    }

    public void SessionEnding()
    {
        _currentSession.SessionEnding();
    }

    /// <summary>
    /// Clears only the in-memory session and collections; unlike load failure handling, the
    /// repositories are left untouched.
    /// </summary>
    public void Unload()
    {
        _currentSession.Unload();
        _incidents.Unload();
        _units.Unload();
    }
    
    /// <summary>
    /// Read through the current session on each access, so it reflects the latest session update.
    /// </summary>
    public ICadCurrentUser CurrentCadUser => _currentSession.Session.CurrentUser;
    
    /// <summary>
    /// Returns the collection's reference object, the same kind LoadIncidentPart disposes with
    /// using once it has finished.
    /// </summary>
    public ICadEntityReference<CadIncident> GetIncidentReference(string key) => _incidents.GetReference(key);

    public ICadEntityReference<CadUnit> GetUnitReference(string unitId) => _units.GetReference(unitId);
}
