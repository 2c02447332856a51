/*
 * Registers the sign-in view models and the services they share with the dependency injection
 * container. The state manager and navigation manager are singletons, so every sign-in screen and
 * the root window work against one shared state. The screen view models and menu items are
 * transient, so each resolve gives a new instance. The app update view model is a singleton.
 */
using Pelravel.Responder.Core.Login.ViewModels.Login;
using Pelravel.Responder.Core.Login.ViewModels.ResetPin;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Login.ViewModels.Update;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddLoginViewModelComponents(this IServiceCollection services)
    {
        // The navigation manager exposes this StateManager, which the sign-in commands read
        // through CanLogIn.
        services.AddSingleton<ILoginViewModelStateManager, LoginViewModelStateManager>();
        services.AddSingleton<ILoginViewModelNavigationManager, LoginViewModelNavigationManager>();

        services.AddTransient<LoginRootViewModel>();
        services.AddTransient<LoginOnlineViewModel>();
        services.AddTransient<LoginProvisioningViewModel>();
        services.AddTransient<LoginOfflineViewModel>();
        services.AddTransient<LoginResumeExpiredSessionViewModel>();
        services.AddTransient<LoginTransitionViewModel>();
        services.AddTransient<LoginUpdatingViewModel>();

        services.AddTransient<AppUpdateStatusBarItem>();
        services.AddTransient<AppUpdateMenuItem>();
        services.AddTransient<ResetPinMenuItem>();
        services.AddTransient<ResetPinDialogViewModel>();
        // A single instance, so the updating screen and other holders all see the same update
        // state.
        services.AddSingleton<IAppUpdateViewModel, AppUpdateViewModel>();

        return services;
    }
}
