/*
 * Registers the view-model infrastructure services in the dependency-injection container: the UI
 * context, navigation and dialog regions, messaging, toasts, exception display, the parameterized
 * view-model factory and the sign-out watcher, plus the infrastructure's own view models that
 * navigation resolves by type. The services hold shared UI state, so they are singletons; view
 * models and the sign-out watcher are transient, so each navigation or sign-out gets its own.
 */
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Error;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Error;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Messaging;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Sync;
using Pelravel.Responder.Infrastructure.ViewModels.Loading;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Messaging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.NavigationDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddViewModelInfrastructureComponents(this IServiceCollection services)
    {
        services.AddSingleton<IUiContext, UiContext>();
        services.AddSingleton<IExceptionHelper, ExceptionHelper>();
        services.AddSingleton<IParameterizedViewModelFactory, ParameterizedViewModelFactory>();
        services.AddSingleton<IMessenger, Messenger>();
        services.AddSingleton<IRegionCollection, RegionCollection>();
        services.AddSingleton<INavigationService, NavigationService>();
        services.AddSingleton<IDialogService, ISessionAware, DialogService>();
        services.AddSingleton<IDialogPopupRegionCollection, DialogPopupRegionCollection>();
        services.AddSingleton<IDialogPopupService, DialogPopupService>();
        services.AddSingleton<IToastNotificationService, ToastNotificationService>();

        // The watcher reads every registered ISignOutAware afresh on each Reset.
        services.AddTransient<ISignOutAwareService, SignOutAwareService>();
        services.AddServiceFactory<IEnumerable<ISignOutAware>>();

        services.AddTransient<SeparatorMenuItemViewModel>();
        services.AddServiceFactory<SeparatorMenuItemViewModel>();
        services.AddTransient<LoadingViewModel>();
        services.AddTransient<NavigationDialogViewModel>();
        services.AddTransient<WizardDialogViewModel>();

        return services;
    }
}
