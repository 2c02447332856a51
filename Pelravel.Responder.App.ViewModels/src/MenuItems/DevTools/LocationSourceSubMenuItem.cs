/*
 * Checkable menu entry for one location source. Its label is the enum name and its position is the
 * enum's numeric value. It starts checked only when that source equals the service's current
 * source, and when there is no current source the comparison is false.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.MenuItems.DevTools;

public class LocationSourceSubMenuItem : CheckableMenuItem
{
    public LocationSourceSubMenuItem(ILogger logger, ILocationService locationService, LocationSourceType source) : base(logger, source.ToString(), position: (int)source, isChecked: locationService.CurrentSource?.Source == source)
    {
        Source = source;
    }

    public LocationSourceType Source { get; }
}
