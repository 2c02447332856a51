/*
 * Builds LocationSubscription instances that share one location service, session service, identity
 * source and time provider, each with its own logger and handler, and starts them subscribed.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.LocationServices.Subscription;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Subscription;

public class LocationSubscriptionFactory : ILocationSubscriptionFactory
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly ILocationService _locationService;
    private readonly IUserSessionService _sessionService;
    private readonly IIdentitySource _identitySource;
    private readonly ITimeProvider _timeProvider;

    public LocationSubscriptionFactory(ILocationService locationService, IUserSessionService sessionService, ILoggerFactory loggerFactory, IIdentitySource identitySource, ITimeProvider timeProvider)
    {
        _locationService = locationService;
        _sessionService = sessionService;
        _loggerFactory = loggerFactory;
        _identitySource = identitySource;
        _timeProvider = timeProvider;
    }

    /// <summary>
    /// Subscribe only queues the setup in the user session, so when this returns, the subscription
    /// may not yet have its policy, event hook or timer. The arguments pass through unchanged:
    /// cadence and minimumInterval are read as seconds, and distance is compared with metres.
    /// </summary>
    public ILocationSubscription CreateNewPolicySubscription(ILocationSubscriptionHandler handler, int? cadence, int? distance, int? minimumInterval, int? emergencyCadence)
	{
		var subscription = new LocationSubscription(_loggerFactory.CreateLogger<LocationSubscription>(), _locationService, _sessionService, _timeProvider, _identitySource, handler);
		subscription.Subscribe(cadence, distance, minimumInterval, emergencyCadence);

		return subscription;
	}
}
