/*
 * A location source whose position is only set by hand. SetDemoLocation goes through the base
 * storage path, so the first location marks the source available and every call raises
 * LocationUpdated.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

public class DemoLocationSource : BaseLocationSource, ILocationSourceInternal, IDemoLocationSource
{
    public DemoLocationSource(ILogger<BaseLocationSource> logger, ITimeProvider timeProvider) : base(logger, timeProvider, LocationSourceType.SimulatedDemo)
    {
    }

    public void SetDemoLocation(ILocation location)
    {
            SetLastKnownLocation(location);
    }
}
