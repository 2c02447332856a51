/*
 * Groups every registered DevToolsSubMenuItem under one main-menu entry that is shown only while
 * the dev tools feature is enabled. The children are fixed at construction. Activate and
 * Deactivate are forwarded to each child after the base call, in registration order.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.App.ViewModels.Global.Properties;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems.DevTools;

public class DevToolsMenuItem : MainMenuItemViewModel
{
    private readonly IFeatureService _featureService;
    private readonly List<DevToolsSubMenuItem> _subMenuItems;

    public DevToolsMenuItem(ILogger<DevToolsMenuItem> logger,
        IUiContext uiContext,
        IEnumerable<DevToolsSubMenuItem> subMenuItems,
        IFeatureService featureService)
        : base(logger, uiContext, Resources.App_DevToolsMenuItem)
    {
        _featureService = featureService;
        // Copied to a list so the injected sequence is enumerated once and the same instances back
        // both Children and the forwarding calls.
        _subMenuItems = subMenuItems.ToList();
        Children = _subMenuItems.ToList<MenuItemViewModel>();
    }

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
        // no op
    }
}
