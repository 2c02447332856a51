/*
 * Registers the preference services and their repositories. The user preferences service loads the
 * global-user copy with global storage and the rest with the session (session-aware); the global
 * preferences service loads with global storage. Saves run as pending tasks on the runner named in
 * the Preferences settings.
 */
using Pelravel.Responder.Core.Login.Internal.Models.GlobalPreferences;
using Pelravel.Responder.Core.Preferences.Internal.Context;
using Pelravel.Responder.Core.Preferences.Internal.PendingTasks;
using Pelravel.Responder.Core.Preferences.Internal.Repositories;
using Pelravel.Responder.Core.Preferences.Internal.Services;
using Pelravel.Responder.Core.Preferences.PendingTasks;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Storage.Manager;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddPreferencesComponents(this IServiceCollection services)
    {
        services.AddOptions<PreferencesSettings>().BindConfiguration("Preferences");
        services.AddSingleton<IUserPreferencesRepository, UserPreferencesRepository>();
        services.AddSingleton<IGlobalUserPreferencesRepository, GlobalUserPreferencesRepository>();
        services.AddSingleton<ICadBookOnParamsRepository, CadBookOnParamsRepository>();
        services.AddSingleton<ICadMonitorAreasRepository, CadMonitorAreasRepository>();
        services.AddSingleton<IMapPreferencesRepository, MapPreferencesRepository>();
        services.AddSingleton<IGlobalPreferencesRepository, GlobalPreferencesRepository>();
        services.AddTransientWithParameterizedServiceFactory<SavePreferencePendingTask, ISavePreferenceWrapper>();
        services.AddSingleton<IUserPreferencesService, IGlobalStorageComponent, ISessionAware, UserPreferencesService>();
        services.AddSingleton<IGlobalPreferencesService, IGlobalStorageComponent, GlobalPreferencesService>();
        return services;
    }
}
