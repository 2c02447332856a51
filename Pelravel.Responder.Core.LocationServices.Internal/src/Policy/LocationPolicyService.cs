/*
 * Keeps the current location policy, builds a location subscription from its cadence, distance,
 * minimum interval and emergency cadence, and forwards each subscription update to the send
 * service as a location or presence update. Between SessionStarted and SessionEnding, streaming
 * state changes drive the subscription: a full connection with a policy loaded starts one, and a
 * disconnect ends it. A policy update is stored and persisted, then passed to every
 * ILocationPolicyUpdatable, and it restarts the subscription when the stream is fully connected.
 * Immediate location requests from the websocket run in the background within the session. Logout
 * and shutdown record a trigger type before the final send, so that send is tagged with it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Core.LocationServices.Internal.Extensions;
using Pelravel.Responder.Core.LocationServices.Internal.Logging;
using Pelravel.Responder.Core.LocationServices.Internal.Repository;
using Pelravel.Responder.Core.LocationServices.Internal.Send;
using Pelravel.Responder.Core.LocationServices.Policy;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Subscription;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Concurrency;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using ImmediateLocationRequest = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.ImmediateLocationRequest;

namespace Pelravel.Responder.Core.LocationServices.Internal.Policy;

/// <inheritdoc cref="ILocationPolicyService" />
public class LocationPolicyService :
    ILocationPolicyService,
    ILocationPolicyHandler,
    ILocationSubscriptionHandler,
    ISessionAware
{
    /// <summary>
    /// Time limit given to TaskUtils.TimeoutTask for logout and shutdown sends.
    /// </summary>
    private static readonly TimeSpan s_sendTimeout = TimeSpan.FromSeconds(2);
    /// <summary>
    /// Single-slot semaphore that makes HandleAsync run one send at a time, even when several
    /// subscription updates arrive at once.
    /// </summary>
    private readonly SemaphoreSlim _sendSemaphore = new(1, 1);

    private readonly ILogger<LocationPolicyService> _logger;
    private readonly ILocationPolicyRepository _policyRepository;
    private readonly IEnumerable<ILocationPolicyUpdatable> _locationPolicyUpdatables;
    private readonly ILocationSendService _locationSendService;
    private readonly IUserSessionService _sessionService;
    private readonly IStreamingService _streamingService;
    private readonly ILocationSubscriptionFactory _factory;

    /// <summary>
    /// Guards the three fields below. The properties lock each single read or write.
    /// StartSubscription and EndSubscription hold the lock across both the unsubscribe and the
    /// replacement, so two concurrent calls cannot leave a replaced subscription still subscribed.
    /// </summary>
    private readonly object _lock = new();
    private LocationTriggers? _locationPolicy;
    private ILocationSubscription? _subscription;
    private TriggerType _currentTrigger;

    private LocationTriggers? LocationPolicy
    {
        get
        {
            lock (_lock) { return _locationPolicy; }
        }
        set
        {
            lock (_lock) { _locationPolicy = value; }
        }
    }

    private TriggerType CurrentTrigger
    {
        get
        {
            lock (_lock) { return _currentTrigger; }
        }
        set
        {
            lock (_lock) { _currentTrigger = value; }
        }
    }

    private ILocationSubscription? Subscription
    {
        get
        {
            lock (_lock) { return _subscription; }
        }
        set
        {
            lock (_lock) { _subscription = value; }
        }
    }

    /// <summary>
    /// Instantiates a new copy of <see cref="LocationPolicyService" />
    /// </summary>
    /// <param name="logger">Logger to use for policy updates</param>
    /// <param name="policyRepository">Repository to fetch and store location policy</param>
    /// <param name="locationSendService">Location service to use to send triggers</param> 
    /// <param name="streamingService">Streaming service used to retrieve connectivity state changes</param>
    /// <param name="sessionService">Session service used to register for session events.</param>
    /// <param name="locationPolicyUpdatables">Services which require policy updates</param>
    /// <param name="factory">Factory to create subscriptions</param>
    public LocationPolicyService(
        ILogger<LocationPolicyService> logger,
        ILocationPolicyRepository policyRepository,
        ILocationSendService locationSendService,
        IStreamingService streamingService,
        IUserSessionService sessionService,
        IEnumerable<ILocationPolicyUpdatable> locationPolicyUpdatables,
        ILocationSubscriptionFactory factory)
    {
        _policyRepository = policyRepository;
        _locationSendService = locationSendService;
        _logger = logger;
        _sessionService = sessionService;
        _locationPolicyUpdatables = locationPolicyUpdatables;
        _factory = factory;
        _streamingService = streamingService;
        // Registered once, for the life of the service. State-change handling, by contrast, is
        // attached only between SessionStarted and SessionEnding.
        streamingService.RegisterForResponse<ImmediateLocationRequest>(OnWebSocketImmediateLocationRequest);
    }

    /// <summary>
    /// Returns at once and hands the work to the session service, so the streaming callback is not
    /// held up by the location sends.
    /// </summary>
    private Task OnWebSocketImmediateLocationRequest(ImmediateLocationRequest request, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Received immediate location request");
        _sessionService.FireAndForgetInSession(
            token => ProcessImmediateRequest(request.Payload, token));
        return Task.CompletedTask;
    }

    private async Task ProcessImmediateRequest(ImmediateLocationRequestPayload request, CancellationToken cancellationToken)
    {
        // Reads the subscription once, so a concurrent EndSubscription cannot set it to null
        // partway through. The request goes ahead only when ExpiryDate is at or after the
        // subscription's current time. For example, a request expiring at 10:00:05 is dropped if
        // the current time is 10:00:06.
        var subscription = Subscription;
        if (subscription is null || !(request.ExpiryDate >= subscription.CurrentTime))
        {
            return;
        }

        using var _ = _logger
            .NewScope(s => s.AddProperty("immediateRequestId", request.Id));
        try
        {
            _logger.LogStartOperation("Sending immediate location response(s)");
            // Sends the last known location first and then a fresh current location, so the
            // response can be more than one update.
            await subscription.ProcessLastKnownLocationAsync(cancellationToken);
            await subscription.ProcessCurrentLocationAsync(cancellationToken);
            _logger.LogEndOperationSuccess("Sent immediate location response(s)");
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex,
                "Encountered exception trying to send immediate location");
        }
    }


    /// <summary>
    /// Any other state is ignored. If the stream is fully connected but no policy has been loaded
    /// yet, nothing happens here; the subscription starts later, when UpdateLocationPolicyAsync
    /// runs while the stream is connected.
    /// </summary>
    private void OnWebSocketStateChanged(object? sender, StreamingState state)
    {
        switch (state)
        {
            case StreamingState.Disconnected:
                _logger.LogDebug("Streaming service disconnected - pausing policy service");
                EndSubscription();
                break;
            case StreamingState.FullyConnected when LocationSendingAvailable():
                _logger.LogInformation(
                    "Streaming service connected - setting up policy");
                SetUp();
                break;
        }
    }

    /// <inheritdoc />
    public void SetUp()
    {
        // Logged under the WebSocketConnect update event, including when SetUp runs from the
        // state-change handler.
        using var _ = _logger.NewScope(s =>
            s.AddUpdateEvent(UpdateEvent.WebSocketConnect));
        try
        {
            _logger.LogStartOperation("Setting up policy service and sending initial update");
            StartSubscription();
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(
                ex,
                "Encountered exception sending initial update");
        }
    }

    /// <summary>
    /// The old subscription is unsubscribed before the new one is created, so at most one is
    /// active. With no policy loaded, every trigger value passed to the factory is null.
    /// </summary>
    private void StartSubscription()
    {
        lock (_lock)
        {
            _subscription?.Unsubscribe();
            _subscription = _factory.CreateNewPolicySubscription(
                this,
                _locationPolicy?.Cadence,
                _locationPolicy?.Distance,
                _locationPolicy?.MinimumInterval,
                _locationPolicy?.EmergencyCadence);
        }
    }

    /// <summary>
    /// Clearing the field also makes later immediate requests and logout or shutdown sends return
    /// without doing anything.
    /// </summary>
    private void EndSubscription()
    {
        lock (_lock)
        {
            _subscription?.Unsubscribe();
            _subscription = null;
        }
    }

    /// <inheritdoc />
    public async Task UpdateLocationPolicyAsync(LocationTriggers locationPolicy, CancellationToken cancellationToken)
    {
        using var _ = _logger.NewScope(s => s.ItemType(ItemType.LocationPolicy));
        try
        {
            _logger.LogStartOperation("Updating location policy");
            // Stored in memory before it is persisted. If PutAsync throws, the new policy is still
            // in use, but the updatables are not notified and the subscription is not restarted.
            LocationPolicy = locationPolicy;
            await _policyRepository.PutAsync(LocationPolicy);
            _locationPolicyUpdatables.ForEach(x => x.UpdateWithNewPolicy(LocationPolicy));
            // When the stream is not fully connected, the subscription is started later by
            // OnWebSocketStateChanged on the next full connection.
            if (_streamingService.State == StreamingState.FullyConnected)
            {
                StartSubscription();
            }

            _logger.LogEndOperationSuccess("Successfully set up new location policy");
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Encountered exception when updating policy");
        }
    }

    /// <inheritdoc />
    public async Task LoadAsync()
    {
        // With no stored policy, every updatable is reset; for example, LocationSendService then
        // reports that it has no policy. A stored policy goes through the full update path, which
        // also writes it back to the repository.
        var policy = await _policyRepository.TryGetAsync();
        if (policy is null)
        {
            _locationPolicyUpdatables.ForEach(x => x.Reset());
            return;
        }
        _logger.LogDebug("Loaded policy from storage");
        await UpdateLocationPolicyAsync(policy, CancellationToken.None);
    }

    /// <inheritdoc />
    public void SessionStarted()
    {
        // Connection changes affect the subscription only while this handler is attached;
        // SessionEnding detaches it.
        _streamingService.StreamingStateChanged += OnWebSocketStateChanged;
    }

    /// <inheritdoc />
    public Task SendLogoutAsync()
    {
        return SendLocationTimeoutAsync(TriggerType.Logout);
    }

    /// <inheritdoc />
    public Task SendShutdownAsync()
    {
        return SendLocationTimeoutAsync(TriggerType.Shutdown);
    }

    /// <inheritdoc />
    public void SessionEnding()
    {
        EndSubscription();
        _streamingService.StreamingStateChanged -= OnWebSocketStateChanged;
    }

    private Task SendLocationTimeoutAsync(TriggerType triggerType)
    {
        return TaskUtils.TimeoutTask(token => SendLocationAsync(triggerType, token), s_sendTimeout);
    }

    /// <summary>
    /// Sets CurrentTrigger before the final fetch, so any update the subscription then reports as
    /// SubscriptionTrigger.SentUpdateRequest is sent as Logout or Shutdown. Does nothing when there
    /// is no subscription.
    /// </summary>
    private async Task SendLocationAsync(TriggerType triggerType, CancellationToken cancellationToken)
    {
        var subscription = Subscription;
        if (subscription is null)
        {
            return;
        }
        CurrentTrigger = triggerType;
        await subscription.TryGetLastAndUnsubscribeAsync(cancellationToken);
    }

    /// <summary>
    /// Waits for the semaphore before sending, then returns the send service's result: true only if
    /// the update went out.
    /// </summary>
    Task<bool> ILocationSubscriptionHandler.HandleAsync(
        bool isLocationUpdate,
        ILocation currentLocation,
        SubscriptionTrigger triggerType,
        CancellationToken cancellationToken)
    {
        return _sendSemaphore.RunAsync(
            token => HandleSubscriptionUpdateUnsafeAsync(isLocationUpdate, currentLocation, triggerType, token),
            cancellationToken);
    }

    private Task<bool> HandleSubscriptionUpdateUnsafeAsync(
        bool isLocationUpdate,
        ILocation currentLocation,
        SubscriptionTrigger triggerType,
        CancellationToken token)
    {
        // A SentUpdateRequest trigger uses the type recorded by the last logout or shutdown. Every
        // other trigger is converted directly to its streaming value.
        var streamingTriggerType = triggerType == SubscriptionTrigger.SentUpdateRequest
            ? CurrentTrigger
            : triggerType.ConvertToStreamingDto();
   
        if (isLocationUpdate)
        {
            return _locationSendService.SendLocationAsync(streamingTriggerType, currentLocation, token);
        }
        else
        {
            // No location is attached, so the server receives only device status and trigger.
            return _locationSendService.SendPresenceUpdateAsync(streamingTriggerType, token);
        }
    }

    /// <summary>
    /// A loaded policy is required before a full connection starts a subscription.
    /// </summary>
    private bool LocationSendingAvailable() => LocationPolicy is not null;
}
