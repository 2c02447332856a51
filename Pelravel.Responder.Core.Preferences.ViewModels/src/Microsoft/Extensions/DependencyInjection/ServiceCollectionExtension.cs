/*
 * Registers the four preference view models as singletons, so each is built once and its
 * constructor subscribes to the preferences-loaded event only once. The scale view model is
 * registered under its concrete type only; the others are registered under their interfaces.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Preferences.ViewModels.Audio;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Core.Preferences.ViewModels.NavBar;
using Pelravel.Responder.Core.Preferences.ViewModels.Scaling;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
	public static IServiceCollection AddPreferencesViewModelComponents(this IServiceCollection services)
	{
		services.AddSingleton<ILightDarkModeViewModel, LightDarkModeViewModel>();
		services.AddSingleton<AppScaleViewModel>();
		services.AddSingleton<INavigationBarPositionViewModel, NavigationBarPositionViewModel>();
		services.AddSingleton<IAudioMutedViewModel, AudioMutedViewModel>();
		return services;
	}
}
