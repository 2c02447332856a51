/*
 * Turns location changes and a cadence timer into sends through an ILocationSubscriptionHandler,
 * following a policy of cadence, distance and minimum interval. Subscribe stores the policy, hooks
 * the location service's LocationUpdated event, creates a timer and sends once straight away.
 * After that, event callbacks and timer ticks both funnel into
 * HandleLocationBasedOnPolicyUnsafeAsync. Every path that sends or changes the subscription runs
 * under _updateSemaphore, and methods named Unsafe expect it to be held already.
 * VerifyUpdateAsyncUnsafe records the last sent location and time, which the later distance and
 * interval checks compare against, and re-arms the cadence timer.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.LocationServices.Subscription;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Subscription;

public class LocationSubscription : ILocationSubscription
{
    /// <summary>
    /// Admits one operation at a time. SemaphoreSlim is not reentrant, so code already inside it
    /// must call the Unsafe variants directly rather than going through RunAsync again.
    /// </summary>
    private readonly SemaphoreSlim _updateSemaphore = new(1, 1);
    private ILogger<LocationSubscription> _logger;
    private ILocationService _locationService;
    private IUserSessionService _sessionService;
    private ITimeProvider _timeProvider;
    private ITimer _nextSendTimer;
    private ILocationSubscriptionHandler _handler;
    private IIdentitySource _identitySource;
    /// <summary>
    /// Guards the four state fields below, which are also read outside the semaphore, as
    /// OnLocationUpdated does with LastLocation.
    /// </summary>
    private readonly object _lock = new();
    private ILocation _lastLocation;
    private DateTimeOffset _lastUpdateTime;
    private LocationSubscriptionPolicy _locationPolicy;
    private TimeSpan _minimumInterval;

    public LocationSubscription(ILogger<LocationSubscription> logger, ILocationService locationService, IUserSessionService sessionService, ITimeProvider timeProvider, IIdentitySource identitySource, ILocationSubscriptionHandler handler)
    {
        _logger = logger;
        _locationService = locationService;
        _sessionService = sessionService;
        _timeProvider = timeProvider;
        _identitySource = identitySource;
        _handler = handler;
    }

    private TimeSpan MinimumInterval
    {
        get
        {
            lock (_lock)
            {
                return _minimumInterval;
            }
        }
        set
        {
            lock (_lock)
            {
                _minimumInterval = value;
            }
        }
    }

    private LocationSubscriptionPolicy LocationPolicy
    {
        get
        {
            lock (_lock)
            {
                return _locationPolicy;
            }
        }
        set
        {
            lock (_lock)
            {
                _locationPolicy = value;
            }
        }
    }

    private DateTimeOffset LastUpdateTime
    {
        get
        {
            lock (_lock)
            {
                return _lastUpdateTime;
            }
        }
        set
        {
            lock (_lock)
            {
                _lastUpdateTime = value;
            }
        }
    }

    private ILocation LastLocation
    {
        get
        {
            lock (_lock)
            {
                return _lastLocation;
            }
        }
        set
        {
            lock (_lock)
            {
                _lastLocation = value;
            }
        }
    }

    /// <summary>
    /// Used as the wait limit for a fix, and in TryGetLastAndUnsubscribeAsyncUnsafe also as the
    /// maximum accepted location age.
    /// </summary>
    private static readonly TimeSpan s_getLocationTimeout = TimeSpan.FromSeconds(1);
    /// <summary>
    /// Maximum age of a fix that ProcessCurrentLocationAsync accepts.
    /// </summary>
    private static readonly TimeSpan s_getRecentLocationAge = TimeSpan.FromSeconds(10);

    public DateTimeOffset CurrentTime => _timeProvider.GetLocalNow();

    /// <summary>
    /// Runs on the location service's event. It drops null fixes and fixes captured before the last
    /// sent one, then queues the distance check in the user session without waiting for it.
    /// </summary>
    private void OnLocationUpdated(object sender, ILocation newLocation)
    {
        var lastLocation = LastLocation;
        if (newLocation == null || (lastLocation != null && newLocation.CaptureTime < lastLocation.CaptureTime))
            return;

        _sessionService.FireAndForgetInSession(OnLocationUpdatedAsync);
    }

    private Task OnLocationUpdatedAsync(CancellationToken token)
    {
        return _updateSemaphore.RunAsync(OnLocationUpdatedAsyncUnsafe, token);
    }

    private async Task OnLocationUpdatedAsyncUnsafe(CancellationToken cancellationToken)
    {
        // The service's last known fix is checked, not the location carried by the event, so a
        // newer fix that arrived meanwhile is the one used.
        var currentLocation = _locationService.GetLastKnownLocation();
        // A null Distance makes the lifted comparison false, so without a distance policy, events
        // send nothing.
        if (LocationPolicy?.Distance > 0 && DistanceThresholdMet(currentLocation))
        {
            var currentTime = CurrentTime;
            // Before any handled send, LastUpdateTime still holds its default, so this span is
            // huge and the interval check passes.
            var timeSinceLast = currentTime.Subtract(LastUpdateTime);
            if (timeSinceLast > MinimumInterval)
                await HandleLocationBasedOnPolicyUnsafeAsync(SubscriptionTrigger.Distance, cancellationToken);
            else
            {
                _logger.LogDebug("Sent location in the last {minimumInterval} seconds - rescheduling", MinimumInterval);
                // Pushes the send to when the interval ends. With MinimumInterval 30 s and the
                // last send 12 s ago, the timer fires in 18 s as a Cadence trigger.
                _nextSendTimer?.Schedule(MinimumInterval.Subtract(timeSinceLast));
            }
        }
    }

    /// <summary>
    /// Timer callback; it queues the cadence send in the user session without waiting for it.
    /// </summary>
    private void OnSendTimerElapsed(object state)
    {
        _sessionService.FireAndForgetInSession(OnSendTimerElapsedAsync);
    }

    private Task OnSendTimerElapsedAsync(CancellationToken cancellationToken)
    {
        return HandleLocationBasedOnPolicyAsync(SubscriptionTrigger.Cadence, cancellationToken);
    }

    private Task HandleLocationBasedOnPolicyAsync(SubscriptionTrigger triggerType, CancellationToken cancellationToken)
    {
        return _updateSemaphore.RunAsync((token) => HandleLocationBasedOnPolicyUnsafeAsync(triggerType, token), cancellationToken);
    }

    private async Task HandleLocationBasedOnPolicyUnsafeAsync(SubscriptionTrigger triggerType, CancellationToken cancellationToken)
    {
        ILocation lastLocation;
        if (LocationPolicy?.Cadence != null)
        {
            _logger.LogDebug("Attempting to get location from the past {cadenceTime}s", LocationPolicy.Cadence.Value);
            // Asks for a fix no older than the cadence, waiting at most one second. What comes
            // back on timeout depends on ConditionalReturnLastKnown in the service.
            lastLocation = await _locationService.GetCurrentLocationAsync(TimeSpan.FromSeconds(LocationPolicy.Cadence.Value), s_getLocationTimeout, TimeoutBehavior.ConditionalReturnLastKnown);
        }
        else
        {
            _logger.LogDebug("No cadence policy; using last known location");
            lastLocation = _locationService.GetLastKnownLocation();
        }

        // A tick that lands after the device moved far enough is passed to the handler as a
        // Distance send.
        if (triggerType == SubscriptionTrigger.Cadence && DistanceThresholdMet(lastLocation))
        {
            _logger.LogDebug("Overruled cadence update as it met distance threshold - changed to distance trigger");
            triggerType = SubscriptionTrigger.Distance;
        }

        // True only for a non-null fix that differs from the last sent one. An unchanged fix is
        // still passed on, flagged false.
        var isLocationUpdate = CheckIfLocationUpdate(lastLocation);
        await VerifyUpdateAsyncUnsafe(isLocationUpdate, lastLocation, triggerType, cancellationToken);
    }

    public void Subscribe(int? cadence, int? distance, int? minimumInterval, int? emergencyCadence)
    {
        _sessionService.FireAndForgetInSession((token) => SubscribeAsync(cadence, distance, minimumInterval, emergencyCadence, token));
    }

    private Task SubscribeAsync(int? cadence, int? distance, int? minimumInterval, int? emergencyCadence, CancellationToken cancellationToken)
    {
        return _updateSemaphore.RunAsync((token) => SubscribeAsyncUnsafe(cadence, distance, minimumInterval, emergencyCadence, token), cancellationToken);
    }

    private async Task SubscribeAsyncUnsafe(int? cadence, int? distance, int? minimumInterval, int? emergencyCadence, CancellationToken cancellationToken)
    {
        // Clears any earlier event hook and timer first, so re-subscribing never doubles the
        // handler or leaves an old timer running. It is called directly because the semaphore is
        // already held.
        UnsubscribeUnsafe();

        LocationPolicy = new LocationSubscriptionPolicy
        {
            Cadence = cadence,
            Distance = distance,
            MinimumInterval = minimumInterval,
            EmergencyCadence = emergencyCadence
        };

        // No minimum interval means zero, so any positive gap since the last send is enough.
        MinimumInterval = TimeSpan.FromSeconds(minimumInterval ?? 0);

        _locationService.LocationUpdated += OnLocationUpdated;
        _nextSendTimer = _timeProvider.CreateTimer(OnSendTimerElapsed);

        // Sends once straight away instead of waiting for the first event or tick.
        await HandleLocationBasedOnPolicyUnsafeAsync(SubscriptionTrigger.ManualHere, cancellationToken);
    }

    public void Unsubscribe()
    {
        // Takes the semaphore through Run, so it does not interleave with a send or subscribe in
        // progress.
        _updateSemaphore.Run(UnsubscribeUnsafe);
    }

    private void UnsubscribeUnsafe()
    {
        _locationService.LocationUpdated -= OnLocationUpdated;
        _nextSendTimer?.Dispose();
        _nextSendTimer = null;
    }

    /// <summary>
    /// Only a send the handler reports as handled updates LastLocation and LastUpdateTime, so after
    /// a refused send, the distance and interval checks still measure from the previous one. While
    /// signed in, the cadence timer is re-armed after every attempt; with no user, nothing is sent
    /// and the timer is not re-armed here.
    /// </summary>
    private async Task VerifyUpdateAsyncUnsafe(bool isLocationUpdate, ILocation currentLocation, SubscriptionTrigger triggerType, CancellationToken cancellationToken)
    {
        // We don't update the location if we're not logged in, since the credentials may be wrong
        if (_identitySource.User != null)
        {
            var handled = await _handler.HandleAsync(isLocationUpdate, currentLocation, triggerType, cancellationToken);

            if (handled)
            {
                LastLocation = currentLocation;
                LastUpdateTime = CurrentTime;
            }

            if (LocationPolicy?.Cadence != null)
            {
                var interval = TimeSpan.FromSeconds(LocationPolicy.Cadence.Value);
                _nextSendTimer?.SchedulePeriodically(interval);
            }
        }
    }

    private bool CheckIfLocationUpdate(ILocation location)
    {
        if (location == null)
            return false;

        // Relies on the location type's Equals to decide whether the fix changed.
        return !location.Equals(LastLocation);
    }

    /// <summary>
    /// False without a fix or a distance policy, and true when nothing has been sent yet. Otherwise
    /// the move must reach the policy distance: with 50 m, a move of 49.5 m gives false and one of
    /// 50 m gives true.
    /// </summary>
    private bool DistanceThresholdMet(ILocation newLocation)
    {
        var lastLocation = LastLocation;
        if (newLocation != null && LocationPolicy?.Distance != null)
        {
            if (lastLocation != null)
            {
                var distance = lastLocation.DistanceInMeters(newLocation);
                return distance >= LocationPolicy?.Distance;
            }
            else
                return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Final send before stopping: it waits for the semaphore, sends with SentUpdateRequest, then
    /// unsubscribes.
    /// </summary>
    public Task TryGetLastAndUnsubscribeAsync(CancellationToken token)
    {
        return _updateSemaphore.RunAsync(TryGetLastAndUnsubscribeAsyncUnsafe, token);
    }

    private async Task TryGetLastAndUnsubscribeAsyncUnsafe(CancellationToken token)
    {
        try
        {
            var location = await _locationService.GetCurrentLocationAsync(recentLocationAge: s_getLocationTimeout, timeout: s_getLocationTimeout, timeoutBehavior: TimeoutBehavior.ReturnLastKnown);

            // The handler's result is ignored, and LastLocation is left unchanged.
            await _handler.HandleAsync(location != null, location, SubscriptionTrigger.SentUpdateRequest, token);
        }
        catch (Exception ex)
        {
            // Errors from the fetch or the send are logged and not rethrown, and the finally block
            // still unsubscribes.
            _logger.LogError(ex, "Encountered exception trying to get last location");
        }
        finally
        {
            UnsubscribeUnsafe();
        }
    }

    /// <summary>
    /// Sends the service's last known fix under the semaphore, flagged as an update whenever that
    /// fix is not null.
    /// </summary>
    public Task ProcessLastKnownLocationAsync(CancellationToken token)
    {
        return HandleLocationAsync(SubscriptionTrigger.LastKnown, token);
    }

    /// <summary>
    /// The semaphore guards only the send inside ProcessLastKnownLocationAsync, not the fetch here.
    /// Any exception, cancellation included, is logged as a warning and not rethrown.
    /// </summary>
    public async Task ProcessCurrentLocationAsync(CancellationToken token)
    {
        using (_logger.NewScope(s => s.ItemType(ItemType.ImmediateLocationRequest)))
        {
            try
            {
                _logger.LogStartOperation("Starting latest immediate location response");

                var lastLocation = await _locationService.GetCurrentLocationAsync(
                    recentLocationAge: s_getRecentLocationAge,
                    timeout: s_getLocationTimeout,
                    timeoutBehavior: TimeoutBehavior.ReturnLastKnown
                    );

                // If we got the current location (not the last known), send it
                if (lastLocation != null && !lastLocation.Equals(LastLocation))
                {
                    // The fix sent is re-read from the service under the semaphore, so it may
                    // differ from the one just compared.
                    await ProcessLastKnownLocationAsync(token);
                    _logger.LogEndOperationSuccess("Sent latest immediate location response");
                }
                else
                {
                    _logger.LogEndOperationSuccess("Latest immediate location already sent");
                }
            }
            catch
            {
                _logger.LogEndOperationWarning("Could not send immediate location response");
            }
        }
    }

    private Task HandleLocationAsync(SubscriptionTrigger triggerType, CancellationToken cancellationToken)
    {
        return _updateSemaphore.RunAsync((token) => HandleLocationUnsafeAsync(triggerType, token), cancellationToken);
    }

    private async Task HandleLocationUnsafeAsync(SubscriptionTrigger triggerType, CancellationToken cancellationToken)
    {
        var currentLocation = _locationService.GetLastKnownLocation(null);

        await VerifyUpdateAsyncUnsafe(currentLocation != null, currentLocation, triggerType, cancellationToken);
    }
}
