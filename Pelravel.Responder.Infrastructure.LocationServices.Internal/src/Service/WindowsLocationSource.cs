/*
 * Wraps the Windows Geolocator as the OS location source. On start it requests location permission
 * on the UI thread, maps the answer to an availability state, and creates a single high-accuracy
 * Geolocator only when access is allowed. The locator sits in an awaitable slot, so location
 * requests that arrive before it exists can wait for it within their own timeout. Position events
 * and successful one-off fixes both update LastKnownLocation and raise a location-updated event. A
 * Disabled status from the locator tears it down and marks access as denied. Shared state is
 * guarded by the inherited Lock, and status events are raised only when availability actually
 * changes.
 */
using Windows.Devices.Geolocation;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Number;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using PositionSource = Pelravel.Responder.Infrastructure.LocationServices.Location.PositionSource;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

public class WindowsLocationSource : BaseLocationSource, IOsLocationSource
{
    private readonly ILogger<WindowsLocationSource> _logger;
    private readonly IUiDispatchService _dispatchService;

    /// <summary>
    /// Holds the live locator; GetCurrentLocationAsync can await it being set, and Reset empties it
    /// again when the locator is destroyed.
    /// </summary>
    private readonly AwaitableItem<Geolocator> _locatorItem = new();

    /// <summary>
    /// Upper bound on the whole UI-thread start sequence, including the initial location attempt.
    /// </summary>
    private static readonly TimeSpan s_startTimeout = TimeSpan.FromSeconds(2);
    private static readonly TimeSpan s_startInitialLocationTimeout = TimeSpan.FromSeconds(1);

    private Geolocator? Locator
    {
        get
        {
            lock (Lock)
            {
                return _locatorItem.Value;
            }
        }
    }

    #region AccessStatus

    private GeolocationAccessStatus? _accessStatus;

    private GeolocationAccessStatus? AccessStatus
    {
        get
        {
            lock (Lock)
            {
                return _accessStatus;
            }
        }
        set
        {
            lock (Lock)
            {
                _accessStatus = value;
            }
        }
    }
    #endregion

    /// <summary>
    /// Reports "Unknown" until a permission request has completed at least once.
    /// </summary>
    public string? Status => AccessStatus?.ToString() ?? "Unknown";

    public WindowsLocationSource(ILogger<WindowsLocationSource> logger, ITimeProvider timeProvider,
        IUiDispatchService dispatchService)
        : base(logger, timeProvider, LocationSourceType.Os)
    {
        _logger = logger;
        _dispatchService = dispatchService;
    }

    /// <summary>
    /// Permission must be requested on the UI thread, so the work is dispatched there; WaitAsync
    /// throws TimeoutException after two seconds, but the dispatched work is not cancelled by that.
    /// </summary>
    public override async Task StartAsync() => await _dispatchService.InvokeAsync(
        async () => await RequestAndUpdateAccessStatusAsync()).WaitAsync(s_startTimeout);

    protected override void Stop()
    {
        lock (Lock)
        {
            DestroyLocatorUnsafe();

            // Clearing the cached fix keeps a LastKnownLocation fallback from returning a position
            // captured before the stop.
            LastKnownLocation = null;
        }
    }

    public override async Task RefreshAccessAsync()
    {
        await RequestAndUpdateAccessStatusAsync();
    }

    public override async Task<ILocation?> GetCurrentLocationAsync(TimeSpan maxAge, TimeSpan timeout,
        TimeoutBehavior timeoutBehavior = TimeoutBehavior.DefaultLocation)
    {
        if (IsUnavailable)
        {
            _logger.LogInformation("Current location not available as Location services not available");
            return null;
        }

        // Stays null unless a fix succeeds, so every failure path falls through to
        // timeoutBehavior.
        ILocation? location = null;

        var locator = Locator;
        if (locator is null)
        {
            // The wait for the locator counts against the caller's budget: for example, a 5 s
            // timeout with 2 s spent waiting leaves about 3 s for the fix itself.
            var start = DateTime.Now;
            locator = await _locatorItem.GetValueOrDefaultAsync(timeout);

            timeout = timeout.CalculateRemainingTimeSpan(start);
        }

        if (locator is not null)
        {
            location = await TryGetCurrentLocationAsync(locator, maxAge, timeout);
        }

        if (location is not null)
        {
            return location;
        }

        // Only ThrowException surfaces a failure as an exception; DefaultLocation and unknown
        // values return null, and ReturnLastKnown may also be null.
        return timeoutBehavior switch
        {
            TimeoutBehavior.ReturnLastKnown => LastKnownLocation,
            TimeoutBehavior.ThrowException => throw new TimeoutException("Timeout waiting for location"),

            TimeoutBehavior.DefaultLocation =>
                null,
            _ => null
        };
    }

    private async Task<ILocation?> TryGetCurrentLocationAsync(Geolocator locator, TimeSpan maximumAge,
        TimeSpan timeout)
    {
        try
        {
            var position = await locator.GetGeopositionAsync(maximumAge, timeout);

            var location = CreateLocation(position.Coordinate);

            UpdateLastKnownLocation(location);

            return location;
        }
        catch (Exception)
        {
            // OK; We'll get a value, or timout / use defaults a the caller
            return null;
        }
    }

    private static GeoLocation CreateLocation(Geocoordinate coord)
    {
        var pos = coord.Point.Position;
        // Latitude and longitude are required, so either one failing sanitization rejects the
        // whole reading; the optional fields are sanitized to nullable floats instead.
        var latitude = NumberSanitiser.ToSanitized(pos.Latitude);
        var longitude = NumberSanitiser.ToSanitized(pos.Longitude);

        if (!latitude.HasValue || !longitude.HasValue)
        {
            throw new ArgumentException($"Invalid lat/long {pos.Latitude}/{pos.Longitude}");
        }

        return new GeoLocation
        {
            CaptureTime = coord.Timestamp.RoundToMilliseconds(),
            GeoCoordinate = new GeoCoordinate(latitude.Value, longitude.Value),
            Speed = NumberSanitiser.ToSanitizedFloat(coord.Speed),
            Direction = NumberSanitiser.ToSanitizedFloat(coord.Heading),
            Altitude = NumberSanitiser.ToSanitizedFloat(pos.Altitude),
            HorizontalAccuracy = NumberSanitiser.ToSanitizedFloat(coord.Accuracy),
            HorizontalConfidence = null, // N/A
            Source = FromWindows(coord.PositionSource)
        };
    }

    private static PositionSource FromWindows(Windows.Devices.Geolocation.PositionSource positionSource)
    {
        // The cast maps by numeric value, so both enums must keep matching member values.
        return (PositionSource)positionSource;
    }

    /// <remarks>Must be called on Windows UI Thread.</remarks>
    private async Task RequestAndUpdateAccessStatusAsync()
    {
        // Availability must be updated before the locator check, because CreateLocatorIfRequired
        // only creates a locator when IsAvailable is already true.
        var isNewEffectiveAccessStatus = await RefreshRequestAccessAsync();

        CreateLocatorIfRequired();

        if (isNewEffectiveAccessStatus)
        {
            FireStatusChanged();
        }

        // Just get the original start initial location, before moving the event handlers
        await GetCurrentLocationAsync(TimeSpan.MaxValue, s_startInitialLocationTimeout);
    }

    /// <returns>True if new effective access level, else false</returns>
    private async Task<bool> RefreshRequestAccessAsync()
    {
        using var _ = _logger.BeginScope("Requesting location access");

        GeolocationAccessStatus newAccessStatus;

        try
        {
            _logger.LogStartOperation("Starting request location access");

            newAccessStatus = await Geolocator.RequestAccessAsync();

            _logger.LogEndOperationSuccess("Successfully received {newAccessStatus}", newAccessStatus);
        }
        catch (Exception exception)
        {
            // A failed request is treated as Unspecified, which SetAccessStatus maps to Unknown
            // availability.
            newAccessStatus = GeolocationAccessStatus.Unspecified;

            _logger.LogEndOperationFailure(exception, "Failed to request location access");
        }

        return SetAccessStatus(newAccessStatus);
    }

    private void CreateLocatorIfRequired()
    {
        lock (Lock)
        {
            CreateLocatorIfRequiredUnsafe();
        }
    }

    private void CreateLocatorIfRequiredUnsafe()
    {
        _logger.LogInformation("Location services available={locationServicesAvailable}", IsAvailable);

        // The IsSet check stops repeated refreshes from creating a second locator or subscribing
        // handlers twice.
        if (IsAvailable && !_locatorItem.IsSet)
        {
            var locator = new Geolocator
            {
                DesiredAccuracy = PositionAccuracy.High
            };

            // Setting the slot releases any GetCurrentLocationAsync callers waiting for a locator.
            _locatorItem.Set(locator);

            locator.StatusChanged += OnLocatorStatusChanged;
            locator.PositionChanged += UpdateLastKnownLocation;
        }
    }

    private void OnLocatorStatusChanged(Geolocator sender, StatusChangedEventArgs args)
    {
        bool hasChanged;

        lock (Lock)
        {
            hasChanged = OnLocatorStatusChangedUnsafe(args);
        }

        if (hasChanged)
        {
            // Raised outside the lock so that subscribers do not run while Lock is held.
            FireStatusChanged(IsAvailable);
        }
    }

    private bool OnLocatorStatusChangedUnsafe(StatusChangedEventArgs args)
    {
        var newPositionStatus = args.Status;

        // Only the available-to-Disabled transition is acted on; every other status leaves state
        // untouched and reports no change.
        if (IsAvailable && newPositionStatus == PositionStatus.Disabled)
        {
            _logger.LogInformation("Location services disabled during application lifetime");

            DestroyLocatorUnsafe();

            LastKnownLocation = null;

            // Calling SetAccessStatus here takes Lock a second time, which is allowed because
            // Monitor locks are reentrant on the same thread; Denied maps to Unavailable, so this
            // normally reports a change.
            return SetAccessStatus(GeolocationAccessStatus.Denied);
        }

        return false;
    }

    /// <summary>
    /// Determine and set new cache
    /// </summary>
    /// <returns>True if there was a change, else false</returns>
    /// <remarks>Designed to work at startup so it's synchronous</remarks>
    private bool SetAccessStatus(GeolocationAccessStatus accessStatus)
    {
        bool hasChanged;

        lock (Lock)
        {
            // AccessStatus is always stored, even when the mapped availability is the same as
            // before.
            AccessStatus = accessStatus;

            var oldAvailability = Availability;

            var newAvailability = accessStatus switch
            {
                GeolocationAccessStatus.Allowed => LocationAvailability.Available,
                GeolocationAccessStatus.Denied => LocationAvailability.Unavailable,
                _ => LocationAvailability.Unknown
            };
            Availability = newAvailability;

            // Only a change in availability counts: a second Allowed after Allowed returns false
            // and fires no event.
            hasChanged = oldAvailability != newAvailability;
        }

        return hasChanged;
    }

    private void UpdateLastKnownLocation(Geolocator sender, PositionChangedEventArgs e)
    {
        var location = CreateLocation(e.Position.Coordinate);

        UpdateLastKnownLocation(location);
    }

    private void UpdateLastKnownLocation(ILocation newLocation)
    {
        LastKnownLocation = newLocation;

        FireLocationUpdated(newLocation);
    }

    /// <summary>
    /// Handlers are detached before the slot is reset, so a later CreateLocatorIfRequired builds a
    /// fresh locator with exactly one subscription of each.
    /// </summary>
    private void DestroyLocatorUnsafe()
    {
        var existingLocator = _locatorItem.Value;
        if (existingLocator != null)
        {
            existingLocator.StatusChanged -= OnLocatorStatusChanged;
            existingLocator.PositionChanged -= UpdateLastKnownLocation;

            _locatorItem.Reset();
        }
    }
}
