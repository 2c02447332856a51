/*
 * Wraps the Windows Geolocator as a location source. StartAsync asks for access on the UI thread
 * and maps the returned access status to an availability value. Only when available does it create
 * one high-accuracy locator and then fetch an initial fix. Both the locator's position events and
 * one-off queries go through CreateLocation into LastKnownLocation and the location-updated event.
 * The locator, access status and last location are shared under Lock, and methods ending in Unsafe
 * expect the caller to already hold it.
 */
using System.Runtime.InteropServices;
using Windows.Devices.Geolocation;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using Pelravel.Responder.Infrastructure.Util.Enums.LocationServices;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Number;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Infrastructure.Logging.Logger;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

/// <summary>
/// An implementation of a location service that uses the device's GPS.
/// </summary>
public class WindowsLocationSource : BaseLocationSource, IOsLocationSource {
    private readonly ILogger<WindowsLocationSource> _logger;
    /// <summary>
    /// Lets GetCurrentLocationAsync wait for a locator that is still being created; Reset in
    /// DestroyLocatorUnsafe empties it so CreateLocatorIfRequiredUnsafe can set a new one later.
    /// </summary>
    private readonly AwaitableItem<Geolocator> _locatorItem = new();
    private readonly IUiDispatchService _dispatchService;

    /// <summary>
    /// Null before the locator is created and after it is destroyed.
    /// </summary>
    private Geolocator? Locator {
        get {
            lock (
                Lock)
                return _locatorItem.Value;
        }
    }

    /// <summary>
    /// Null until the first access request completes, which is why Status falls back to "Unknown".
    /// </summary>
    private GeolocationAccessStatus? AccessStatus {
        get {
            lock (Lock)
                return _accessStatus;
        }
        set {
            lock (Lock)
                _accessStatus = value;
        }
    }

    private GeolocationAccessStatus? _accessStatus;

    /// <summary>
    /// Initializes a new instance of the <see cref="WindowsLocationSource" /> class.
    /// </summary>
    /// <param name="logger">The logger.</param>
    /// <param name="timeProvider">The time provider.</param>
    /// <param name="dispatchService"> The service for synchronising tasks with the UI thread if needed</param>
    public WindowsLocationSource(ILogger<WindowsLocationSource> logger, ITimeProvider timeProvider, IUiDispatchService dispatchService) : base(logger, timeProvider, LocationSourceType.Os) {
        _logger = logger;
        _dispatchService = dispatchService;
    }

    /// <inheritdoc/>
    public string Status => AccessStatus?.ToString() ?? "Unknown";

    /// <inheritdoc/>
    public override async Task StartAsync()
        // UI thread is required but the rest of the initialisation can occur asynchronously afterwards.
        => await _dispatchService.InvokeAsync(RequestAndUpdateAccessStatusAsync).WaitAsync(s_startTimeout);

    /// <inheritdoc/>
    protected override void Stop() {
        // Removing the locator and clearing the last location happen under one hold of Lock, as
        // DestroyLocatorUnsafe requires.
        lock (Lock) {
            DestroyLocatorUnsafe();
            LastKnownLocation = null;
        }
    }

    /// <inheritdoc/>
    public override async Task RefreshAccessAsync()
        // No need to dispatch to UI thread
        => await RequestAndUpdateAccessStatusAsync();

    /// <inheritdoc/>
    public override async Task<ILocation> GetCurrentLocationAsync(TimeSpan maxAge, TimeSpan timeout,
        TimeoutBehavior timeoutBehavior = TimeoutBehavior.ReturnNull) {
        // Returns null despite the non-nullable return type, whatever the timeout behaviour.
        if (IsUnavailable) {
            _logger.LogInformation("Current location not available as Location services not available");
            return null!;
        }

        ILocation? location = null;
        Geolocator? locator = Locator;
        // With no locator yet, waits up to the full timeout for one to be set, then passes on only
        // what is left. For example, with a 1s timeout and a locator appearing after 300ms, about
        // 700ms remains for the position query.
        if (locator == null) {
            DateTime start = DateTime.Now;
            // the locator is being created so wait for it to appear
            locator = await _locatorItem.GetValueOrDefaultAsync(timeout);
            timeout = timeout.CalculateRemainingTimeSpan(start);
        }

        if (locator != null)
            location = await TryGetCurrentLocationAsync(locator, maxAge, timeout);

        if (location != null)
            return location;

        // Timeout behaviour
        switch (timeoutBehavior) {
            case TimeoutBehavior.ReturnLastKnown:
                location = LastKnownLocation;
                break;
            case TimeoutBehavior.ExceptionOnTimeout:
                throw new TimeoutException("Timeout waiting for location");
            default:
                location = null;
                break;
        }

        return location!;
    }

    private async Task<ILocation?> TryGetCurrentLocationAsync(Geolocator locator, TimeSpan maximumAge, TimeSpan timeout) {
        try {
            // A successful one-off fix is treated like a PositionChanged event: it becomes
            // LastKnownLocation and fires the update event.
            ILocation result = CreateLocation((await locator.GetGeopositionAsync(maximumAge, timeout)).Coordinate);
            UpdateLastKnownLocation(result);
            return result;
        }
        catch (Exception) {
            // suppress any exceptions - on Windows.
            // The system might be disabled, throws an UnauthorizedAccessException, 
            // or the operation was cancelled because the requested timeout expired and TimeoutBehavior was set to ReturnNull.
            return null;
        }
    }

    /// <summary>
    /// Bounds the whole UI-thread dispatch in StartAsync; Task.WaitAsync throws TimeoutException
    /// once it passes.
    /// </summary>
    private static readonly TimeSpan s_startTimeout = TimeSpan.FromSeconds(2);
    /// <summary>
    /// Initial-fix timeout used during start, kept inside the 2s start bound.
    /// </summary>
    private static readonly TimeSpan s_startInitialLocationTimeout = TimeSpan.FromSeconds(1);

    /// <summary>
    /// Throws ArgumentException when latitude or longitude don't sanitize to a value;
    /// TryGetCurrentLocationAsync turns that into a null result.
    /// </summary>
    private static GeoLocation CreateLocation(Geocoordinate coord) {
        BasicGeoposition position = coord.Point.Position;

        double? lat = NumberSanitiser.ToSanitized(position.Latitude);
        double? lon = NumberSanitiser.ToSanitized(position.Longitude);
        if (lat == null || lon == null)
            throw new ArgumentException($"Invalid lat/long {position.Latitude}/{position.Longitude}");

        return new GeoLocation {
            CaptureTime = coord.Timestamp.RoundToMilliseconds(),
            GeoCoordinate = new(lat.Value, lon.Value),
            Speed = coord.Speed.ToSanitizedFloat(),
            Direction = coord.Heading.ToSanitizedFloat(),
            Altitude = NumberSanitiser.ToSanitizedFloat(position.Altitude),
            HorizontalAccuracy = NumberSanitiser.ToSanitizedFloat(coord.Accuracy),
            HorizontalConfidence = null,
            Source = FromWindows(coord.PositionSource)
        };
    }

    /// <summary>
    /// The cast maps by underlying numeric value, not by member name.
    /// </summary>
    private static Location.PositionSource FromWindows(Windows.Devices.Geolocation.PositionSource positionSource)
        => (Location.PositionSource)positionSource;

    /// <summary>
    /// Order matters. The access request sets Availability, which gates locator creation. The
    /// status event fires once the locator exists. The initial query uses TimeSpan.MaxValue as max
    /// age, so any cached fix is accepted, and with the default ReturnNull a failure is silent.
    /// </summary>
    private async Task RequestAndUpdateAccessStatusAsync() {
        // requesting access & location services changes can generate events
        bool statusChange = await RefreshRequestAccessAsync();

        // create the locator after the access request may have changed the availability of the location services
        CreateLocatorIfRequired();

        if (statusChange) {
            FireStatusChanged();
        }

        // get an initial location
        await GetCurrentLocationAsync(TimeSpan.MaxValue, s_startInitialLocationTimeout);
    }

    private async Task<bool> RefreshRequestAccessAsync() {
        //http://msdn.microsoft.com/en-us/library/windows/apps/windows.devices.geolocation.geolocator.requestaccessasync.aspx
        GeolocationAccessStatus newAccessStatus;
        using (_logger.BeginScope("Requesting location access")) {
            _logger.LogStartOperation("Starting request location access");
            try {
                newAccessStatus = await Geolocator.RequestAccessAsync();
                _logger.LogEndOperationSuccess("Successfully received {newAccessStatus}", newAccessStatus);
            }
            catch (Exception e) {
                // A failed request is recorded as Unspecified, which SetAccessStatus maps to
                // Unknown availability.
                newAccessStatus = GeolocationAccessStatus.Unspecified;
                _logger.LogEndOperationFailure(e, "Failed to request location access");
            }
        }

        return SetAccessStatus(newAccessStatus);
    }

    private void CreateLocatorIfRequired() {
        lock (Lock) {
            CreateLocatorIfRequiredUnsafe();
        }
    }

    private void CreateLocatorIfRequiredUnsafe() {
        _logger.LogInformation("Location services available={locationServicesAvailable}", IsAvailable);
        // The IsSet check keeps a single locator, so repeated RefreshAccessAsync calls don't
        // attach the handlers twice.
        if (IsAvailable && !_locatorItem.IsSet) {
            Geolocator locator = new() { DesiredAccuracy = PositionAccuracy.High };
            _locatorItem.Set(locator);
            locator.StatusChanged += OnLocatorStatusChanged;
            locator.PositionChanged += UpdateLastKnownLocation;
        }
    }

    /// <summary>
    /// Called when the location provider changes availability - GPS disabled, airplane mode etc.
    /// </summary>
    private void OnLocatorStatusChanged(Geolocator sender, StatusChangedEventArgs args) {
        bool statusChange;
        lock (Lock) {
            statusChange = OnLocatorStatusChangedUnsafe(args);
        }

        // The event is raised after Lock is released, so subscribers run without holding it.
        if (statusChange) {
            FireStatusChanged(IsAvailable);
        }
    }

    private bool OnLocatorStatusChangedUnsafe(StatusChangedEventArgs args) {
        PositionStatus status = args.Status;
        // Only the change from available to Disabled is acted on; every other status, or Disabled
        // while already unavailable, returns false.
        if (IsAvailable && status == PositionStatus.Disabled) {
            _logger.LogInformation("Location services disabled during application lifetime");
            DestroyLocatorUnsafe();
            LastKnownLocation = null;
            return SetAccessStatus(GeolocationAccessStatus.Denied);
        }

        return false;
    }

    private bool SetAccessStatus(GeolocationAccessStatus accessStatus) {
        bool currentAvailabilityStatusChanged;
        lock (Lock) {
            AccessStatus = accessStatus;
            LocationAvailability oldStatus = Availability;
            // Allowed maps to Available and Denied to Unavailable; anything else, such as
            // Unspecified, maps to Unknown. The result is true only when availability actually
            // changes, so setting Denied twice returns false the second time.
            LocationAvailability status = accessStatus switch {
                GeolocationAccessStatus.Allowed => LocationAvailability.Available,
                GeolocationAccessStatus.Denied => LocationAvailability.Unavailable,
                _ => LocationAvailability.Unknown
            };
            Availability = status;
            currentAvailabilityStatusChanged = oldStatus != status;
        }

        return currentAvailabilityStatusChanged;
    }

    /// <summary>
    /// Handler for the locator's PositionChanged event; attached in CreateLocatorIfRequiredUnsafe
    /// and detached in DestroyLocatorUnsafe.
    /// </summary>
    private void UpdateLastKnownLocation(Geolocator sender, PositionChangedEventArgs e) {
        ILocation newLocation = CreateLocation(e.Position.Coordinate);
        UpdateLastKnownLocation(newLocation);
    }

    private void UpdateLastKnownLocation(ILocation newLocation) {
        LastKnownLocation = newLocation;
        FireLocationUpdated(newLocation);
    }

    /// <summary>
    /// Detaches both handlers before resetting the item so a discarded locator stops raising events
    /// here; does nothing when no locator is set.
    /// </summary>
    private void DestroyLocatorUnsafe() {
        var locator = _locatorItem.Value;
        if (locator != null) {
            locator.StatusChanged -= OnLocatorStatusChanged;
            locator.PositionChanged -= UpdateLastKnownLocation;
            _locatorItem.Reset();
        }
    }
}
