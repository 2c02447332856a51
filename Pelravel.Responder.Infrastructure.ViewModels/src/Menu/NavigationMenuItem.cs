/*
 * Base for navigation menu entries: each one is checkable and gets a command that calls Navigate
 * when the item is both available and enabled. Shortcut registration is split across Initialize
 * and Destroy, so owners call Initialize after construction and Destroy when done. The generic
 * form navigates the main region to view model T and identifies itself by that exact type.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu;

public abstract class NavigationMenuItem : MenuItemViewModel
{
    /// <summary>
    /// Every navigation item is created checkable, whatever the subclass.
    /// </summary>
    protected NavigationMenuItem(ILogger<NavigationMenuItem> logger, IUiContext uiContext, string label, string icon)
        : base(logger, uiContext, label, icon: icon, isCheckable: true)
    {
        Command = CreateCommand(UserAction.NavigationMenuNavigate, Navigate, CanNavigate);
    }

    /// <summary>
    /// Used to register shortcuts
    /// </summary>
    /// <remarks>
    /// Do not declare shortcut labels or shortcut actions from within the constructor based upon KeyExtender requirements.
    /// NavigationMenuItem will not provide a default implementation.
    /// </remarks>
    public abstract void RegisterShortcut();
    public abstract void UnRegisterShortcut();

    /// <summary>
    /// Initializes this menu item - registering the shortcuts
    /// </summary>
    public void Initialize()
    {
        RegisterShortcut();
    }

    /// <summary>
    /// The order of the menus
    /// </summary>
    /// <remarks>
    /// Descending order, negative ok
    /// </remarks>
    public override abstract int Index { get; }
    /// <summary>
    /// The shortcut that the user can use to launch this dialog.
    /// </summary>
    public override abstract string ShortcutLabel { get; }

    /// <summary>
    /// Navigation request determines if this menu item is available for display.
    /// </summary>
    public abstract bool IsAvailable { get; }

    /// <summary>
    /// Determine if this item can be navigated to
    /// </summary>
    protected virtual bool CanNavigate() => IsAvailable && IsEnabled;

    public override void Destroy()
    {
        base.Destroy();
        // Runs whether or not Initialize was called, and only after the children have been
        // destroyed.
        UnRegisterShortcut();
    }

    public abstract void Navigate();
    public abstract bool IsNavigationType(Type type);
}

public abstract class NavigationMenuItem<T> : NavigationMenuItem
    where T : IViewModel
{
    private readonly INavigationService _navigationService;

    protected NavigationMenuItem(ILogger<NavigationMenuItem<T>> logger, IUiContext uiContext, string label, string icon, INavigationService navigationService) : base(logger, uiContext, label, icon)
    {
        _navigationService = navigationService;
    }

    public override void Navigate()
    {
        // The scope covers only the logging and the start of navigation, because the navigation
        // call's result is not awaited and the scope ends when the method returns.
        using var sc = BeginUserActionScope(UserAction.MenuNavigation);
        _logger.LogInformation(@"User pressed navigation menu item {type}", typeof(T).Name);
        _navigationService.NavigateAsync<T>("MainRegion");
    }

    public override bool IsNavigationType(Type type)
    {
        // An exact type match is required, so a view model type derived from T returns false.
        return typeof(T) == type;
    }
}
