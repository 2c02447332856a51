/*
 * Registers the app's views that the program resolves from the container: the main window, one
 * for the container's lifetime, which the start-up service shows and the shut-down service closes.
 * The other views come from the data templates of AppViewResources.xaml.
 */
using Pelravel.Responder.App.Services.Global.UI;
using Pelravel.Responder.App.Views.Global.Main;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddAppViewComponents(this IServiceCollection services)
    {
        services.AddSingleton<IMainWindow, MainWindow>();
        return services;
    }
}
