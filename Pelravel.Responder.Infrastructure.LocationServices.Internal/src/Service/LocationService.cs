/*
 * Holds every registered location source keyed by its type and makes one of them current at a
 * time. SetSourceAsync, serialized by a semaphore, stops and unhooks the old source, then starts
 * and hooks the new one, and raises StatusChanged and LocationUpdated once the switch is done if
 * either changed. While a source is hooked, its own events are forwarded with that source as
 * sender. Location queries go to the current source. GetCurrentLocationAsync can wait for a source
 * to be set.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

public class LocationService: ILocationService, IRequiredComponent, IStartupAware, IShutdownAware
{
    private readonly ILogger<LocationService> _logger;
    private readonly Dictionary<LocationSourceType, ILocationSourceInternal> _locationSources;

    /// <summary>
    /// Allows only one source switch at a time, so hook and unhook steps from concurrent calls
    /// cannot interleave.
    /// </summary>
    private readonly SemaphoreSlim _sourceSemaphore = new SemaphoreSlim(1, 1);
    private readonly AwaitableItem<ILocationSourceInternal> _currentSourceItem = new();
    
    public event EventHandler<bool>? StatusChanged;
    public event EventHandler<ILocation?>? LocationUpdated;
    
    public LocationService(
        ILogger<LocationService> logger,
        IEnumerable<ILocationSourceInternal> locationSources)
    {
        _logger = logger;
        // Sources are keyed by their Source value, so two registered sources with the same type
        // make ToDictionary throw.
        _locationSources = locationSources.ToDictionary(x => x.Source);
    }

    public void ClearSource()
    {
        FireAndForgetSetSource(LocationSourceType.None);
    }
    
    /// <summary>
    /// The returned task is discarded; errors raised during the switch are caught and logged inside
    /// SetSourceAsync.
    /// </summary>
    public void FireAndForgetSetSource(LocationSourceType source)
    {
        SetSourceAsync(source);
    }

    public async Task SetSourceAsync(LocationSourceType source)
    {
        bool locationChanged = false;
        bool statusChanged = false;
        await _sourceSemaphore.RunAsync(async () =>
        {
            // Asking for the current source again does nothing, which includes asking for None
            // when no source is set.
            if (source != CurrentInternalSource?.Source)
            {
                try
                {
                    // The old source is stopped before the new one is chosen, so it stays stopped
                    // if the new one fails to start.
                    await UnHookUnsafeAsync(CurrentInternalSource);

                    ILocation? location = GetLastKnownLocation();
                    bool status = IsAvailable;

                    if (source == LocationSourceType.None)
                    {
                        _logger.LogInformation("Resetting source to None");
                        _currentSourceItem.Reset();

                        // With no current source GetLastKnownLocation returns null, so this flags
                        // a change whenever the old source had a fix.
                        locationChanged = !Equals(location, GetLastKnownLocation());
                        statusChanged = status != IsAvailable;
                    }
                    else if (_locationSources.TryGetValue(source, out ILocationSourceInternal? locationSource))
                    {
                        _currentSourceItem.Set(locationSource);
                        await HookUnsafeAsync(locationSource);
               
                        locationChanged = !Equals(location, GetLastKnownLocation());
                        statusChanged = status != IsAvailable;
                    }
                    else
                    {
                        // An unregistered type leaves the current item unchanged, and the previous
                        // source, already stopped above, is started and hooked again.
                        _logger.LogWarning("Location source {source} is not available", source);
                        await HookUnsafeAsync(CurrentInternalSource);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Error setting location source");
                }
            }
        });
        
        // Events are raised after the semaphore is released, so handlers may call SetSourceAsync
        // without waiting on it.
        if (statusChanged)
        {
            StatusChanged?.Invoke(this, CurrentInternalSource?.IsAvailable ?? false);
        }
        
        if (locationChanged)
        {
            LocationUpdated?.Invoke(this, GetLastKnownLocation());
        }
    }

    public IEnumerable<LocationSourceType> AvailableSources => _locationSources.Keys;

    public bool IsAvailable => CurrentInternalSource?.IsAvailable ?? false;
    
    /// <summary>
    /// The source is started before the handlers are attached, so events raised during StartAsync
    /// are not forwarded.
    /// </summary>
    private async Task HookUnsafeAsync(ILocationSourceInternal? locationSource)
    {
        if (locationSource != null)
        {
            _logger.LogInformation("Starting location source {source}", locationSource.Source);
            await locationSource.StartAsync();
            locationSource.LocationUpdated += OnLocationUpdated;
            locationSource.StatusChanged += OnStatusChanged;
        }
    }
    
    /// <summary>
    /// Handlers are detached before StopAsync, so events raised while stopping are not forwarded.
    /// </summary>
    private async Task UnHookUnsafeAsync(ILocationSourceInternal? locationSource)
    {
        if (locationSource != null)
        {
            _logger.LogInformation("Stopping location source {source}", locationSource.Source);
            locationSource.LocationUpdated -= OnLocationUpdated;
            locationSource.StatusChanged -= OnStatusChanged;
            await locationSource.StopAsync();
        }
    }

    public ILocationSource? CurrentSource => CurrentInternalSource;
    public LocationSourceType Source => CurrentInternalSource?.Source ?? LocationSourceType.None;
    
    private ILocationSourceInternal? CurrentInternalSource => _currentSourceItem.Value;
    
    private async Task<ILocationSourceInternal?> GetCurrentInternalSourceAsync(TimeSpan timeout)
    {
        return await _currentSourceItem.GetValueOrDefaultAsync(timeout);
    }

    private void OnStatusChanged(object? sender, bool e)
    {
        StatusChanged?.Invoke(sender, e);
    }

    private void OnLocationUpdated(object? sender, ILocation? e)
    {
        LocationUpdated?.Invoke(sender, e);
    }

    public async Task<ILocation?> GetCurrentLocationAsync(TimeSpan maxAge, TimeSpan timeout, TimeoutBehavior timeoutBehavior = default)
    {
        // Get current source or wait for it to be set
        ILocationSourceInternal? locationSource = CurrentInternalSource;

        if (locationSource == null)
        {
            DateTime start = DateTime.Now;
            locationSource = await GetCurrentInternalSourceAsync(timeout);
            // When no source is set, the timeout is shared: if the wait for a source takes 3 s of
            // a 10 s timeout, the remaining time is left for the location request.
            timeout = timeout.CalculateRemainingTimeSpan(start);
        }
        
        if (locationSource != null)
        {
            return await locationSource.GetCurrentLocationAsync(maxAge, timeout, timeoutBehavior);
        }
        
        return null;
    }
    
    public ILocation? GetLastKnownLocation(TimeSpan? maxAge = null)
    {
        return CurrentInternalSource?.GetLastKnownLocation(maxAge);
    }
    

    public async Task RefreshAccessAsync()
    {
        ILocationSourceInternal? locationSource = CurrentInternalSource; 
        if (locationSource != null)
        {
            await locationSource.RefreshAccessAsync();            
        }
    }

    /// <summary>
    /// Startup and shutdown act only on the current source; before any source is set they do
    /// nothing.
    /// </summary>
    public async Task StartupAsync()
    {
        ILocationSourceInternal? current = CurrentInternalSource;
        if (current != null)
        {
            await current.StartAsync();
        }
    }

    public async Task ShutdownAsync()
    {
        ILocationSourceInternal? current = CurrentInternalSource;
        if (current != null)
        {
            await current.StopAsync();
        }
    }
 }
