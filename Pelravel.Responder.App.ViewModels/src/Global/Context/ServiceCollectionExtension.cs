/*
 * Registers the app's global view models, menu items, status bar items and dialogs with the
 * dependency injection container through one public entry point. That entry point calls the
 * private helpers in turn and returns the same collection for chaining. Singletons such as the
 * comms state and the offline banner are shared by every consumer for the container's lifetime, so
 * the banner watches the same state object the rest of the app sees. Everything else is transient
 * and built fresh on each resolve. Several helpers register many implementations under one base
 * type, which consumers read back as a collection.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.App.Services.Global.UI;
using Pelravel.Responder.App.ViewModels.Global.About;
using Pelravel.Responder.App.ViewModels.Global.Banners;
using Pelravel.Responder.App.ViewModels.Global.Comms;
using Pelravel.Responder.App.ViewModels.Global.Dialogs;
using Pelravel.Responder.App.ViewModels.Global.Dialogs.About;
using Pelravel.Responder.App.ViewModels.Global.Dialogs.DevTools;
using Pelravel.Responder.App.ViewModels.Global.Main;
using Pelravel.Responder.App.ViewModels.Global.MenuItems;
using Pelravel.Responder.App.ViewModels.Global.MenuItems.DevTools;
using Pelravel.Responder.App.ViewModels.Global.MenuItems.Demo;
using Pelravel.Responder.App.ViewModels.Global.StatusBarItems;
using Pelravel.Responder.Core.Login.ViewModels.Update;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Comms;
using Pelravel.Responder.Infrastructure.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;

namespace Pelravel.Responder.App.ViewModels.Global.Context;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddAppViewModelComponents(this IServiceCollection services)
    {
        services.AddSingleton<IErrorDisplayer, ErrorDisplayer>();
        // Singleton so that every screen and the offline banner observe one connection state. The
        // container disposes it, removing its status subscription, when the root provider is
        // disposed.
        services.AddSingleton<ICommsStateViewModel, CommsStateViewModel>();
        // Also a singleton, so one timer and one subscription to the shared comms state live for
        // the whole lifetime of the container.
        services.AddSingleton<IOfflineBannerViewModel, OfflineBannerViewModel>();
        services.AddSingleton<BottomBarRegionViewModel>();
        // Types registered without an interface can only be resolved by their concrete type.
        services.AddTransient<RootViewModel>();
        services.AddTransient<WindowTitleViewModel>();
        services.AddTransient<MainMenuViewModel>();
        services.AddTransient<AuthBannerViewModel>();
        services.AddTransient<IMainViewModel, MainViewModel>();
        services.AddTransient<MainNavigationViewModel>();
        services.AddTransient<StatusBarViewModel>();
        services.AddTransient<IToastNotificationViewModel, ToastNotificationListViewModel>();
        services.AddTransient<ICreateMenuItemProvider, DefaultCreateMenuItemProvider>();
        services.AddTransient<CreateDialogViewModel>();
        services.AddTransient<MainNavigationCreateMenuItem>();
        services.AddTransient<ShortcutCommandsViewModel>();
        services.AddTransient<AppUpdateStatusBarItem>();
        services.AddTransient<ErrorDialogViewModel>();

        // The helpers' return values are ignored, because they all add to this same collection.
        AddDialogs(services);
        AddMenuItems(services);
        AddStatusBarItems(services);

        return services;
    }

    private static IServiceCollection AddStatusBarItems(this IServiceCollection services)
    {
        // Registered under the base type, so a consumer asking for
        // IEnumerable<StatusBarItemViewModel> receives every item registered this way.
        services.AddTransient<StatusBarItemViewModel, ConnectionStatusBarItem>();

        return services;
    }

    private static IServiceCollection AddMenuItems(this IServiceCollection services)
    {
        // Providers
        services.AddTransient<IMainMenuItemsProvider, MainMenuItemsProvider>();

        // Menu Item Model types
        services.AddTransient<AboutMenuItem>();
        services.AddTransient<SupportMenuItem>();
        services.AddTransient<ShortcutMenuItem>();
        services.AddTransient<NavBarPositionMenuItem>();
        services.AddTransient<SignOutMenuItem>();
        services.AddTransient<LightDarkModeMenuItem>();
        services.AddTransient<AppScalingMenuItem>();
        services.AddTransient<PrinterChoiceMenuItem>();
        services.AddTransient<AgencySwitchMenuItem>();
        services.AddTransient<MuteAudioNotificationsMenuItem>();


        AddDemoMenuItems(services);
        AddDevToolsMenuItems(services);

        return services;
    }

    private static IServiceCollection AddDemoMenuItems(this IServiceCollection services)
    {
        services.AddTransient<DemoMenuItem>();
        // Registered under DemoSubMenuItem, so requesting all demo sub items yields this one along
        // with any other entries added under that type.
        services.AddTransient<DemoSubMenuItem, MapRouteSimulationMenuItem>();

        return services;
    }

    private static IServiceCollection AddDevToolsMenuItems(this IServiceCollection services)
    {
        services.AddTransient<DevToolsMenuItem>();
        // Each line adds one more implementation under DevToolsSubMenuItem. An IEnumerable of that
        // type yields all of them in this order, while resolving a single DevToolsSubMenuItem
        // returns only the last one registered.
        services.AddTransient<DevToolsSubMenuItem, InvalidateTokensMenuItem>();
        services.AddTransient<DevToolsSubMenuItem, ConnectionMenuItem>();
        services.AddTransient<DevToolsSubMenuItem, OpenFakeManagerWebPageItem>();
        services.AddTransient<DevToolsSubMenuItem, InvalidateAccessTokenMenuItem>();
        services.AddTransient<DevToolsSubMenuItem, TimeoutSessionMenuItem>();
        services.AddTransient<DevToolsSubMenuItem, CallDistributionLivenessMenuItem>();
        services.AddTransient<DevToolsSubMenuItem, LocationSourceMenuItem>();

        // A dialog registered by its concrete type, kept with the developer tool items rather than
        // in AddDialogs.
        services.AddTransient<ChangeNmeaPortDialog>();

        return services;
    }


    private static IServiceCollection AddDialogs(this IServiceCollection services)
    {
        services.AddTransient<SupportViewModel>();
        services.AddTransient<AboutDialogViewModel>();
        services.AddTransient<SupportDialogViewModel>();
        // Transient, so each resolve gets a fresh instance that attaches its own status handler
        // when navigated to.
        services.AddTransient<UpdateViewModel>();
        services.AddTransient<MoreDetailsViewModel>();
        services.AddTransient<ShortcutDialogViewModel>();
        // Interface registrations let callers ask for a message or sign-out dialog without naming
        // the view model, and each resolve builds a new one.
        services.AddTransient<IMessageDialog, MessageDialogViewModel>();
        services.AddTransient<ISignOutDialog, SignOutDialogViewModel>();

        return services;
    }
}
