/*
 * Holds the state every location source shares: an availability flag and the last known location,
 * both guarded by one private lock that subclasses also use through Lock. SetLastKnownLocation is
 * the single path for new positions. It switches the source to Available on the first non-null
 * location, raises StatusChanged and then LocationUpdated. GetLastKnownLocation filters by age,
 * and GetCurrentLocationAsync waits for the next update when no fresh location is stored. Start
 * and Stop are empty hooks by default.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

public class BaseLocationSource : ILocationSourceInternal
{
    /// <summary>
    /// Availability starts as Unknown. In this class only SetLastKnownLocation changes it, and only
    /// to Available; nothing here sets Unavailable.
    /// </summary>
    public enum LocationAvailability
    {
        /// <summary>
        /// The location source is available.
        /// </summary>
        Available,

        /// <summary>
        /// Location source is not available.
        /// </summary>
        Unavailable,

        /// <summary>
        /// The location source is in the process of discovering its availability.
        /// </summary>
        Unknown
    }

    private readonly object _lock = new object();
    protected readonly ITimeProvider TimeProvider;
    private readonly ILogger<BaseLocationSource> _logger;
    private LocationAvailability _availability = LocationAvailability.Unknown;

    private ILocation? _lastKnownLocation;

    protected BaseLocationSource(ILogger<BaseLocationSource> logger, ITimeProvider timeProvider, LocationSourceType source)
    {
        _logger = logger;
        TimeProvider = timeProvider;
        Source = source;
    }


    protected ILocation? LastKnownLocation
    {
        get
        {
            lock (_lock) return _lastKnownLocation;
        }
        set
        {
            lock (_lock)
            {
                _lastKnownLocation = value;
            }
        }
    }

    /// <summary>
    /// Subclasses lock on this same object for their own fields. Because C# locks are reentrant,
    /// property setters that lock again inside an already held lock do not deadlock.
    /// </summary>
    protected object Lock
    {
        get { return _lock; }
    }

    public LocationSourceType Source { get; }

    public bool IsAvailable => Availability == LocationAvailability.Available;

    protected bool IsUnavailable => Availability == LocationAvailability.Unavailable;

    protected LocationAvailability Availability
    {
        get
        {
            lock (_lock) return _availability;
        }
        set
        {
            lock (_lock) _availability = value;
        }
    }

    protected void FireStatusChanged()
    {
        FireStatusChanged(IsAvailable);
    }

    protected void FireStatusChanged(bool isAvailable)
    {
        _logger.LogDebug("Fire StatusChanged: {isAvailable}", isAvailable);
        StatusChanged?.Invoke(this, isAvailable);
    }

    protected void FireLocationUpdated()
    {
        FireLocationUpdated(LastKnownLocation);
    }

    protected void FireLocationUpdated(ILocation? location)
    {
        LocationUpdated?.Invoke(this, location);
    }

    public event EventHandler<bool>? StatusChanged;

    public event EventHandler<ILocation?>? LocationUpdated;


    public virtual Task StartAsync()
    {
        Start();
        return Task.CompletedTask;
    }

    protected virtual void Start()
    {
    }

    public virtual Task StopAsync()
    {
        Stop();
        return Task.CompletedTask;
    }

    protected virtual void Stop() { }

    protected void SetLastKnownLocation(ILocation? location)
    {
        var notifyStatusChanged = false;
        // The check and the switch to Available happen in one lock, so two concurrent first
        // locations raise StatusChanged only once.
        lock (_lock)
        {
            notifyStatusChanged = !IsAvailable && location != null;
            _lastKnownLocation = location;
            if (notifyStatusChanged) Availability = LocationAvailability.Available;
        }

        // Events are raised after the lock is released. StatusChanged fires before
        // LocationUpdated, so listeners see the source become available before they receive the
        // position. A null location leaves availability unchanged but still raises LocationUpdated
        // with null.
        if (notifyStatusChanged)
        {
            FireStatusChanged();
        }

        FireLocationUpdated(location);
    }


    public virtual ILocation? GetLastKnownLocation(TimeSpan? maxAge = null)
    {
        var location = LastKnownLocation;
        // With no maxAge, or with nothing stored, the stored value is returned as it is.
        if (!maxAge.HasValue || location == null) return location;

        var captureTime = location.CaptureTime;
        // Example: now is 12:00:00 and maxAge is 30 s, so maxTime is 11:59:30. A capture at
        // 11:59:45 is returned. A capture at exactly 11:59:30 yields null because the comparison
        // is strict.
        var maxTime = TimeProvider.GetLocalNow() - maxAge;
        if (captureTime > maxTime) return location;
        return null;
    }

    public virtual async Task<ILocation?> GetCurrentLocationAsync(TimeSpan maxAge, TimeSpan timeout, TimeoutBehavior timeoutBehavior = TimeoutBehavior.DefaultLocation)
    {
        TaskCompletionSource<ILocation?> taskCompletionSource;
        // The freshness check and the subscription share the lock that SetLastKnownLocation uses
        // to store. Any location stored after the check is therefore raised after Handler is
        // attached.
        lock (_lock)
        {
            var locationKnown = GetLastKnownLocation(maxAge);
            if (locationKnown != null) return locationKnown;

            taskCompletionSource = new TaskCompletionSource<ILocation?>();

            LocationUpdated += Handler;
        }

        ILocation? result;
        try
        {
            // The first LocationUpdated completes the task; TrySetResult ignores later updates. A
            // null location raised by an update also ends the wait and takes the timeout path
            // below.
            result = await TimeProvider.WaitAsync(taskCompletionSource.Task, timeout);
        }
        catch (TimeoutException)
        {
            result = null;
        }
        finally
        {
            // The handler is detached on success, on timeout and on any other exception.
            LocationUpdated -= Handler;
        }

        if (result == null)
        {
            // ReturnLastKnown returns whatever is stored, regardless of its age.
            // ThrowException throws, and every other value yields null.
            result = timeoutBehavior switch
            {
                TimeoutBehavior.ReturnLastKnown => LastKnownLocation,
                TimeoutBehavior.ThrowException => throw new TimeoutException("Timeout waiting for location"),
                _ => null
            };
        }

        return result;

        void Handler(object? _, ILocation? location)
        {
            taskCompletionSource.TrySetResult(location);
        }
    }

    public virtual Task RefreshAccessAsync()
    {
        return Task.CompletedTask;
    }
}
