/*
 * Builds a parent menu entry with one radio-style child for each navigation bar position and
 * writes the user's choice to the shared position view model. Children are rebuilt on each
 * Activate from the current position, with this item subscribed to each child's check event. On
 * Deactivate they are unsubscribed and destroyed. When a child reports it became checked, its
 * siblings are cleared without raising events, so only one stays checked and no chain of check
 * events follows. A feature flag decides whether the entry is shown at all.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.ViewModels.NavBar;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.App.ViewModels.Global.Properties;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems;

public class NavBarPositionMenuItem : MainMenuItemViewModel
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly INavigationBarPositionViewModel _navBarPositionViewModel;
    private readonly IFeatureService _featureService;

    public NavBarPositionMenuItem(ILogger<NavBarPositionMenuItem> logger,
        IUiContext uiContext,
        ILoggerFactory loggerFactory,
        INavigationBarPositionViewModel navBarPositionViewModel,
        IFeatureService featureService)
        : base(logger, uiContext, Resources.App_NavBarLocationMenuItem)
    {
        _loggerFactory = loggerFactory;
        _navBarPositionViewModel = navBarPositionViewModel;
        _featureService = featureService;
    }

    public override string AutomationId => @"MainMenuNavBarPosition";
    
    public override bool IsVisible => _featureService.IsNavBarPositionMenuItemEnabled();

    public override void Activate()
    {
        base.Activate();

        // Rebuilt on each activation so the starting check matches the position at that moment;
        // for example, with Position set to Left, only the second child starts checked.
        Children = CreateMenuItems(_navBarPositionViewModel.Position);
    }

    public override void Deactivate()
    {
        base.Deactivate();

        // Only NavBarPositionSubMenuItem children are unsubscribed and destroyed, which is the
        // type CreateSubMenuItem builds, before the list is emptied.
        Children.OfType<NavBarPositionSubMenuItem>().ForEach(DestroySubMenuItem);
        Children = [];
    }

    public override void ExecuteCommand()
    {
    }

    /// <summary>
    /// Lists the entries as Right, Left, Top, and each starts checked only if it equals
    /// selectedPosition.
    /// </summary>
    private List<MenuItemViewModel> CreateMenuItems(NavBarPosition selectedPosition)
    {
        return
        [
            CreateSubMenuItem(Resources.App_NavBarPositionRightMenuItem, NavBarPosition.Right, selectedPosition),
            CreateSubMenuItem(Resources.App_NavBarPositionLeftMenuItem, NavBarPosition.Left, selectedPosition),
            CreateSubMenuItem(Resources.App_NavBarPositionTopMenuItem, NavBarPosition.Top, selectedPosition)
        ];
    }

    private NavBarPositionSubMenuItem CreateSubMenuItem(
        string label,
        NavBarPosition position,
        NavBarPosition selectedPosition)
    {
        var item = new NavBarPositionSubMenuItem(_loggerFactory.CreateLogger<NavBarPositionSubMenuItem>(),
            _uiContext,
            label,
            position,
            selectedPosition == position);
        item.IsCheckedChanged += ItemOnIsCheckedChanged;
        return item;
    }

    private void DestroySubMenuItem(NavBarPositionSubMenuItem item)
    {
        item.IsCheckedChanged -= ItemOnIsCheckedChanged;
        item.Destroy();
    }

    private void ItemOnIsCheckedChanged(object? sender, bool isChecked)
    {
        // Unchecked notifications are ignored, so the stored position changes only when a child
        // becomes checked.
        if ((sender is NavBarPositionSubMenuItem navBarPositionSubMenuItem) && isChecked)
        {
            // Transition the selected state of other children to false
            Children.Where(x => !Equals(x, navBarPositionSubMenuItem))
                .ForEach(x => x.SetIsCheckedWithoutRaise(false));

            // Applied after the siblings are cleared, so the menu already shows a single checked
            // entry when the new position is stored.
            _navBarPositionViewModel.Position = navBarPositionSubMenuItem.Position;
        }
    }
}
