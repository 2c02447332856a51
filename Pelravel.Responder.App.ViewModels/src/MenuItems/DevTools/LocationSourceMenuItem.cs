/*
 * Dev tools submenu that works like a radio group for choosing which source the location service
 * uses. Each Activate rebuilds Children from the service's available sources, one checkable item
 * per source with this menu subscribed to its IsCheckedChanged, then appends a separator and the
 * NMEA port entry. When an item becomes checked, the handler unchecks every other source item and
 * starts the switch on the location service. Deactivate unsubscribes and destroys the source
 * items.
 */
using System.Linq;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.MenuItems.DevTools;

public class LocationSourceMenuItem : DevToolsSubMenuItem
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly ILocationService _locationService;
    private readonly IDialogService _dialogService;

    public LocationSourceMenuItem(ILoggerFactory loggerFactory, ILocationService locationService, IDialogService dialogService) : base(loggerFactory.CreateLogger<LocationSourceMenuItem>(), Resources.App_LocationSource)
    {
        _loggerFactory = loggerFactory;
        _locationService = locationService;
        _dialogService = dialogService;
    }

    public override void Activate()
    {
        base.Activate();
        // Assigning a new list replaces the previous children, so each opening reflects the
        // sources available at that moment and which one is current.
        Children = _locationService.AvailableSources.Select(CreateSubMenuItem).ToList<MenuItemViewModel>();
        Children.Add(new SeparatorMenuItemViewModel(_loggerFactory.CreateLogger<SeparatorMenuItemViewModel>()));
        Children.Add(new ChangeNmeaPortMenuItem(_loggerFactory, _dialogService));
    }

    public override void Deactivate()
    {
        base.Deactivate();
        // Only source items hold a subscription, so only they are torn down; the separator and
        // NMEA entry stay in Children until the next Activate replaces the list.
        Children.OfType<LocationSourceSubMenuItem>().ForEach(DestroySubMenuItem);
    }

    private LocationSourceSubMenuItem CreateSubMenuItem(LocationSourceType source)
    {
        var locationSourceSubMenuItem = new LocationSourceSubMenuItem(_loggerFactory.CreateLogger<LocationSourceSubMenuItem>(), _locationService, source);
        locationSourceSubMenuItem.IsCheckedChanged += LocationSourceSubMenuItem_IsCheckedChanged;
        return locationSourceSubMenuItem;
    }

    private void DestroySubMenuItem(LocationSourceSubMenuItem item)
    {
        item.IsCheckedChanged -= LocationSourceSubMenuItem_IsCheckedChanged;
        item.Destroy();
    }

    private void LocationSourceSubMenuItem_IsCheckedChanged(object sender, bool isChecked)
    {
        // Events carrying isChecked false are ignored, so unchecking the other items below cannot
        // start a second switch. Example: checking B while A is checked sets A false, and then the
        // service is told to use B.
        if (sender is LocationSourceSubMenuItem changedItem && isChecked)
        {
            Children.OfType<LocationSourceSubMenuItem>()
                    .Where(x => !Equals(x, changedItem))
                    .ForEach(x => x.IsChecked = false);

            // The switch is started without awaiting it, so the handler returns without waiting
            // for the new source.
            _locationService.FireAndForgetSetSource(changedItem.Source);
        }
    }

    public override void ExecuteCommand()
    {
        // Top level menu item. Intentionally left blank.
    }
}
