/*
 * Builds the main window shell from injected child view models and exposes them for binding. The
 * constructor registers a page region named "RootRegion" and hands it to the main menu so the menu
 * can follow navigation. Destroy tears down the menu and any other child that implements
 * IDestructible.
 */
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Scaling;

namespace Pelravel.Responder.App.ViewModels.Main
{
    public class RootViewModel : ViewModelBase, IDestructible
    {
        private readonly IUiContext _uiContext;


        public RootViewModel(
            IUiContext uiContext,
            IAppScaleManager appScaleManager,
            MainMenuViewModel mainMenu,
            IToastNotificationViewModel toastNotifications,
            ShortcutCommandsViewModel shortcutCommands,
            WindowTitleViewModel windowTitle)
        {
            _uiContext = uiContext;
            AppScaleManager = appScaleManager;

            MainMenu = mainMenu;
            ToastNotifications = toastNotifications;
            ShortcutCommands = shortcutCommands;
            WindowTitle = windowTitle;

            // Create navigation regions;
            PageRegion = _uiContext.NavigationService.RegionCollection.AddRegionByName("RootRegion", new RegionCreationOptions(false, false));
            // The region must exist before this call, since the menu reads its current page to
            // decide visibility.
            MainMenu.InitialiseRegion(PageRegion);
        }

        public WindowTitleViewModel WindowTitle { get; }

        public IRegion PageRegion { get; }

        public IAppScaleManager AppScaleManager { get; }

        /// <summary>
        /// Read from the dialog service on every access rather than cached.
        /// </summary>
        public IDialogRegion DialogRegion => _uiContext.DialogService.Region;

        public MainMenuViewModel MainMenu { get; }

        public IToastNotificationViewModel ToastNotifications { get; }
        
        public ShortcutCommandsViewModel ShortcutCommands { get; }

        public void Destroy()
        {
            // AppScaleManager is not destroyed here. The as casts skip a child that is null or
            // whose runtime type does not implement IDestructible.
            MainMenu?.Destroy();
            (ToastNotifications as IDestructible)?.Destroy();
            (ShortcutCommands as IDestructible)?.Destroy();
            (WindowTitle as IDestructible)?.Destroy();
        }
    }
}
