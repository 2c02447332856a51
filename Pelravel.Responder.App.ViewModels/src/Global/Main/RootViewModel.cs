/*
 * Composes the main window shell from the child view models injected into the constructor and
 * exposes them for binding. It also registers a page region named "RootRegion" in the navigation
 * service's region collection. The region is created after the children are stored and before
 * MainMenu.InitialiseRegion is called, because the menu is handed that region. The dialog region
 * is not stored; it is read from the dialog service. Destroy tears down the main menu, the toast
 * list, the shortcut commands and the window title.
 */
using Pelravel.Responder.Core.Preferences.ViewModels.Scaling;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.App.ViewModels.Global.Main
{
  public class RootViewModel :
    BaseViewModel, IDestructible
  {
    /// <summary>
    /// Kept so DialogRegion can reach the dialog service after construction.
    /// </summary>
    private readonly IUiContext _uiContext;

    public RootViewModel(
      IUiContext uiContext,
      AppScaleViewModel appScaleViewModel,
      MainMenuViewModel mainMenu,
      BottomBarRegionViewModel bottomBarRegionViewModel,
      IToastNotificationViewModel toastNotifications,
      ShortcutCommandsViewModel shortcutCommands,
      WindowTitleViewModel windowTitle
    )
    {
      _uiContext = uiContext;

      AppScaleViewModel = appScaleViewModel;
      MainMenu = mainMenu;
      BottomBarRegionViewModel = bottomBarRegionViewModel;
      ToastNotifications = toastNotifications;
      ShortcutCommands = shortcutCommands;
      WindowTitle = windowTitle;

      // Called once per instance. The returned region is both published as PageRegion and passed
      // to the main menu on the next step.
      PageRegion = _uiContext.NavigationService.RegionCollection.AddRegionByName(
        "RootRegion",
        new RegionCreationOptions(false, false)
      );

      MainMenu.InitialiseRegion(PageRegion);
    }

    public WindowTitleViewModel WindowTitle { get; }

    public IRegion PageRegion { get; }

    public AppScaleViewModel AppScaleViewModel { get; }

    public MainMenuViewModel MainMenu { get; }

    public IToastNotificationViewModel ToastNotifications { get; }

    public ShortcutCommandsViewModel ShortcutCommands { get; }

    public BottomBarRegionViewModel BottomBarRegionViewModel { get; }

    /// <summary>
    /// Read from the dialog service on every access instead of being cached, so it always returns
    /// the service's current region.
    /// </summary>
    public IDialogRegion DialogRegion => _uiContext.DialogService.Region;

    /// <summary>
    /// MainMenu, ToastNotifications, ShortcutCommands and WindowTitle are destroyed here. The other
    /// children are left to their owners. The null-conditional calls skip a child that was injected
    /// as null.
    /// </summary>
    public void Destroy()
    {
      MainMenu?.Destroy();
      ToastNotifications?.Destroy();
      ShortcutCommands?.Destroy();
      WindowTitle?.Destroy();
    }
  }
}
