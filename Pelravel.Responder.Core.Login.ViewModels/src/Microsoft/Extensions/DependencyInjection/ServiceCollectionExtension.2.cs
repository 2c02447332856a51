using Pelravel.Responder.Core.Login.ViewModels.Login;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Login.ViewModels.Update;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
///     Extension methods for the <see cref="IServiceCollection"/>.
/// </summary>
public static class ServiceCollectionExtension
{
    /// <summary>
    ///     Adds login view model services.
    /// </summary>
    /// <param name="services">The collection to which to add the services.</param>
    /// <returns>The input collection (for fluent method call chaining).</returns>
    public static IServiceCollection AddLoginViewModelComponents(
        this IServiceCollection services)
    {
        services.AddSingleton<ILoginViewModelStateManager, LoginViewModelStateManager>();
        services.AddSingleton<ILoginViewModelNavigationManager, LoginViewModelNavigationManager>();
        // Wire in our existing shiny new view models
        services.AddTransient<LoginRootViewModel>();
        services.AddTransient<LoginOnlineViewModel>();
        services.AddTransient<LoginProvisioningViewModel>();
        services.AddTransient<LoginOfflineViewModel>();
        services.AddTransient<LoginResumeExpiredSessionViewModel>();
        services.AddTransient<LoginTransitionViewModel>();
        services.AddTransient<LoginUpdatingViewModel>();
        services.AddTransient<AppUpdateStatusBarItem>();
        services.AddTransient<MainMenuItemViewModel, AppUpdateMenuItem>();
        services.AddSingleton<IAppUpdateViewModel, AppUpdateViewModel>();

        return services;
    }
}
