/*
 * Base location source that keeps the last known fix and an availability state, and raises
 * StatusChanged and LocationUpdated. Subclasses report fixes through SetLastKnownLocation, which
 * marks the source available on its first non-null fix. Readers can take the cached fix,
 * optionally filtered by age, or await the next update with a timeout. All shared state is guarded
 * by one lock object, which subclasses reach through Lock.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

#nullable enable

public class BaseLocationSource : ILocationSourceInternal
{
    private readonly ILogger<BaseLocationSource> _logger;
    private readonly Responder.Infrastructure.System.Timers.ITimeProvider _timeProvider;
    
    public event EventHandler<bool>? StatusChanged;
    public event EventHandler<Location.ILocation>? LocationUpdated;

    /// <summary>
    /// One monitor guards the cached location, the availability and any subclass state; because
    /// Monitor is reentrant, the nested property locks inside SetLastKnownLocation do not deadlock.
    /// </summary>
    private readonly object _lock = new();

    protected BaseLocationSource(
        ILogger<BaseLocationSource> logger,
        Responder.Infrastructure.System.Timers.ITimeProvider timeProvider,
        LocationSourceType source)
    {
        _logger = logger;
        _timeProvider = timeProvider;
        Source = source;
    }

    private ILocation? _lastKnownLocation;
    protected ILocation? LastKnownLocation
    {
        get 
        {
            lock (_lock)
            {
                return _lastKnownLocation;
            }
        }
        set 
        {
            lock (_lock)
            {
                _lastKnownLocation = value;
            }
        }
    }

    protected object Lock => _lock;

    /// <summary>
    /// Starts as Unknown, so IsAvailable and IsUnavailable are both false until a state is set.
    /// </summary>
    private LocationAvailability _availability = LocationAvailability.Unknown;

    public LocationSourceType Source { get; }

    public bool IsAvailable => Availability == LocationAvailability.Available;
    
    protected bool IsUnavailable => Availability == LocationAvailability.Unavailable;
    
    protected LocationAvailability Availability
    {
        get 
        {
            lock (_lock)
            {
                return _availability;
            }
        }
        set 
        {
            lock (_lock)
            {
                _availability = value;
            }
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

    protected virtual void Stop()
    {
        
    }

    /// <summary>
    /// Moves availability only from not-available to Available, and only for a non-null fix;
    /// passing null never marks the source unavailable.
    /// </summary>
    protected void SetLastKnownLocation(ILocation? location)
    {
        bool fireStatusChange;
        lock (_lock)
        {
            fireStatusChange = !IsAvailable && location is not null;
            _lastKnownLocation = location;

            if (fireStatusChange)
            {
                Availability = LocationAvailability.Available;
            }
        }

        // Events are raised after the lock is released, so handlers never run while the lock is
        // held.
        if (fireStatusChange)
        {
            FireStatusChanged();
        }

        // Always update the location
        FireLocationUpdated(location);
    }

    public virtual ILocation? GetLastKnownLocation(TimeSpan? maxAge = null)
    {
        ILocation? lastKnownLocation = LastKnownLocation;

        if (lastKnownLocation == null || maxAge == null)
        {
            return lastKnownLocation;
        }

        // With maxAge 30 s and a local time of 12:00:00, the cutoff is 11:59:30. A fix captured at
        // 11:59:40 is returned, while one captured at 11:59:20, or exactly at 11:59:30, yields
        // null.
        DateTimeOffset captureTime = lastKnownLocation.CaptureTime; 
        
        return captureTime > _timeProvider.GetLocalNow() - maxAge ? lastKnownLocation : null;
    }
    
    public virtual async Task<ILocation?> GetCurrentLocationAsync(TimeSpan maxAge, TimeSpan timeout, TimeoutBehavior timeoutBehavior = default)
    {
        TaskCompletionSource<ILocation?> taskCompletionSource;

        // The check and the subscription share the lock that SetLastKnownLocation takes when it
        // stores a fix. A fix stored before this block is found by the check, and one stored after
        // it is delivered to the handler, since the event fires only after the lock is released.
        lock (_lock)
        {
            ILocation? current = GetLastKnownLocation(maxAge);
            if (current != null)
            {
                return current;
            }

            taskCompletionSource = new TaskCompletionSource<ILocation?>();
            LocationUpdated += CompleteOnLocation;
        }

        ILocation? newLocation;

        try
        {
            // A TimeoutException from the wait counts as no location. A null location delivered by
            // an update is treated the same way.
            newLocation = await _timeProvider.WaitAsync(taskCompletionSource.Task, timeout);
        }
        catch (TimeoutException)
        {
            newLocation = null;
        }
        finally
        {
            LocationUpdated -= CompleteOnLocation;
        }
        
        if (newLocation == null)
        {
            // Any behavior value other than the two handled cases returns null.
            switch (timeoutBehavior)
            {
                case TimeoutBehavior.UseLastKnown:
                    newLocation = LastKnownLocation;
                    break;
                case TimeoutBehavior.ThrowException:
                    throw new TimeoutException("Timeout waiting for location");
                default:
                    newLocation = null;
                    break;
            }
        }

        return newLocation;

        // TrySetResult keeps the second and later updates from throwing after the task has
        // completed.
        void CompleteOnLocation(object? sender, ILocation? location)
        {
            taskCompletionSource.TrySetResult(location);
        }
    }

    public virtual Task RefreshAccessAsync()
    {
        return Task.CompletedTask;
    }

    public enum LocationAvailability
    {
        Available,
        Unavailable,
        Unknown
    }
}
