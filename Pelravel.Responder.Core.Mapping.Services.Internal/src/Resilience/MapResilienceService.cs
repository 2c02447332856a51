/*
 * Retries loading a map whose load failed, with lengthening waits between attempts, but only while
 * the device reports a network connection. StartMonitoring hooks the loader's status event. That
 * event and network connection changes both lead to UpdateOperation, which starts or stops the
 * inherited background operation. Each run of ExecuteAsync first takes a snapshot of the loader
 * and the wait sequence under the lock. It then waits each interval and calls RetryLoadAsync. One
 * lock guards all mutable state. After Destroy, later StartMonitoring calls attach nothing.
 */
using Esri.ArcGISRuntime;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Resilience;
using Pelravel.Responder.Infrastructure.Comms.Backoff;
using Pelravel.Responder.Infrastructure.Comms.Base;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.System.Timers;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Resilience;

public class MapResilienceService : BaseBackgroundOperationRunner, IMapResilienceService
{

    private readonly ILogger<MapResilienceService> _logger;
    private readonly INetworkInfoService _networkInfoService;
    private readonly ITimeProvider _timeProvider;
    /// <summary>
    /// Seeded with half a second. Its intervals are requested anew at the start of every background
    /// run.
    /// </summary>
    private readonly ExponentialBackoffStrategy _backOffStrategy;
    private readonly object _lock;

    /// <summary>
    /// Set only by Destroy. Once true, StartMonitoring attaches nothing and UpdateOperation treats
    /// the service as stoppable.
    /// </summary>
    private bool _isDestroyed;
    /// <summary>
    /// Null when no loader is attached. It is read and replaced only while holding _lock.
    /// </summary>
    private IMapLoader _mapLoader;

    public MapResilienceService(ILogger<MapResilienceService> logger, IUserSessionService userSessionService, INetworkInfoService networkInfoService, ITimeProvider timeProvider) : base(userSessionService)
    {
        _logger = logger;
        _networkInfoService = networkInfoService;
        _timeProvider = timeProvider;

        _backOffStrategy = new ExponentialBackoffStrategy(TimeSpan.FromSeconds(0.5));
        _lock = new object();
        _networkInfoService.ConnectionChanged += NetworkInfoServiceOnConnectionChanged;
    }

    #region API

    /// <summary>
    /// The loader is attached under the lock unless the service is disposed. UpdateOperation then
    /// runs outside the lock, so a map that has already failed starts retrying without waiting for
    /// another status change.
    /// </summary>
    public void StartMonitoring(IMapLoader map)
    {
        lock (_lock)
        {
            if (!_isDestroyed)
            {
                _mapLoader = map;
                _mapLoader.LoadStatusChanged += MapOnLoadStatusChanged;
            }
        }

        UpdateOperation();
    }

    /// <summary>
    /// Clears the loader, so the following UpdateOperation sees null and chooses to stop.
    /// </summary>
    public void StopMonitoring()
    {
        lock (_lock)
        {
            DestroyMapLoaderUnsafe();
        }

        UpdateOperation();
    }

    #endregion

    #region Private

    /// <summary>
    /// Both event handlers only trigger a re-evaluation and hold no state of their own.
    /// </summary>
    private void NetworkInfoServiceOnConnectionChanged(object sender, EventArgs e)
    {
        UpdateOperation();
    }

    private void MapOnLoadStatusChanged(object sender, EventArgs e)
    {
        UpdateOperation();
    }

    /// <summary>
    /// Starts or stops the background operation depending on whether the network is connected and the map failed to load.
    /// </summary>
    private void UpdateOperation()
    {
        bool shouldStart;
        bool shouldStop;
        lock (_lock)
        {
            var currentConnection = _networkInfoService.CurrentConnection;

            // Start only when the map is in FailedToLoad and the network is connected. Example:
            // FailedToLoad while disconnected gives shouldStart false, and shouldStop true because
            // the connection is down.
            shouldStart = _mapLoader is { LoadStatus: LoadStatus.FailedToLoad } && currentConnection.IsConnected;
            // Stop when not starting and any of these holds: disposed, no loader, map loaded, or
            // offline. Both flags can be false, for example for a connected map still loading, and
            // then the current state is left unchanged.
            shouldStop = !shouldStart && (_isDestroyed || _mapLoader == null || _mapLoader is { LoadStatus: LoadStatus.Loaded } || !currentConnection.IsConnected);

            _logger.LogInformation("Mapping: Map load state: {mapState}", _mapLoader == null ? string.Empty : _mapLoader.LoadStatus.ToString());
            _logger.LogInformation("Mapping: App connection state: {connectionState}", currentConnection.IsConnected ? "Connected" : "Disconnected");
        }


        // Start and Stop are called after the lock is released, so the base-class calls never
        // happen while _lock is held.
        if (shouldStart)
        {
            _logger.LogInformation("Mapping: Starting map load retry if not started");
            Start();
        }

        if (shouldStop)
        {
            _logger.LogInformation("Mapping: Stopping map load retry if started");
            Stop();
        }
    }

    /// <summary>
    /// Taking a snapshot under the lock gives the retry loop a stable loader even if StopMonitoring
    /// clears _mapLoader during the run.
    /// </summary>
    protected override async Task ExecuteAsync(CancellationToken cancellationToken)
    {

        IMapLoader mapLoader;
        IEnumerable<TimeSpan> intervals;
        lock (_lock)
        {
            mapLoader = _mapLoader;
            intervals = _backOffStrategy.GetIntervals();
        }

        await TryReloadWithBackoffAsync(mapLoader, intervals, cancellationToken);
    }

    private async Task TryReloadWithBackoffAsync(IMapLoader map, IEnumerable<TimeSpan> intervals, CancellationToken cancellationToken)
    {
        // Null when monitoring stopped before the run began, so there is nothing to retry.
        if (map == null)
        {
            return;
        }

        // Each interval is one wait followed by one retry. A successful retry does not break this
        // loop. It ends only when the intervals run out or the token is cancelled.
        foreach (var interval in intervals)
        {
            try
            {
                _logger.LogInformation("Mapping: Waiting before map load retry {Interval}", interval);

                await _timeProvider.Delay(interval, cancellationToken);

                // Rechecks after the wait so a cancelled run never issues another retry.
                cancellationToken.ThrowIfCancellationRequested();

                _logger.LogInformation("Mapping: Retrying map load");

                await map.RetryLoadAsync();

                _logger.LogInformation("Mapping: Retrying map load complete");

            }
            catch (OperationCanceledException)
            {
                // Cancellation ends the whole run, unlike other errors.
                _logger.LogInformation("Mapping: Map load cancelled");
                return;
            }
            catch (Exception e)
            {
                // Any other failure, including RetryLoadAsync throwing, is logged and the loop
                // moves on to the next wait.
                _logger.LogError(e, "Mapping: Map load error");
            }
        }
    }

    #endregion

    #region Cleanup

    /// <summary>
    /// Unhooking both events and setting _isDestroyed happen in one locked step. A concurrent
    /// StartMonitoring either attaches first and is detached here, or sees the flag and attaches
    /// nothing.
    /// </summary>
    public void Destroy()
    {
        lock (_lock)
        {
            _networkInfoService.ConnectionChanged -= NetworkInfoServiceOnConnectionChanged;

            DestroyMapLoaderUnsafe();
            _isDestroyed = true;
        }

        base.Dispose();
    }

    /// <summary>
    /// Must be called with _lock held. It unhooks the event before clearing the field and does
    /// nothing when no loader is attached.
    /// </summary>
    private void DestroyMapLoaderUnsafe()
    {
        if (_mapLoader != null)
        {
            _mapLoader.LoadStatusChanged -= MapOnLoadStatusChanged;
            _mapLoader = null;
        }
    }

    #endregion
}
