/*
 * Holds the values passed to Subscribe; Cadence and Distance are read back while handling, and
 * null switches each check off.
 */
namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Subscription;

public class LocationSubscriptionPolicy
{
    public int? MinimumInterval { get; set; }

    public int? Cadence { get; set; }

    public int? EmergencyCadence { get; set; }

    public int? Distance { get; set; }
}
