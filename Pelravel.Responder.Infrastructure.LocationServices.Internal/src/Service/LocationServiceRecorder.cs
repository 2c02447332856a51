using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.LocationServices.Subscription;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

/// <summary>
/// Manages a Recording of locations.
/// </summary>
public class LocationServiceRecorder : ILocationServiceRecorder, ILocationSubscriptionHandler {
    private readonly ILocationSubscriptionFactory _subscriptionFactory;
    private readonly List<ILocation> _locations = [];
    private ILocationSubscription? _subscription;

    /// <summary>
    /// Initializes a new instance of the <see cref="LocationServiceRecorder" /> class.
    /// </summary>
    /// <param name="subscriptionFactory">The subscription factory.</param>
    public LocationServiceRecorder(ILocationSubscriptionFactory subscriptionFactory) {
        _subscriptionFactory = subscriptionFactory;
    }

    /// <inheritdoc/>
    public void Start() {
        _locations.Clear();
        _subscription = _subscriptionFactory.CreateNewPolicySubscription(this, cadence: null, distance: 5, minimumInterval: 5, emergencyCadence: null);
    }

    /// <inheritdoc/>
    public Task<bool> HandleAsync(bool isLocationUpdate, ILocation newLocation,
        SubscriptionTrigger triggerType, CancellationToken token) {
        // we don't need a lock here as its all done on the UI thread
        if (isLocationUpdate) {
            _locations.Add(newLocation);
        }

        return Task.FromResult(true);
    }

    /// <inheritdoc/>
    public async Task<IEnumerable<ILocation>> StopAsync() {
        // Get one final update
        await _subscription!.TryGetLastAndUnsubscribeAsync(CancellationToken.None);
        return _locations;
    }
}
