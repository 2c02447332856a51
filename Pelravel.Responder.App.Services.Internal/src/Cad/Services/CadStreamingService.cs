/*
 * Applies streamed dispatch changes to local storage and keeps in-memory units' locations in step.
 * Each EventChanges batch runs alone behind a one-slot semaphore. Within a batch, every add and
 * remove runs concurrently and is dispatched by event type to ICadUpdateHandler. While a session
 * is active, a cache of repository units keyed by call sign lets a location update reach its unit
 * directly. A location for a unit not yet in the cache is buffered in _unprocessedLocations and
 * applied when that unit is added. Session start builds the cache and session end disposes it.
 */
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Dtos;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Distribution;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Extensions;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using DynamicData;
using DynamicData.Kernel;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

public class CadStreamingService : ICadStreamingService, ISessionAware
{
    private readonly ILogger<CadStreamingService> _logger;
    private readonly ICadRepository _cadRepository;
    private readonly ICadUpdateHandler _cadUpdateHandler;

    /// <summary>
    /// Keeps the cache from being built or disposed twice; read and written only under _lock.
    /// </summary>
    private bool _isSubscribed;
    /// <summary>
    /// _lock covers the subscription fields and _unprocessedLocations, while _semaphore serializes
    /// whole EventChanges batches.
    /// </summary>
    private readonly object _lock = new();
    private readonly SemaphoreSlim _semaphore = new(1, 1);

    private IObservableCache<CadUnit, string>? _unitsByCallSign;
    private IDisposable? _unitSubscription;

    /// <summary>
    /// Holds only the latest location per key; a newer location for the same call sign overwrites
    /// the older one.
    /// </summary>
    private readonly Dictionary<string, EventResponseUnitLocation> _unprocessedLocations = new();

    public CadStreamingService(ILogger<CadStreamingService> logger, ICadRepository cadRepository,
        IStreamingResponseRegister streamingResponseRegister, ICadUpdateHandler cadUpdateHandler)
    {
        _logger = logger;
        _cadRepository = cadRepository;
        _cadUpdateHandler = cadUpdateHandler;

        streamingResponseRegister.RegisterForResponse<EventChanges>(EventChangesResponseHandler);
    }

    public void SessionStarting()
    {
        Subscribe();
    }

    public void SessionEnded()
    {
        Unsubscribe();
    }

    private void Subscribe()
    {
        lock (_lock)
        {
            SubscribeUnsafe();
        }
    }
    
    private void SubscribeUnsafe()
    {
        if (_isSubscribed)
            return;
        
        _logger.LogInformation("Subscribing to unit location changes");

        // Re-keys repository units by CallSign, so a location event, which carries a call sign,
        // can be matched with one lookup.
        _unitsByCallSign = _cadRepository.Units.ConnectToChanges().ChangeKey(x => x.CallSign).AsObservableCache();
        
        // Connect emits the units already cached as additions too, so OnUnitAdded also runs for
        // existing units; its lock on _lock can be re-entered by the same thread, as C# locks
        // allow.
        _unitSubscription = _unitsByCallSign
                .Connect()
                .OnItemAdded(OnUnitAdded)
                .Subscribe();

        _isSubscribed = true;
    }
    
    private async Task EventChangesResponseHandler(EventChanges response, CancellationToken token)
    {
        // Batches are handled one at a time, so a later batch never interleaves with an earlier
        // one.
        await _semaphore.RunAsync(() =>
            {
                // ToList starts every add and remove task at once, so within a batch there is no
                // ordering between them, even for the same entity.
                var addsTask = response.Payload.AddCad.ToNonNull().Select(x => HandleEventAdd(x, token)).ToList();
                var removeTask = response.Payload.RemoveCad.ToNonNull().Select(x => HandleEventRemove(x, token)).ToList();

                return Task.WhenAll(addsTask.Concat(removeTask).ToList());
            }, token
        );
    }

    private async Task HandleEventAdd(EventResponse eventResponse, CancellationToken token)
    {
        var eventType = eventResponse.GetJsonInheritanceTypeString();
        var entityId = eventResponse.EntityId;
        using var scope = _logger.NewScope(s => s.CadEventResponse(eventResponse));
        
        // Every exception, cancellation included, is caught and logged here, so one failing event
        // never faults the batch's Task.WhenAll or stops the others.
        try
        {
            _logger.LogStartOperation("Processing streaming event add {EventType} {EntityId}", eventType, entityId);
            
            switch (eventResponse)
            {
                case EventResponseIncident incident:
                    await AddIncidentAsync(incident, token);
                    break;
                
                case EventResponseUnit unit:
                    await AddUnitAsync(unit, token);
                    break;

                case EventResponseUnitLocation location:
                    await AddUnitLocation(location, token);
                    break;
                
                default:
                    _logger.LogDebug("Unexpected EventResponse type {Type}", eventResponse.GetType());
                    break;
            }
            
            _logger.LogEndOperationSuccess("Successfully processed streaming event add {EventType} {EntityId}", eventType, entityId);
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error processing streaming event add {EventType} {EntityId}", eventType, entityId);
        }
    }

    private Task AddUnitAsync(EventResponseUnit unit, CancellationToken token)
    {
        return _cadUpdateHandler.UpdateUnitAsync(new AnnotatedUnit(unit), token);
    }

    private async Task AddIncidentAsync(EventResponseIncident incident, CancellationToken token)
    {
        // A summary payload takes precedence: it refreshes the incident and clears its comments,
        // premise hazards and previous incidents in parallel. Any detail or lists sent alongside
        // it are ignored.
        if (incident.Data?.IncidentSummary is not null)
        {
            var tasks = new[]
            {
                _cadUpdateHandler.UpdateIncidentAsync(new AnnotatedIncident(incident), token),
                _cadUpdateHandler.RemoveCommentsAsync(incident.EntityId, token),
                _cadUpdateHandler.RemovePremiseHazardsAsync(incident.EntityId, token),
                _cadUpdateHandler.RemovePreviousIncidentsAsync(incident.EntityId, token),
            };

            await Task.WhenAll(tasks);
        }
        else
        {
            // Without a summary, each present part is applied in turn with its etag and null parts
            // are left untouched, so an event carrying only comments changes only comments.
            if (incident.Data?.IncidentDetail is not null)
            {
                await _cadUpdateHandler.UpdateIncidentAsync(new AnnotatedIncident(incident), token);
            }

            if (incident.Comments is not null)
            {
                await _cadUpdateHandler.UpdateCommentsAsync(incident.EntityId, incident.CommentsEtag, incident.Comments, token);
            }

            if (incident.PremHazards is not null)
            {
                await _cadUpdateHandler.UpdatePremiseHazardsAsync(incident.EntityId, incident.PremHazardsEtag, incident.PremHazards, token);
            }

            if (incident.PrevIncidents is not null)
            {
                await _cadUpdateHandler.UpdatePreviousIncidentsAsync(incident.EntityId, incident.PrevIncidentsEtag, incident.PrevIncidents, token);
            }
        }
    }

    private Task AddUnitLocation(EventResponseUnitLocation location, CancellationToken token)
    {
        // Data is read without a null check; a null Data throws, and HandleEventAdd logs it as a
        // failure.
        return FindAndUpdateUnitLocations(location.Data.CallSignId, location, token);
    }

    private async Task HandleEventRemove(RemoveEventResponse removeEventResponse, CancellationToken token)
    {
        var eventType = removeEventResponse.GetJsonInheritanceTypeString();
        var entityId = removeEventResponse.EntityId;
        using var scope = _logger.NewScope(s => s.CadRemoveEventResponse(removeEventResponse));
        
        try
        {
            _logger.LogStartOperation("Processing streaming event remove {EventType} {EntityId}", eventType, entityId);
            
            // Removes are dispatched on the Type field, whereas adds are dispatched on the runtime
            // type.
            switch (removeEventResponse.Type)
            {
                case RemoveEventResponseType.Incident:
                    await RemoveIncident(removeEventResponse.EntityId, token);
                    break;

                case RemoveEventResponseType.Unit:
                    await RemoveUnit(removeEventResponse.EntityId, token);
                    break;
                
                case RemoveEventResponseType.UnitLocation:
                    await RemoveUnitLocation(removeEventResponse.EntityId, token);
                    break;
                
                default:
                    _logger.LogDebug("Unexpected RemoveEventResponseType {Type}", removeEventResponse.Type);
                    break;
            }
            
            _logger.LogEndOperationSuccess("Successfully processed streaming event remove {EventType} {EntityId}", eventType, entityId);
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error processing streaming event remove {EventType} {EntityId}", eventType, entityId);
        }
    }

    private Task RemoveUnit(string entityId, CancellationToken token)
    {
        return _cadUpdateHandler.RemoveUnitAsync(entityId, token);
    }
    
    private Task RemoveIncident(string entityId, CancellationToken token)
    {
        return _cadUpdateHandler.RemoveIncidentAsync(entityId, token);
    }
    
    private async Task RemoveUnitLocation(string entityId, CancellationToken token)
    {
        // For a location removal the entity ID serves as the call sign; the in-memory unit's
        // locations are cleared before the stored ones are removed.
        var lookupUnit = LookupUnitByCallSign(entityId);
        
        if (lookupUnit.HasValue)
        {
            lookupUnit.Value.UpdateFromUnitLocations(null);
        }
        else
        {
            lock (_lock)
            {
                _unprocessedLocations.Remove(entityId);
            }
        }

        await _cadUpdateHandler.RemoveUnitLocationAsync(entityId, token);
    }

    private void Unsubscribe()
    {
        lock (_lock)
        {
            UnsubscribeUnsafe();
        }
    }
    
    private void UnsubscribeUnsafe()
    {
        if (!_isSubscribed)
            return;
        
        _logger.LogInformation("Un-subscribing from unit location changes");
        
        // After this, lookups return None until the next session rebuilds the cache.
        _unitsByCallSign?.Dispose();
        _unitsByCallSign = null;

        _unitSubscription?.Dispose();
        _unitSubscription = null;

        _unprocessedLocations.Clear();

        _isSubscribed = false;
    }
    
    private async Task FindAndUpdateUnitLocations(string callSign, EventResponseUnitLocation locations, CancellationToken token)
    {
        var lookupUnit = LookupUnitByCallSign(callSign);
        
        // If the unit is found, it is updated at once. With no cache, a blank call sign or an
        // unknown unit, the event is buffered for OnUnitAdded.
        if (!lookupUnit.HasValue && callSign is not null)
        {
            lock(_lock)
            {
                _unprocessedLocations[callSign] = locations;
            }

            // The unit may have been added between the lookup and the buffering.
            lookupUnit = LookupUnitByCallSign(callSign);
            if (lookupUnit.HasValue)
            {
                lock(_lock)
                {
                    _unprocessedLocations.Remove(callSign);
                }
            }
        }

        if (lookupUnit.HasValue)
        {
            lookupUnit.Value.UpdateFromUnitLocations(CadUnitLocations.FromEventResponse(locations));
        }

        // The location is stored in both cases, so storage never depends on the unit being known.
        await _cadUpdateHandler.StoreUnitLocationAsync(locations, token);
    }

    private Optional<CadUnit> LookupUnitByCallSign(string callSign)
    {
        // Only the reference is read under _lock; the lookup itself runs outside it.
        IObservableCache<CadUnit, string>? cache;
        lock (_lock)
        {
            cache = _unitsByCallSign;
        }
        
        // Returns None between sessions or for a blank call sign, which sends
        // FindAndUpdateUnitLocations to its buffering branch.
        if (cache == null || string.IsNullOrWhiteSpace(callSign))
            return Optional<CadUnit>.None;
        
        return cache.Lookup(callSign);
    }

    private void OnUnitAdded(CadUnit unit)
    {
        lock (_lock)
        {
            // The buffer is checked by the added unit's CallSign; a match is applied and then
            // removed, so it is applied only once.
            if (unit.CallSign is not null && _unprocessedLocations.TryGetValue(unit.CallSign, out var locations))
            {
                unit.UpdateFromUnitLocations(CadUnitLocations.FromEventResponse(locations));

                _unprocessedLocations.Remove(unit.CallSign);
            }
        }
    }
}
