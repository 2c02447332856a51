/*
 * Top-level Demo menu that groups every injected demo sub item under one entry. The sub items are
 * ordered by Index for display. The parent forwards Activate, Deactivate and Destroy to each of
 * them after its own base call. The menu is offered only when the demo-tools feature is enabled
 * and at least one sub item reports itself available. Clicking the menu itself does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems.Demo;

/// <summary>
///     Demo menu item containing subMenu items represent "DemoTools"
/// </summary>
public class DemoMenuItem : MainMenuItemViewModel
{
    private readonly IEnumerable<DemoSubMenuItem> _subMenuItems;
    private readonly IFeatureService _featureService;

    /// <inheritdoc />
    public DemoMenuItem(ILogger<DemoMenuItem> logger,
                        IUiContext uiContext,
                        IEnumerable<DemoSubMenuItem> subMenuItems,
                        IFeatureService featureService)
        : base(logger, uiContext, Resources.App_DemoMenu, false, false)
    {
        _subMenuItems = subMenuItems;
        _featureService = featureService;

        // Sorted once at construction, so an item whose Index changes later keeps its place. Items
        // with equal indexes keep their injected order, because OrderBy is stable.
        Children = _subMenuItems.OrderBy(x => x.Index).ToList();
    }

    /// <inheritdoc/>
    public override bool IsAvailable => _featureService.IsDemoToolsEnabled() && _subMenuItems.Any(x => x.IsAvailable);

    /// <inheritdoc />
    public override void Activate()
    {
        base.Activate();
        // The base call runs first and the children follow, so sub items activate after their
        // parent is already active; the same instances are held in Children.
        _subMenuItems.ForEach(i => i.Activate());
    }

    /// <inheritdoc />
    public override void Deactivate()
    {
        base.Deactivate();
        _subMenuItems.ForEach(i => i.Deactivate());
    }

    /// <inheritdoc />
    public override void ExecuteCommand()
    {
        // No-op
    }

    /// <inheritdoc />
    public override void Destroy()
    {
        base.Destroy();
        // Children are destroyed after the parent, mirroring the order used for Activate and
        // Deactivate.
        _subMenuItems.ForEach(i => i.Destroy());
    }
}
