/*
 * Top-level main-menu entry that groups the injected DevToolsSubMenuItem instances and is visible
 * only while the feature service reports dev tools enabled. The sub-items are copied once into a
 * typed list for lifecycle calls and again into Children for display. Activate and Deactivate run
 * the base step first and then forward to each sub-item in list order, which is what lets an item
 * such as the location source menu rebuild its own children.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.MenuItems.DevTools;

public class DevToolsMenuItem : MainMenuItemViewModel
{
    private readonly IFeatureService _featureService;
    private readonly List<DevToolsSubMenuItem> _subMenuItems;

    public DevToolsMenuItem(ILogger<DevToolsMenuItem> logger, IEnumerable<DevToolsSubMenuItem> subMenuItems, IFeatureService featureService) : base(logger, Resources.App_DevToolsMenuItem, 300)
    {
        _featureService = featureService;
        _subMenuItems = subMenuItems.ToList();
        Children = _subMenuItems.ToList<MenuItemViewModel>();
    }

    /// <summary>
    /// Asked of the feature service on each read; nothing is cached here.
    /// </summary>
    public override bool IsVisible => _featureService.IsDevToolsEnabled();

    public override void Activate()
    {
        base.Activate();
        _subMenuItems.ForEach(i => i.Activate());
    }

    public override void Deactivate()
    {
        base.Deactivate();
        _subMenuItems.ForEach(i => i.Deactivate());
    }

    public override void ExecuteCommand()
    {
        // Top level menu item. Intentionally left blank.
    }
}
