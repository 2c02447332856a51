/*
 * Turns location events from the map location service into calls to a caller-supplied processor,
 * keeping at most one pending location so the processor only ever sees the newest one. Start
 * subscribes to location and status events and switches processing on, Stop unsubscribes and
 * switches it off, and Dispose also completes the channel so the reading loop ends. Initialize
 * launches that reading loop inside a user session.
 */
using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Location;

public class LocationQueuer : ILocationQueuer, IDisposable, IParameterized<ILocationQueuerService.LocationProcessor>
{
    private readonly IMapLocationService _mapLocationService;
    private readonly ISessionService _sessionService;
    private bool _isActive;
    private readonly object _lock = new();

    /// <summary>
    /// With a capacity of 1 and DropOldest, a write while an item is still pending replaces it, so
    /// a slow processor skips stale positions rather than falling behind.
    /// </summary>
    private static readonly BoundedChannelOptions s_channelOptions = new BoundedChannelOptions(1)
    {
        FullMode = BoundedChannelFullMode.DropOldest
    };


    private readonly Channel<ILocation> _channel = System.Threading.Channels.Channel.CreateBounded<ILocation>(s_channelOptions);

    public LocationQueuer(IMapLocationService mapLocationService, IUserSessionService sessionService)
    {
        _mapLocationService = mapLocationService;
        _sessionService = sessionService;
    }

    /// <summary>
    /// Guarded by a lock because the reading loop reads this flag while Start and Stop change it
    /// from other callers.
    /// </summary>
    private bool IsActive
    {
        get
        {
            lock (_lock)
            {
                return _isActive;
            }
        }
        set
        {
            lock (_lock)
            {
                _isActive = value;
            }
        }
    }

    public void Dispose()
    {
        Stop();
        // Completing the writer ends ReadAllAsync once the pending item is drained, which lets the
        // processing loop finish.
        _channel.Writer.TryComplete();
    }

    public void Initialize(ILocationQueuerService.LocationProcessor processor)
    {
        // The task returned by RunInSessionAsync is not awaited; the loop gets the token supplied
        // by the session service.
        _sessionService.RunInSessionAsync(_ => ProcessUpdatesAsync(processor, _));
    }

    private async Task ProcessUpdatesAsync(ILocationQueuerService.LocationProcessor processor,
        CancellationToken cancellationToken)
    {
        // Items read while inactive are still taken from the channel and then discarded, not held
        // until Start.
        await foreach (var location in _channel.Reader.ReadAllAsync(cancellationToken))
        {
            if (IsActive)
            {
                await processor(location, cancellationToken);
            }
        }
    }


    public void Start(bool queueLastKnownLocation = true)
    {
        // Set before queueing the last known location so the reading loop does not drop that first
        // item.
        IsActive = true;
        if (queueLastKnownLocation)
        {
            QueueLastKnownLocation();
        }
        _mapLocationService.LocationUpdated += OnLocationUpdated;
        _mapLocationService.StatusUpdated += OnStatusUpdated;
    }

    public void Stop()
    {
        IsActive = false;
        _mapLocationService.LocationUpdated -= OnLocationUpdated;
        _mapLocationService.StatusUpdated -= OnStatusUpdated;
    }

    private void OnStatusUpdated(object sender, EventArgs e)
    {
        // Status events carry no position, so the current last known location is queued instead.
        QueueLastKnownLocation();
    }

    private void OnLocationUpdated(object sender, ILocation location)
    {
        Queue(location);
    }

    public void QueueLastKnownLocation()
    {
        // Whatever LastKnownLocation returns, including null, is queued as is and handed to the
        // processor.
        Queue(_mapLocationService.LastKnownLocation);
    }

    private void Queue(ILocation location)
    {
        _channel.Writer.TryWrite(location);
    }
}
