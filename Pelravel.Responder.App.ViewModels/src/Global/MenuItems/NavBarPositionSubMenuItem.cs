/*
 * A checkable menu child that carries the navigation bar position it stands for, so the parent can
 * read the chosen position from the event sender.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems;

public class NavBarPositionSubMenuItem: CheckableMenuItem
{
    /// <summary>
    /// The position enum also serves as the base item's integer position.
    /// </summary>
    public NavBarPositionSubMenuItem(ILogger<NavBarPositionSubMenuItem> logger,
        IUiContext uiContext,
        string label,
        NavBarPosition position,
        bool isChecked = false)
        : base(logger, uiContext, label, index: (int)position, isChecked: isChecked)
    {
        Position = position;
    }
    
    public NavBarPosition Position { get; }
}
