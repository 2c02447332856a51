/*
 * A running location policy (cadence, distance, minimum interval) that feeds one handler.
 */
namespace Pelravel.Responder.Infrastructure.LocationServices.Subscription;

public interface ILocationSubscription
{
    DateTimeOffset CurrentTime { get; }

    void Unsubscribe();

    Task TryGetLastAndUnsubscribeAsync(CancellationToken token);

    Task ProcessLastKnownLocationAsync(CancellationToken token);

    Task ProcessCurrentLocationAsync(CancellationToken token);
}
