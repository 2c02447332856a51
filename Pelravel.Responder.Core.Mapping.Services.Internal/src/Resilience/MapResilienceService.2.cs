/*
 * Keeps a failed map load retrying while the network is up. Changes in load status and network
 * connection both go through UpdateOperation, which decides under a lock whether to start or stop
 * the background retry operation from the base runner. Each run snapshots the current loader and a
 * fresh sequence of backoff intervals, then calls RetryLoadAsync after each wait until it is
 * cancelled or the intervals run out. Destroy detaches all event handlers, blocks any later
 * monitoring and stops the runner.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Esri.ArcGISRuntime;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Resilience;
using Pelravel.Responder.Infrastructure.Comms.Backoff;
using Pelravel.Responder.Infrastructure.Comms.Base;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Resilience;

public class MapResilienceService : BaseBackgroundOperationRunner, IMapResilienceService, IDestructible
{
    private readonly object _lock;
    private readonly ILogger<MapResilienceService> _logger;
    private readonly INetworkInfoService _networkInfoService;
    private readonly ExponentialBackoffStrategy _backOffStrategy;
    private bool _isDestroyed;
    private IMapLoader _mapLoader;

    public MapResilienceService(ILogger<MapResilienceService> logger, IUserSessionService userSessionService,
        INetworkInfoService networkInfoService) : base(userSessionService)
    {
        _logger = logger;
        _networkInfoService = networkInfoService;
        // The backoff starts at half a second with a factor of 2.0.
        _backOffStrategy =
            new ExponentialBackoffStrategy(TimeSpan.FromSeconds(0.5), null, null, true, 2.0);
        _lock = new object();

        _networkInfoService.ConnectionChanged += NetworkInfoServiceOnConnectionChanged;
    }

    public void StartMonitoring(IMapLoader map)
    {
        lock (_lock)
        {
            // After Destroy, no loader is accepted, so no retries can start again.
            if (_isDestroyed)
            {
                return;
            }

            _mapLoader = map;
            _mapLoader.LoadStatusChanged += MapOnLoadStatusChanged;
        }

        // Evaluated right away so a loader that has already failed starts retrying without waiting
        // for another event.
        UpdateOperation();
    }

    public void StopMonitoring()
    {
        lock (_lock)
        {
            DestroyMapLoaderUnsafe();
        }

        UpdateOperation();
    }

    private void NetworkInfoServiceOnConnectionChanged(object sender, EventArgs e)
    {
        UpdateOperation();
    }

    private void MapOnLoadStatusChanged(object sender, EventArgs e)
    {
        UpdateOperation();
    }

    private void UpdateOperation()
    {
        bool isReloadNeeded;
        bool isCancelNeeded;

        lock (_lock)
        {
            var networkState = _networkInfoService.CurrentConnection;
            // Reload and cancel can never both be true: reload needs a non-null loader in
            // FailedToLoad with a connection, and each cancel condition rules out one of those.
            // When both are false, for example while the map is still loading online, a running
            // retry is left alone.
            isReloadNeeded = _mapLoader?.LoadStatus == LoadStatus.FailedToLoad && networkState.IsConnected;
            isCancelNeeded = _isDestroyed || _mapLoader is null || _mapLoader.LoadStatus == LoadStatus.Loaded ||
                             !networkState.IsConnected;
            _logger.LogInformation("Mapping: Map load state: {mapState}",
                _mapLoader == null ? string.Empty : _mapLoader.LoadStatus.ToString());
            _logger.LogInformation("Mapping: App connection state: {connectionState}",
                networkState.IsConnected ? "Connected" : "Disconnected");
        }

        // Start and Stop are called outside the lock so the base runner is never entered while
        // this service's lock is held.
        if (isReloadNeeded)
        {
            _logger.LogInformation("Mapping: Starting map load retry if not started");
            Start();
        }

        if (isCancelNeeded)
        {
            _logger.LogInformation("Mapping: Stopping map load retry if started");
            Stop();
        }
    }

    protected override async Task ExecuteAsync(CancellationToken cancellationToken)
    {
        IMapLoader map;
        IEnumerable<TimeSpan> intervals;
        lock (_lock)
        {
            map = _mapLoader;
            // Taking a new interval sequence on every run makes each retry cycle begin again from
            // the first interval.
            intervals = _backOffStrategy.GetIntervals();
        }

        try
        {
            await TryReloadWithBackoffAsync(map, intervals, cancellationToken);
        }
        catch (OperationCanceledException)
        {
            _logger.LogInformation("Mapping: Map load cancelled");
            // Cancellation is the normal result of Stop, for example once the map loads or the
            // network drops, so it is only logged.
            return;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Mapping: Map load error");
        }
    }

    private async Task TryReloadWithBackoffAsync(IMapLoader map, IEnumerable<TimeSpan> intervals,
        CancellationToken cancellationToken)
    {
        if (map is null)
        {
            return;
        }

        foreach (var interval in intervals)
        {
            _logger.LogInformation("Mapping: Waiting before map load retry {Interval}", interval);
            await Task.Delay(interval, cancellationToken);
            // Catches a cancellation that arrives just as the delay completes, before another
            // retry is attempted.
            cancellationToken.ThrowIfCancellationRequested();
            _logger.LogInformation("Mapping: Retrying map load");
            // A successful reload raises LoadStatusChanged, and UpdateOperation then stops this
            // operation.
            await map.RetryLoadAsync();
            _logger.LogInformation("Mapping: Retrying map load complete");
        }
    }

    /// <summary>
    /// Must be called with the lock held; it unsubscribes before dropping the reference so the old
    /// loader no longer triggers updates.
    /// </summary>
    private void DestroyMapLoaderUnsafe()
    {
        if (_mapLoader is not null)
        {
            _mapLoader.LoadStatusChanged -= MapOnLoadStatusChanged;
            _mapLoader = null;
        }
    }

    public void Destroy()
    {
        lock (_lock)
        {
            _networkInfoService.ConnectionChanged -= NetworkInfoServiceOnConnectionChanged;
            DestroyMapLoaderUnsafe();
            _isDestroyed = true;
        }

        // Stop runs after the lock is released, in line with UpdateOperation.
        Stop();
    }
}
