/*
 * Builds a dev-tools submenu with one checkable entry for each location source the location
 * service offers, then a separator and an entry for changing the NMEA port. The entries are
 * rebuilt on every Activate and report check changes back to this parent's handler; Deactivate
 * unhooks and destroys them. Checking an entry unchecks its siblings and asks the location service
 * to switch to that source, so the one-checked-at-a-time behaviour lives in the parent rather than
 * in the items.
 */
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems.DevTools;

/// <summary>
///     Menu item capable of displaying sub menu items for each available <see cref="LocationSourceType" />
/// </summary>
public class LocationSourceMenuItem : DevToolsSubMenuItem
{
    private readonly ILocationService _locationService;
    private readonly IDialogService _dialogService;
    private readonly ILoggerFactory _loggerFactory;

    /// <inheritdoc />
    public LocationSourceMenuItem(IUiContext uiContext,
                                  ILocationService locationService,
                                  IDialogService dialogService)
        : base(uiContext.LoggerFactory.CreateLogger<LocationSourceMenuItem>(), uiContext, Resources.App_LocationSource)
    {
        // Kept so that each sub item built on Activate can get its own typed logger.
        _loggerFactory = uiContext.LoggerFactory;
        _locationService = locationService;
        _dialogService = dialogService;
    }

    /// <inheritdoc />
    public override void Activate()
    {
        base.Activate();

        // A fresh list is built on each activation, so the check marks match the service's current
        // source at that moment; each item reads CurrentSource when it is constructed.
        var options = _locationService.AvailableSources.Select(CreateSubMenuItem).ToList<MenuItemViewModel>();
        options.Add(_uiContext.CreateSeparatorMenuItem());
        options.Add(new ChangeNmeaPortMenuItem(_uiContext, _dialogService));
        // Children is replaced rather than appended to, so repeated activations do not pile up
        // entries.
        Children = options;
    }

    /// <inheritdoc />
    public override void Deactivate()
    {
        base.Deactivate();
        // Only the source items are unhooked and destroyed, because OfType skips the separator and
        // the NMEA port item. Removing the handler before Destroy stops a discarded item from
        // still driving the parent's uncheck and source switch.
        Children.OfType<LocationSourceSubMenuItem>().ForEach(DestroySubMenuItem);
    }

    private LocationSourceSubMenuItem CreateSubMenuItem(LocationSourceType source)
    {
        var subMenuItem = new LocationSourceSubMenuItem(_loggerFactory.CreateLogger<LocationSourceSubMenuItem>(), _uiContext, _locationService, source);
        // Every source item reports its check changes to the parent, which is where the entries
        // are kept mutually exclusive.
        subMenuItem.IsCheckedChanged += LocationSourceSubMenuItem_IsCheckedChanged;
        return subMenuItem;
    }

    private void DestroySubMenuItem(LocationSourceSubMenuItem item)
    {
        item.IsCheckedChanged -= LocationSourceSubMenuItem_IsCheckedChanged;
        item.Destroy();
    }

    private void LocationSourceSubMenuItem_IsCheckedChanged(object? sender, bool isChecked)
    {
        // The cast filters out anything that is not a source item, so a null sender or a sender of
        // another type is ignored.
        var source = sender as LocationSourceSubMenuItem;

        // When any LocationSourceSubMenuItem is checked, force all the other ones to be unchecked
        if (source is not null && isChecked)
        {
            // Any sibling that raises its change event here comes back into this handler with
            // false and fails the isChecked test, so the loop cannot recurse.
            Children.Where(x => !Equals(x, source))
                    .OfType<LocationSourceSubMenuItem>()
                    .ForEach(x => x.IsChecked = false);

            // Unchecking an entry on its own never reaches this call, so the current source
            // changes only when another entry is checked.
            _locationService.FireAndForgetSetSource(source.Source);
        }
    }

    /// <inheritdoc />
    public override void ExecuteCommand()
    {
        // No-op
    }
}

/// <summary>
///     Menu item representing an individual <see cref="LocationSourceType" />
/// </summary>
public class LocationSourceSubMenuItem : CheckableMenuItem
{
    /// <inheritdoc />
    public LocationSourceSubMenuItem(ILogger<LocationSourceSubMenuItem> logger,
                                     IUiContext uiContext,
                                     ILocationService locationService,
                                     LocationSourceType source)
        : base(logger,
            uiContext,
            source.ToString(),
            null,
            null,
            (int)source,
            null,
            isCheckable: true,
            isChecked: locationService.CurrentSource?.Source == source,
            true)
    {
        // Kept so that the parent's handler knows which source to ask the service for. The check
        // state is set only once, at construction, which is why the parent rebuilds these items on
        // every Activate.
        Source = source;
    }

    /// <summary>
    ///     The underlying location source associated with this menu item.
    /// </summary>
    public LocationSourceType Source { get; }
}
