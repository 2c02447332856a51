/*
 * Applies CAD changes that arrive as EventChanges messages on the streaming gateway. Each message
 * is handled inside a one-slot semaphore, so messages are processed one after another, while the
 * add and remove items within one message run concurrently. Incident and unit adds and removes go
 * to ICadUpdateHandler. A unit location is also applied to the matching CadUnit, found by call
 * sign in a cache that exists only between SessionStarting and SessionEnded. When no such unit
 * exists, the location is parked in _unprocessedLocations until OnUnitAdded applies it. An error
 * in one item is logged and does not stop the others.
 */
using DynamicData;
using DynamicData.Kernel;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Dtos;
using Pelravel.Responder.Cad.Services.Internal.Extensions;
using Pelravel.Responder.Cad.Services.Internal.Models.Collection;
using Pelravel.Responder.Cad.Services.Internal.Models.Unit;
using Pelravel.Responder.Cad.Services.Internal.Distribution;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.GatewayClients.Extensions;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using EventResponseUnitLocation = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.EventResponseUnitLocation;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

/// <summary>
/// This class implement ICadStreamingService and is responsible for
/// 1. Adding and removing units to and from the CadRepository when the CAD provides such updates via the Streaming API.
/// 2. Locating and adding/updating locations for units in the CadRepository when the CAD provides such updates via the Streaming API.
/// 
/// Relies on: 
/// ICadRepository - provides access to the data model
/// IStreamingResponseRegister - provides a way to tell the streaming server which events to raise subscriptions for.
/// </summary>
public class CadStreamingService : ICadStreamingService, ISessionAware
{
  private readonly ILogger<CadStreamingService> _logger;

  public CadStreamingService(
    ILogger<CadStreamingService> logger,
    ICadRepository cadRepository,
    IStreamingResponseRegister streamingResponseRegister,
    ICadUpdateHandler cadUpdateHandler)
  {
    _logger = logger;
    _cadRepository = cadRepository;
    _cadUpdateHandler = cadUpdateHandler;

    // Registered once for the service's lifetime, independent of sessions. Without a session the
    // call-sign cache is null, so locations are only parked and stored.
    streamingResponseRegister.RegisterForResponse<EventChanges>(
      EventChangesResponseHandler);
  }

  public void SessionStarting()
  {
    Subscribe();
  }

  public void SessionEnded()
  {
    Unsubscribe();
  }

  #region Subscribe and dispatch

  private void Subscribe()
  {
    // SubscribeUnsafe expects _lock to be held; the _isSubscribed check makes a repeated
    // SessionStarting a no-op.
    lock (_lock)
    {
      SubscribeUnsafe();
    }
  }

  private void SubscribeUnsafe()
  {
    if (!_isSubscribed)
    {
      _logger.LogInformation("Subscribing to unit location changes");

      // Rekeys the repository's units by CallSign, because location events name units by call sign
      // rather than by unit id.
      _unitsByCallSign = _cadRepository
        .Units.ConnectToChanges()
        .ChangeKey(x => x.CallSign)
        .AsObservableCache();

      // Subscribe with no observer only keeps OnUnitAdded running; the handle is disposed in
      // UnsubscribeUnsafe.
      _unitSubscription = _unitsByCallSign
        .Connect()
        .OnItemAdded(OnUnitAdded)
        .Subscribe();
      _isSubscribed = true;
    }
  }

  /// <summary>
  /// Latest location for each call sign whose unit was not in the cache; a newer location for the
  /// same call sign overwrites the older one. Guarded by _lock.
  /// </summary>
  private readonly Dictionary<string, EventResponseUnitLocation> _unprocessedLocations = new();

  private async Task EventChangesResponseHandler(
    EventChanges response,
    CancellationToken token)
  {
    // The semaphore starts with one free slot, so the next message waits until every task of this
    // one has completed.
    await _semaphore.RunAsync(
      () =>
      {
        // ToList starts each handler immediately. Adds and removes of one message therefore
        // overlap, and an add and a remove of the same entity have no fixed order.
        var newOrUpdateTask = response
          .Payload.AddCad.ToNonNull()
          .Select(x => HandleEventAdd(x, token))
          .ToList();

        var removeTasks = response.Payload.RemoveCad.ToNonNull()
          .Select(x => HandleEventRemove(x, token))
          .ToList();

        return Task.WhenAll(
          newOrUpdateTask.Concat(removeTasks).ToList());
      },
      token);
  }

  /// <summary>
  /// Dispatches on the runtime type of the event. Every exception, including cancellation, is
  /// caught and logged, so Task.WhenAll in the caller never faults because of one item.
  /// </summary>
  private async Task HandleEventAdd(
    EventResponse obj,
    CancellationToken token)
  {
    var eventType = obj.GetJsonInheritanceTypeString();
    var entityId = obj.EntityId;

    using var scope = _logger.NewScope(s => s.CadEventResponse(obj));
    try
    {
      _logger.LogStartOperation(
        "Processing streaming event add {EventType} {EntityId}",
        eventType, entityId);

      switch (obj)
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
          _logger.LogDebug(
            "Unexpected EventResponse type {Type}",
            obj.GetType());
          break;
      }

      _logger.LogEndOperationSuccess(
        "Successfully processed streaming event add {EventType} {EntityId}",
        eventType, entityId);
    }
    catch (Exception e)
    {
      _logger.LogEndOperationFailure(
        e,
        "Error processing streaming event add {EventType} {EntityId}",
        eventType, entityId);
    }
  }

  private Task AddUnitAsync(
    EventResponseUnit unit,
    CancellationToken token)
  {
    return _cadUpdateHandler.UpdateUnitAsync(
      new AnnotatedUnit(unit), token);
  }

  /// <summary>
  /// A summary-only incident updates the incident and clears its comments, premise hazards and
  /// previous incidents in parallel, then returns. Otherwise each part that is present is applied
  /// in turn. For example, an incident with IncidentDetail and Comments but no PremHazards or
  /// PrevIncidents gets UpdateIncidentAsync and then UpdateCommentsAsync only.
  /// </summary>
  private async Task AddIncidentAsync(
    EventResponseIncident incident,
    CancellationToken token)
  {
    if (incident.Data?.IncidentSummary != null)
    {
      var tasks = new Task[]
      {
        _cadUpdateHandler.UpdateIncidentAsync(
          new AnnotatedIncident(incident), token),
        _cadUpdateHandler.RemoveCommentsAsync(
          incident.EntityId, token),
        _cadUpdateHandler.RemovePremiseHazardsAsync(
          incident.EntityId, token),
        _cadUpdateHandler.RemovePreviousIncidentsAsync(
          incident.EntityId, token),
      };

      await Task.WhenAll(tasks);
      return;
    }

    if (incident.Data?.IncidentDetail != null)
    {
      await _cadUpdateHandler.UpdateIncidentAsync(
        new AnnotatedIncident(incident), token);
    }

    if (incident.Comments != null)
    {
      await _cadUpdateHandler.UpdateCommentsAsync(
        incident.EntityId,
        incident.CommentsEtag,
        incident.Comments, token);
    }

    if (incident.PremHazards != null)
    {
      // Premise hazards and previous incidents are both versioned by AddressEtag.
      await _cadUpdateHandler.UpdatePremiseHazardsAsync(
        incident.EntityId,
        incident.AddressEtag,
        incident.PremHazards, token);
    }

    if (incident.PrevIncidents != null)
    {
      await _cadUpdateHandler.UpdatePreviousIncidentsAsync(
        incident.EntityId,
        incident.AddressEtag,
        incident.PrevIncidents, token);
    }
  }

  private Task AddUnitLocation(
    EventResponseUnitLocation location,
    CancellationToken token)
  {
    // The call sign comes from the location data, not from the event's EntityId.
    return FindAndUpdateUnitLocations(
      location.Data.CallSignId, location, token);
  }

  /// <summary>
  /// Dispatches on the declared Type; failures are logged and swallowed as they are for adds.
  /// </summary>
  private async Task HandleEventRemove(
    RemoveEventResponse obj,
    CancellationToken token)
  {
    var eventType = obj.GetJsonInheritanceTypeString();
    var entityId = obj.EntityId;

    using var scope = _logger.NewScope(s => s.CadRemoveEventResponse(obj));
    try
    {
      _logger.LogStartOperation(
        "Processing streaming event remove {EventType} {EntityId}",
        eventType, entityId);

      switch (obj.Type)
      {
        case RemoveEventResponseType.Incident:
          await RemoveIncident(obj.EntityId, token);
          break;
        case RemoveEventResponseType.Unit:
          await RemoveUnit(obj.EntityId, token);
          break;
        case RemoveEventResponseType.UnitLocation:
          await RemoveUnitLocation(obj.EntityId, token);
          break;
        default:
          _logger.LogDebug(
            "Unexpected RemoveEventResponseType {Type}",
            obj.Type);
          break;
      }

      _logger.LogEndOperationSuccess(
        "Successfully processed streaming event remove {EventType} {EntityId}",
        eventType, entityId);
    }
    catch (Exception e)
    {
      _logger.LogEndOperationFailure(
        e,
        "Error processing streaming event remove {EventType} {EntityId}",
        eventType, entityId);
    }
  }

  private Task RemoveUnit(
    string entityId,
    CancellationToken token)
  {
    return _cadUpdateHandler.RemoveUnitAsync(entityId, token);
  }

  private Task RemoveIncident(
    string entityId,
    CancellationToken token)
  {
    return _cadUpdateHandler.RemoveIncidentAsync(entityId, token);
  }

  /// <summary>
  /// The entity id is used as the call sign. A cached unit has its locations cleared; otherwise any
  /// parked location is dropped. The removal is passed to the update handler in either case.
  /// </summary>
  private async Task RemoveUnitLocation(
    string entityId, CancellationToken token)
  {
    var unit = LookupUnitByCallSign(entityId);
    if (unit.HasValue)
    {
      unit.Value.UpdateFromUnitLocations(null);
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

  /// <summary>
  /// Expects _lock to be held. Disposes the cache and its subscription and discards parked
  /// locations, so locations parked during one session never reach units of the next.
  /// </summary>
  private void UnsubscribeUnsafe()
  {
    if (_isSubscribed)
    {
      _logger.LogInformation(
        "Un-subscribing from unit location changes");

      _unitsByCallSign?.Dispose();
      _unitsByCallSign = null;

      _unitSubscription?.Dispose();
      _unitSubscription = null;

      _unprocessedLocations.Clear();

      _isSubscribed = false;
    }
  }

  #endregion

  #region Handling EventResponses

  /// <summary>
  /// A unit found by call sign gets the converted locations at once; otherwise the raw event is
  /// parked under the call sign. In both cases the event is stored through the update handler.
  /// </summary>
  private async Task FindAndUpdateUnitLocations(
    string callSign,
    EventResponseUnitLocation locations,
    CancellationToken token)
  {
    var result = LookupUnitByCallSign(callSign);
    if (result.HasValue)
    {
      var newLocations = CadUnitLocations.FromEventResponse(locations);
      result.Value.UpdateFromUnitLocations(newLocations);
    }
    else
    {
      lock (_lock)
      {
        _unprocessedLocations[callSign] = locations;
      }
    }

    await _cadUpdateHandler.StoreUnitLocationAsync(locations, token);
  }

  /// <summary>
  /// Copies the cache reference under _lock and looks up outside it. Returns None when no session
  /// cache exists, or when the call sign is null, empty or whitespace such as "  ".
  /// </summary>
  private Optional<CadUnit> LookupUnitByCallSign(string callSign)
  {
    IObservableCache<CadUnit, string>? observableCache;
    lock (_lock)
    {
      observableCache = _unitsByCallSign;
    }
    
    if (observableCache == null || string.IsNullOrWhiteSpace(callSign))
    {
      return Optional<CadUnit>.None;
    }

    return observableCache.Lookup(callSign);
  }

  /// <summary>
  /// Runs for each unit the cache adds. A parked location for the unit's call sign is applied and
  /// then removed, so each parked location is applied at most once.
  /// </summary>
  private void OnUnitAdded(CadUnit unit)
  {
    lock (_lock)
    {
      if (unit.CallSign != null &&
          _unprocessedLocations.TryGetValue(
            unit.CallSign, out var location))
      {
        unit.UpdateFromUnitLocations(
          CadUnitLocations.FromEventResponse(location));

        _unprocessedLocations.Remove(unit.CallSign);
      }
    }
  }

  #endregion

  // Lock and semaphore
  private readonly object _lock = new();
  /// <summary>
  /// An initial and maximum count of 1 lets only one EventChanges message be processed at a time.
  /// </summary>
  private readonly SemaphoreSlim _semaphore = new(1, 1);

  // Object references
  private readonly ICadRepository _cadRepository;
  private readonly ICadUpdateHandler _cadUpdateHandler;

  // Subscription lifetime management
  private bool _isSubscribed;
  private IObservableCache<CadUnit, string>? _unitsByCallSign;
  private IDisposable? _unitSubscription;
}
