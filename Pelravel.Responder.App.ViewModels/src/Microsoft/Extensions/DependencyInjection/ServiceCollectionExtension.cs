/*
 * Registers the app's view models with the Microsoft dependency injection container and returns
 * the same collection so calls can chain. AddAppViewModelComponents is the public entry point. It
 * adds shared singletons and per-resolution transients itself, then hands off to private helpers
 * for dialogs, menu items and status bar items. Several types are registered under one base type,
 * so a consumer that resolves an IEnumerable of that base gets every implementation in
 * registration order.
 */
using Pelravel.Responder.App.ViewModels.Banners;
using Pelravel.Responder.App.ViewModels.Comms;
using Pelravel.Responder.App.ViewModels.Dialogs;
using Pelravel.Responder.App.ViewModels.Dialogs.About;
using Pelravel.Responder.App.ViewModels.Dialogs.DevTools;
using Pelravel.Responder.App.ViewModels.Main;
using Pelravel.Responder.App.ViewModels.MenuItems;
using Pelravel.Responder.App.ViewModels.MenuItems.Demo;
using Pelravel.Responder.App.ViewModels.MenuItems.DevTools;
using Pelravel.Responder.App.ViewModels.StatusBarItems;
using Pelravel.Responder.Core.Login.ViewModels.Update;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Comms;
using Pelravel.Responder.Infrastructure.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using IErrorDisplayer = Pelravel.Responder.App.Services.UI.IErrorDisplayer;

namespace Microsoft.Extensions.DependencyInjection
{
	public static class ServiceCollectionExtension
	{
		public static IServiceCollection AddAppViewModelComponents(this IServiceCollection services)
		{
			// The container builds one instance of each singleton and gives it to every consumer,
			// so all view models that take comms state or the offline banner share one object.
			services.AddSingleton<IErrorDisplayer, ErrorDisplayer>();
			services.AddSingleton<ICommsStateViewModel, CommsStateViewModel>();
            services.AddSingleton<IOfflineBannerViewModel, OfflineBannerViewModel>();

            // Transients are built anew on each resolution, so every consumer gets its own
            // instance.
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
            services.AddTransient<Pelravel.Responder.Search.ViewModels.Searching.SearchHistory.SearchHistoryViewModel>();
			services.AddTransient<ShortcutCommandsViewModel>();
			services.AddTransient<AppUpdateStatusBarItem>();

            services.AddDialogs();
			services.AddMenuItems();
			services.AddStatusBarItems();

			return services;
		}

		private static IServiceCollection AddStatusBarItems(this IServiceCollection services)
		{
			// Registered under its base type rather than as itself, so it is returned when
			// StatusBarItemViewModel, or a collection of it, is resolved.
			services.AddTransient<StatusBarItemViewModel, ConnectionStatusBarItem>();
			return services;
		}

		private static IServiceCollection AddMenuItems(this IServiceCollection services)
		{
			// All these share the service type MainMenuItemViewModel, so resolving
			// IEnumerable<MainMenuItemViewModel> yields these eight in this order, then
			// DemoMenuItem and DevToolsMenuItem from the helpers below, ten in all.
			services.AddTransient<MainMenuItemViewModel, AboutMenuItem>();
			services.AddTransient<MainMenuItemViewModel, ShortcutMenuItem>();
			services.AddTransient<MainMenuItemViewModel, NavBarPositionMenuItem>();
			services.AddTransient<MainMenuItemViewModel, SignOutMenuItem>();
			services.AddTransient<MainMenuItemViewModel, LightDarkModeMenuItem>();
			services.AddTransient<MainMenuItemViewModel, AppScalingMenuItem>();
			services.AddTransient<MainMenuItemViewModel, PrinterChoiceMenuItem>();
			services.AddTransient<MainMenuItemViewModel, AgencySwitchMenuItem>();

			services.AddDemoMenuItems();
			services.AddDevToolsMenuItems();

			return services;
		}

		private static IServiceCollection AddDemoMenuItems(this IServiceCollection services)
		{
			services.AddTransient<MainMenuItemViewModel, DemoMenuItem>();
			// Sub-items use their own base type, DemoSubMenuItem, so they stay out of the
			// top-level MainMenuItemViewModel collection.
			services.AddTransient<DemoSubMenuItem, MapRouteSimulationMenuItem>();

			return services;
		}

		private static IServiceCollection AddDevToolsMenuItems(this IServiceCollection services)
		{
			services.AddTransient<MainMenuItemViewModel, DevToolsMenuItem>();
			// The five DevToolsSubMenuItem registrations resolve together as one collection in
			// this order, apart from the top-level menu.
			services.AddTransient<DevToolsSubMenuItem, InvalidateTokensMenuItem>();
			services.AddTransient<DevToolsSubMenuItem, InvalidateAccessTokenMenuItem>();
			services.AddTransient<DevToolsSubMenuItem, TimeoutSessionMenuItem>();
			services.AddTransient<DevToolsSubMenuItem, CallDistributionLivenessMenuItem>();
			services.AddTransient<DevToolsSubMenuItem, LocationSourceMenuItem>();
			// Registered only as its concrete type, so it must be requested by that type.
			services.AddTransient<ChangeNmeaPortDialog>();

			return services;
		}

		private static IServiceCollection AddDialogs(this IServiceCollection services)
		{
			services.AddTransient<AboutDialogViewModel>();
			services.AddTransient<Pelravel.Responder.App.ViewModels.Dialogs.About.UpdateViewModel>();
			services.AddTransient<MoreDetailsViewModel>();
			services.AddTransient<ShortcutDialogViewModel>();
			// Consumers depend on the interfaces and get a fresh dialog view model for each
			// request.
			services.AddTransient<IMessageDialog, MessageDialogViewModel>();
			services.AddTransient<ISignOutDialog, SignOutDialogViewModel>();

			return services;
		}
	}
}
