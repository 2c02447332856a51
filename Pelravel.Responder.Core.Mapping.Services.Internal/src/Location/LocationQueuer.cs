/*
 * Buffers location updates in a one-slot channel and feeds them one at a time to a processor
 * inside the user session. Initialize starts the reading loop. Start subscribes to the map
 * location service and by default queues the last known location, while Stop unsubscribes and
 * makes the loop skip what it reads. A full slot drops its oldest item, so a slow processor only
 * ever gets the newest location.
 */
using System.Threading.Channels;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Location;

public class LocationQueuer(
    IMapLocationService mapLocationService,
    IUserSessionService sessionService
) : ILocationQueuer, IParameterized<ILocationQueuerService.LocationProcessor>
{
    /// <summary>
    /// With capacity 1 and DropOldest, if three updates arrive while the processor is busy, only
    /// the third is read next.
    /// </summary>
    private static readonly BoundedChannelOptions s_channelOptions = new(1)
    {
        FullMode = BoundedChannelFullMode.DropOldest
    };

    private readonly Channel<ILocation> _channel = Channel.CreateBounded<ILocation>(s_channelOptions);
    private readonly object _lock = new();

    private bool _isActive;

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
        _channel.Writer.TryComplete();
    }

    public void Initialize(ILocationQueuerService.LocationProcessor processor)
    {
        // The loop ends when the token it is given is cancelled or when Dispose completes the
        // channel.
        sessionService.RunInSessionAsync(token => ProcessUpdatesAsync(processor, token), false);
    }

    private async Task ProcessUpdatesAsync(
        ILocationQueuerService.LocationProcessor processor,
        CancellationToken cancellationToken
    )
    {
        await foreach (var location in _channel.Reader.ReadAllAsync(cancellationToken))
        {
            // This is checked for each item, so updates read after Stop are discarded rather than
            // processed.
            if (IsActive)
            {
                await processor(location, cancellationToken);
            }
        }
    }


    public void Start(bool queueLastKnownLocation = true)
    {
        IsActive = true;

        if (queueLastKnownLocation)
        {
            QueueLastKnownLocation();
        }

        mapLocationService.LocationUpdated += OnLocationUpdated;
        mapLocationService.StatusUpdated += OnStatusUpdated;
    }

    public void Stop()
    {
        IsActive = false;
        mapLocationService.LocationUpdated -= OnLocationUpdated;
        mapLocationService.StatusUpdated -= OnStatusUpdated;
    }

    /// <summary>
    /// A status change re-queues the last known location, so the processor gets a position even
    /// without a new location update.
    /// </summary>
    private void OnStatusUpdated(object? sender, EventArgs e)
    {
        QueueLastKnownLocation();
    }

    private void OnLocationUpdated(object? sender, ILocation location)
    {
        Queue(location);
    }

    public void QueueLastKnownLocation()
    {
        Queue(mapLocationService.LastKnownLocation);
    }

    private void Queue(ILocation? location)
    {
        _channel.Writer.TryWrite(location!);
    }
}
